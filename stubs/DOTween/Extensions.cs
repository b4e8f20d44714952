// Stand-in for DOTween's ShortcutExtensions46 (CanvasGroup.DOFade) and TweenSettingsExtensions (DG.Tweening).
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions46
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			Tweener t = new Tweener(target, () => target.alpha, v => target.alpha = v, endValue, duration);
			DOTween.Add(t);
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			// Appends even to a started sequence; DOTween refuses once it has begun running.
			DOTween.Remove(t);
			s.items.Add(t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.items.Add(new Interval(interval));
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
