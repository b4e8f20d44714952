// Stand-in for ZestKit's TweenParty (Prime31.ZestKit): drives its tweens together over its own duration, ease and loops.
using System.Collections.Generic;

namespace Prime31.ZestKit
{
	public class TweenParty : ITweenable, ITicking
	{
		readonly List<ITicking> tweens = new List<ITicking>();
		readonly Timing timing = new Timing();
		bool running;

		public TweenParty(float duration)
		{
			timing.duration = duration;
		}

		public void addTween(ITweenable tween)
		{
			tweens.Add((ITicking)tween);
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

		public void start()
		{
			if (running) return;
			foreach (ITicking t in tweens) t.Prepare();
			timing.elapsed = 0f;
			running = true;
			ZestKit.Add(this);
		}

		public void stop(bool bringToCompletion = false)
		{
			if (!running) return;
			running = false;
			ZestKit.Remove(this);
			if (bringToCompletion) Apply(timing.End);
		}

		void Apply(float t) { foreach (ITicking tw in tweens) tw.Apply(t); }

		void ITicking.Prepare() { foreach (ITicking t in tweens) t.Prepare(); }

		void ITicking.Apply(float t) { Apply(t); }

		void ITicking.Tick(float dt)
		{
			bool done;
			float? p = timing.Advance(dt, out done);
			if (p.HasValue) Apply(p.Value);
			if (done) stop(true);
		}

		bool ITicking.TargetDestroyed()
		{
			foreach (ITicking t in tweens) if (t.TargetDestroyed()) return true;
			return false;
		}
	}
}
