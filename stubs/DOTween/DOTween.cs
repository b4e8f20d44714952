// Stand-in for DOTween's DOTween class (DG.Tweening): keeps the running tweens; a hidden runner advances them.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class DOTween
	{
		static List<Tween> active = new List<Tween>();
		static DOTweenRunner runner;

		/// <summary>
		/// Creates only the runner and returns nothing; DOTween's Init also applies settings and
		/// returns IDOTweenInit.
		/// </summary>
		public static void Init()
		{
			EnsureRunner();
		}

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			Add(s);
			return s;
		}

		internal static void Add(Tween t)
		{
			EnsureRunner();
			active.Add(t);
		}

		internal static void Remove(Tween t)
		{
			active.Remove(t);
		}

		static void EnsureRunner()
		{
			if (runner != null) return;
			GameObject go = new GameObject("[DOTween]");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<DOTweenRunner>();
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in active.ToArray())
			{
				if (!active.Contains(t)) continue;
				t.Step(dt);
				if (t.isComplete || t.isKilled) active.Remove(t);
			}
		}
	}

	class DOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}
}
