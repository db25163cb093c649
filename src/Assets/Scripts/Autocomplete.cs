/*
 * Suggests champion names while the player types in the attached InputField. Names come from the
 * ChampionNames text resource, one per line. On each text change the field's text up to the caret
 * goes to the game screen's placeholder. When the caret has moved forward, the first name that
 * starts with the typed text replaces it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Autocomplete : MonoBehaviour {
	#region Non-public fields

	private List<string>    _champions;
	private InputField      _inputField;
	/// <summary>
	/// Holds indices into _champions as boxed ints, not the names themselves.
	/// </summary>
	private ArrayList       _possibleWords;
	private ReferenceManager _referenceManager;

	/// <summary>
	/// Set while the listener runs so that a nested call returns at once.
	/// </summary>
	private bool _isChangingText;
	private int _previousCaretPos;

	#endregion

	private void Awake ()
	{
		_referenceManager = FindObjectOfType<ReferenceManager>();
		_referenceManager.SetElement<ScreenGame>();
	}

	private void Start ()
	{
		loadChampions();

		_inputField = GetComponent<InputField>();
		_inputField.onValueChanged.AddListener(_valueChangedListener);
	}

	private void loadChampions ()
	{
		var csvText = (Resources.Load("ChampionNames") as TextAsset).text.ToLower();
		// Carriage returns are stripped so files with either line ending give clean names.
		_champions = new List<string>(csvText.Replace("\r", string.Empty).Split('\n'));

		_possibleWords = new ArrayList(_champions.Count);
	}

	private void _valueChangedListener(string newText)
	{
		if (_isChangingText) return;

		_isChangingText = true;
		var caretPos = _inputField.caretPosition;

		// Example: typed "ah" with the caret at 2 shows "ah" as the placeholder.
		_referenceManager.ScreenGame.placeholderText(newText.Substring(0, _inputField.caretPosition));

		// Matching runs only when the caret has advanced, so deleting text shows no suggestion.
		if (_previousCaretPos < caretPos)
		{
			_possibleWords.Clear();
			for (var i = 0; i < _champions.Count; i++)
			{
				// The match ignores case.
				if (_champions[i].StartsWith(_inputField.text, true, null))
					_possibleWords.Add(i);
			}

			if (_possibleWords.Count > 0)
			{
				_referenceManager.ScreenGame.placeholderText(_champions[(int)_possibleWords[0]]);
			}
		}

		_previousCaretPos = caretPos;
		_inputField.caretPosition = caretPos;
		// Moves the selection anchor to the end of the text.
		_inputField.selectionAnchorPosition = _inputField.text.Length;

		_isChangingText = false;
	}
}
