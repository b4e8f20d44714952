// Stand-in for ZestKit's ZestKit class (Prime31.ZestKit): the hidden runner that advances running tweens each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.ZestKit
{
	public class ZestKit : MonoBehaviour
	{
		// When on, a tween whose Unity target was destroyed is dropped instead of touching it.
		public static bool enableBabysitter;

		static ZestKit runner;
		static List<Ticking> active = new List<Ticking>();

		internal static void Add(Ticking t)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("ZestKit");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<ZestKit>();
			}
			if (!active.Contains(t)) active.Add(t);
		}

		internal static void Remove(Ticking t)
		{
			active.Remove(t);
		}

		void Update()
		{
			foreach (Ticking t in active.ToArray())
			{
				if (!active.Contains(t)) continue;
				if (enableBabysitter && t.TargetDestroyed()) { t.stop(false); continue; }
				t.Tick(Time.deltaTime);
			}
		}
	}
}
