// Stand-in for DOTween (DG.Tweening.DOTween): keeps the live tweens and moves them on each engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> live = new List<Tween>();

		static DOTween() { EngineLoop.OnFrame += Update; }

		public static Sequence Sequence() => new Sequence();

		internal static void Add(Tween t) => live.Add(t);
		internal static void Remove(Tween t) => live.Remove(t);

		/// <summary>Stops the live tweens of a target; with complete they first jump to their end and run OnComplete.</summary>
		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in live.ToArray())
			{
				if (!ReferenceEquals(t.target, target)) continue;
				live.Remove(t);
				n++;
				if (complete && t.loops >= 0 && t.Goto(t.FullDuration) && !t.dead) Run(t.onComplete);
			}
			return n;
		}

		/// <summary>A callback that throws is logged, as DOTween does, and the other tweens go on.</summary>
		internal static void Run(TweenCallback callback)
		{
			try { callback?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static void Update()
		{
			foreach (Tween t in live.ToArray())
			{
				if (!live.Contains(t)) continue;
				t.elapsed += Time.deltaTime;
				bool done = t.Goto(t.elapsed);
				if (t.dead) { live.Remove(t); continue; }
				if (!done) continue;
				live.Remove(t);
				Run(t.onComplete);
			}
		}
	}
}
