// Stand-in for ZestKit's tween clock and easing (Prime31.ZestKit): ease, loops; shared by tweens and parties.
using System;

namespace Prime31.ZestKit
{
	// What the runner and a TweenParty drive: a tween or a party on its own clock.
	public abstract class Ticking : ITweenable
	{
		private protected readonly Timing timing = new Timing();
		bool running;

		internal abstract void Prepare();
		internal abstract void Apply(float t);
		internal abstract bool TargetDestroyed();
		private protected virtual void Completed() { }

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
			Completed();
		}

		internal void Tick(float dt)
		{
			bool done;
			float? p = timing.Advance(dt, out done);
			if (p.HasValue) Apply(p.Value);
			if (done) stop(true);
		}
	}

	class Timing
	{
		public float duration, delayBetweenLoops, elapsed;
		public EaseType ease = EaseType.Linear;
		public LoopType loopType = LoopType.None;
		public int loops = 1;

		// Eased progress at the very end of the run: a ping-pong ends where it started.
		public float End { get { return Ease(loopType == LoopType.PingPong ? 0f : 1f); } }

		// Advances the clock; returns the eased progress to apply.
		public float? Advance(float dt, out bool done)
		{
			elapsed += dt;
			float cycle = loopType == LoopType.PingPong ? 2f * duration : duration;
			int count = loopType == LoopType.None ? 1 : Math.Max(1, loops);
			float t = elapsed;
			done = t >= count * cycle + (count - 1) * delayBetweenLoops;
			if (done) return End;
			float inCycle = t % (cycle + delayBetweenLoops);
			if (inCycle > cycle) inCycle = cycle;
			float linear = duration > 0f ? inCycle / duration : 1f;
			if (linear > 1f) linear = 2f - linear;
			return Ease(linear);
		}

		public float Ease(float t)
		{
			switch (ease)
			{
				case EaseType.QuadIn: return t * t;
				case EaseType.QuadOut: return t * (2f - t);
				case EaseType.QuadInOut: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case EaseType.CubicIn: return t * t * t;
				case EaseType.CubicOut: t -= 1f; return t * t * t + 1f;
				case EaseType.CubicInOut: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
				default: return t;
			}
		}
	}
}
