// Stand-in for DOTween's Tween, Tweener, Sequence and TweenCallback (DG.Tweening): tweens advanced each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only completion state and one callback here; DOTween's Tween also offers kill, pause, loops
	/// and other callbacks.
	/// </summary>
	public abstract class Tween
	{
		internal TweenCallback onComplete;
		internal bool isComplete;
		internal bool isKilled;

		// Advances by dt; returns the time left over once complete, or -1 while still running.
		internal abstract float Step(float dt);

		protected float Finish(float leftOver)
		{
			isComplete = true;
			if (onComplete != null) onComplete();
			return leftOver;
		}
	}

	public class Tweener : Tween
	{
		readonly UnityEngine.Object target;
		readonly Func<float> getter;
		readonly Action<float> setter;
		readonly float endValue, duration;
		float startValue, elapsed;
		bool started;

		internal Tweener(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
		}

		internal override float Step(float dt)
		{
			if (target == null) { isKilled = true; return -1f; }
			if (!started) { started = true; startValue = getter(); }
			elapsed += dt;
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			// Always this ease in this stub, whereas DOTween lets each tween choose one with
			// SetEase.
			float eased = 1f - (1f - t) * (1f - t); // DOTween's default ease, OutQuad
			setter(startValue + (endValue - startValue) * eased);
			return t < 1f ? -1f : Finish(Mathf.Max(0f, elapsed - duration));
		}
	}

	public class Sequence : Tween
	{
		internal readonly List<Tween> items = new List<Tween>();
		int index;

		internal override float Step(float dt)
		{
			while (index < items.Count)
			{
				float left = items[index].Step(dt);
				if (items[index].isKilled) { isKilled = true; return -1f; }
				if (left < 0f) return -1f;
				dt = left;
				index++;
			}
			return Finish(dt);
		}
	}

	class Interval : Tween
	{
		readonly float duration;
		float elapsed;

		internal Interval(float duration) { this.duration = duration; }

		internal override float Step(float dt)
		{
			elapsed += dt;
			return elapsed < duration ? -1f : Finish(elapsed - duration);
		}
	}
}
