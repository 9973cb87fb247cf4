// Stand-in for DOTween's static API and extension methods (Demigiant DOTween): the calls the game makes.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new ValueTweener<float>(getter, setter, endValue, duration, Mathf.Lerp);
		}
	}

	public static class DOVirtual
	{
		/// <summary>
		/// An empty tween of the delay's length that calls back when it completes.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var call = new Sequence();
			call._duration = delay;
			call._unscaled = ignoreTimeScale;
			call._onComplete = callback;
			return call;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>
		/// Stops the tween for good; with complete it first jumps to its end values and calls OnComplete.
		/// </summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t._killed)
				return;
			if (complete)
				t.Complete();
			t._killed = true;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t._playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t._playing = false;
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t._onComplete = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s._lastStart = s._duration;
			s.Insert(s._duration, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Insert(s._lastStart, t);
			return s;
		}
	}

	/// <summary>
	/// The game never asks for snapping to whole numbers, so it is not done.
	/// </summary>
	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return new ValueTweener<Vector3>(() => target.localPosition, x => target.localPosition = x, endValue, duration, Vector3.Lerp);
		}

		/// <summary>
		/// Turns the shortest way, as DOTween's default mode (Fast) does.
		/// </summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return new ValueTweener<Quaternion>(() => target.localRotation, x => target.localRotation = x, Quaternion.Euler(endValue), duration, Quaternion.Slerp);
		}
	}

	/// <summary>
	/// Snapping is not done, as in ShortcutExtensions.
	/// </summary>
	public static class DOTweenModuleUI
	{
		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			return new ValueTweener<Color>(() => target.color, x => target.color = x, endValue, duration, Color.Lerp);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return new ValueTweener<Vector2>(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, delegate(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; });
		}
	}
}
