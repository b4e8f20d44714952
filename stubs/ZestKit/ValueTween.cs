// Stand-in for ZestKit's value tweens (Prime31.ZestKit): tweens one value of a target from its start value to `to`.
using System;

namespace Prime31.ZestKit
{
	class ValueTween<T> : Ticking, ITween<T>
	{
		readonly object target;
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly T to;
		T from;
		Action<ITween<T>> completionHandler;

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

		internal override void Prepare() { from = getter(); }

		internal override void Apply(float t) { setter(lerp(from, to, t)); }

		private protected override void Completed()
		{
			if (completionHandler != null) completionHandler(this);
		}

		internal override bool TargetDestroyed()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}
	}
}
