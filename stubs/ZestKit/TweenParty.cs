// Stand-in for ZestKit's TweenParty (Prime31.ZestKit): drives its tweens together over its own duration, ease and loops.
using System.Collections.Generic;

namespace Prime31.ZestKit
{
	public class TweenParty : Ticking
	{
		readonly List<Ticking> tweens = new List<Ticking>();

		public TweenParty(float duration)
		{
			timing.duration = duration;
		}

		public void addTween(ITweenable tween)
		{
			tweens.Add((Ticking)tween);
		}

		public TweenParty setEaseType(EaseType easeType)
		{
			timing.ease = easeType;
			return this;
		}

		public TweenParty setLoops(LoopType loopType, int loops = 1, float delayBetweenLoops = 0f)
		{
			timing.loopType = loopType;
			timing.loops = loops;
			timing.delayBetweenLoops = delayBetweenLoops;
			return this;
		}

		internal override void Prepare() { foreach (Ticking t in tweens) t.Prepare(); }

		internal override void Apply(float t) { foreach (Ticking tw in tweens) tw.Apply(t); }

		internal override bool TargetDestroyed()
		{
			foreach (Ticking t in tweens) if (t.TargetDestroyed()) return true;
			return false;
		}
	}
}
