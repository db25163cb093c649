// Replacement for LeanTween (LeanTween, LTDescr, LeanTweenType): tweens driven by the engine's frames. The value
// moves from where it stands when the tween starts to its end over the time given, with the ease named; then the
// tween's onComplete runs. A tween whose object is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only five ease types here, where LeanTween's own LeanTweenType names many more, such as
/// easeInQuad.
/// </summary>
public enum LeanTweenType { linear, easeOutQuart, easeOutCubic, easeOutBack, easeInBack }

public class LTDescr
{
	internal GameObject target;
	internal float time;
	internal float passed;
	internal bool started;
	internal LeanTweenType ease;
	internal Action begin;
	internal Action<float> apply;
	internal Action onComplete;
	internal Action<float> onUpdate;

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

	internal static float Ease(LeanTweenType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case LeanTweenType.easeOutQuart: return 1 - (float)Math.Pow(1 - t, 4);
			case LeanTweenType.easeOutCubic: return 1 - (float)Math.Pow(1 - t, 3);
			case LeanTweenType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
			default: return t;
		}
	}
}

public static class LeanTween
{
	private static readonly List<LTDescr> _tweens = new List<LTDescr>();

	internal static void Reset() { _tweens.Clear(); }

	private static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
	{
		var tween = new LTDescr { target = target, time = time };
		tween.begin = () => tween.apply = begin();
		_tweens.Add(tween);
		return tween;
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		var t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localPosition.x;
			return r => t.localPosition = new Vector3(from + (to - from) * r, t.localPosition.y, t.localPosition.z);
		});
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		var t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localPosition.y;
			return r => t.localPosition = new Vector3(t.localPosition.x, from + (to - from) * r, t.localPosition.z);
		});
	}

	public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
	{
		return Add(rectTransform.gameObject, time, () =>
		{
			var from = rectTransform.localScale;
			return r => rectTransform.localScale = from + (to - from) * r;
		});
	}

	public static LTDescr rotateAroundLocal(RectTransform rectTransform, Vector3 axis, float add, float time)
	{
		return Add(rectTransform.gameObject, time, () =>
		{
			var from = rectTransform.localEulerAngles;
			return r => rectTransform.localEulerAngles = from + axis * (add * r);
		});
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr tween = null;
		tween = Add(gameObject, time, () => r => tween.onUpdate?.Invoke(from + (to - from) * r));
		return tween;
	}

	/// <summary>Tweens the colour of the image on that rect.</summary>
	public static LTDescr color(RectTransform rectTransform, Color to, float time) { return TweenColor(rectTransform.GetComponent<Image>(), to, time); }

	/// <summary>Tweens the colour of the text on that rect.</summary>
	public static LTDescr colorText(RectTransform rectTransform, Color to, float time) { return TweenColor(rectTransform.GetComponent<Text>(), to, time); }

	private static LTDescr TweenColor(Graphic graphic, Color to, float time)
	{
		return Add(graphic.gameObject, time, () =>
		{
			var from = graphic.color;
			return r => graphic.color = Color.Lerp(from, to, r);
		});
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(null, delayTime, () => r => { }).setOnComplete(callback);
	}

	public static bool isTweening(GameObject gameObject) { return _tweens.Exists(t => t.target == gameObject); }

	public static void cancel(GameObject gameObject) { _tweens.RemoveAll(t => t.target == gameObject); }

	internal static void Update()
	{
		foreach (var tween in _tweens.ToArray())
		{
			if (!_tweens.Contains(tween))
				continue;
			if (!(tween.target is null) && tween.target.destroying)
			{
				_tweens.Remove(tween);
				continue;
			}
			try
			{
				if (!tween.started)
				{
					tween.started = true;
					tween.begin();
				}
				tween.passed += Time.deltaTime;
				float ratio = tween.passed >= tween.time - 0.0001f ? 1 : tween.passed / tween.time;
				tween.apply(LTDescr.Ease(tween.ease, ratio));
				if (ratio < 1)
					continue;
				_tweens.Remove(tween);
				tween.onComplete?.Invoke();
			}
			catch (Exception e)
			{
				_tweens.Remove(tween);
				Debug.LogException(e);
			}
		}
	}
}
