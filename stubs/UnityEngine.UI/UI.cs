// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the components hold
// what they show; nothing is drawn. Taps come from the host's typed commands.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var listener in _listeners.ToArray())
				listener(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		/// <summary>While it is disabled, the host refuses taps.</summary>
		public static EventSystem current { get; set; }

		private void Awake() { current = this; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		/// <summary>The method of its prefab's script that a click calls, as the layout wires it.</summary>
		internal string onClickMethod;
	}

	public class ScrollRect : MonoBehaviour { }

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }

		private string _text = string.Empty;

		public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
		public int caretPosition { get; set; }
		public int selectionAnchorPosition { get; set; }

		public string text
		{
			get { return _text; }
			set
			{
				value = value ?? string.Empty;
				if (value == _text)
					return;
				_text = value;
				onValueChanged.Invoke(value);
			}
		}

		/// <summary>What the player types: the caret moves to the end and onValueChanged fires.</summary>
		internal void Type(string value)
		{
			caretPosition = value.Length;
			text = value;
		}
	}
}
