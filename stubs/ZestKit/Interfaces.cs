// Stand-in for ZestKit's EaseType, LoopType, ITweenable and ITween<T> (Prime31.ZestKit).
using System;

namespace Prime31.ZestKit
{
	/// <summary>
	/// Only seven eases; ZestKit defines many more.
	/// </summary>
	public enum EaseType { Linear, QuadIn, QuadOut, QuadInOut, CubicIn, CubicOut, CubicInOut }

	public enum LoopType { None, PingPong }

	public interface ITweenable
	{
		void start();
		void stop(bool bringToCompletion = false);
	}

	public interface ITween<T> : ITweenable
	{
		ITween<T> setEaseType(EaseType easeType);
		ITween<T> setCompletionHandler(Action<ITween<T>> completionHandler);
	}
}
