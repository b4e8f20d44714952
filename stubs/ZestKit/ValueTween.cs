// Stand-in for ZestKit's value tweens (Prime31.ZestKit): tweens one value of a target from its start value to `to`.
using System;

namespace Prime31.ZestKit
{
	class ValueTween<T> : ITween<T>, ITicking
	{
		readonly object target;
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly T to;
		readonly Timing timing = new Timing();
		T from;
		Action<ITween<T>> completionHandler;
		bool running;

		public ValueTween(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T to, float duration)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.lerp = lerp;
			this.to = to;
			timing.duration = duration;
		}

		public ITween<T> setEaseType(EaseType easeType) { timing.ease = easeType; return this; }
		public ITween<T> setCompletionHandler(Action<ITween<T>> completionHandler) { this.completionHandler = completionHandler; return this; }

		public void start()
		{
			if (running) return;
			Prepare();
			timing.elapsed = 0f;
			running = true;
			ZestKit.Add(this);
		}

		public void stop(bool bringToCompletion = false)
		{
			if (!running) return;
			running = false;
			ZestKit.Remove(this);
			if (!bringToCompletion) return;
			Apply(timing.End);
			if (completionHandler != null) completionHandler(this);
		}

		public void Prepare() { from = getter(); }

		public void Apply(float t) { setter(lerp(from, to, t)); }

		public void Tick(float dt)
		{
			bool done;
			float? p = timing.Advance(dt, out done);
			if (p.HasValue) Apply(p.Value);
			if (done) stop(true);
		}

		public bool TargetDestroyed()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}
	}
}
