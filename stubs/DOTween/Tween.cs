// Stand-in for DOTween (DG.Tweening.Tween/Tweener/Sequence): tweens driven by the engine clock; linear, ease ignored.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal object target;
		internal float delay, elapsed;
		internal int loops = 1;
		internal bool dead, completed;
		internal TweenCallback onComplete;

		/// <summary>Length of one loop, without the delay.</summary>
		internal abstract float Duration { get; }
		/// <summary>Delay plus all loops (an endless tween counts one loop).</summary>
		internal float FullDuration => delay + Duration * (loops < 0 ? 1 : loops);

		/// <summary>Shows the tween at its own time (delay included); true once it has ended.</summary>
		internal bool Goto(float time)
		{
			if (time < delay) return false;
			float t = time - delay, d = Duration;
			if (loops >= 0 && t >= d * loops) { Apply(d, -1); return true; }
			int loop = d > 0 ? (int)(t / d) : 0;
			Apply(d > 0 ? t - loop * d : d, loop);
			return false;
		}

		internal abstract void Apply(float loopTime, int loop);
		internal abstract void Rewind();
	}

	public sealed class Tweener : Tween
	{
		readonly float duration;
		readonly Func<Action<float>> begin;
		Action<float> set;

		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
		{
			this.target = target;
			this.duration = duration;
			this.begin = begin;
			DOTween.Add(this);
		}

		internal override float Duration => duration;

		/// <summary>
		/// Passes the plain linear fraction of the loop, so 0.3 s into a 1.2 s tween gives 0.25,
		/// where DOTween would first map that time through the tween's ease (OutQuad unless set).
		/// </summary>
		internal override void Apply(float loopTime, int loop)
		{
			if (target == null || target is UnityEngine.Object o && o == null) { dead = true; return; }
			if (set == null) set = begin();
			set(duration > 0 ? loopTime / duration : 1f);
		}

		internal override void Rewind()
		{
			if (set != null && !(target is UnityEngine.Object o && o == null)) set(0f);
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();
		int lastLoop;

		internal Sequence() { DOTween.Add(this); }

		internal override float Duration
		{
			get
			{
				float d = 0;
				foreach (var p in parts) d = Math.Max(d, p.at + p.tween.FullDuration);
				return d;
			}
		}

		/// <summary>Adds the tween after everything already in the sequence.</summary>
		public Sequence Append(Tween t)
		{
			float at = Duration;
			DOTween.Remove(t);
			parts.Add((at, t));
			return this;
		}

		internal override void Apply(float loopTime, int loop)
		{
			if (loop > lastLoop)
			{
				foreach (var p in parts) RunPart(p.tween, p.tween.FullDuration);
				Rewind();
				lastLoop = loop;
			}
			foreach (var p in parts)
			{
				if (loopTime < p.at) break;
				RunPart(p.tween, loopTime - p.at);
				if (dead) return;
			}
		}

		void RunPart(Tween t, float time)
		{
			if (t.completed) return;
			bool done = t.Goto(time);
			if (t.dead) { dead = true; return; }
			if (done) { t.completed = true; DOTween.Run(t.onComplete); }
		}

		internal override void Rewind()
		{
			for (int i = parts.Count - 1; i >= 0; i--)
			{
				parts[i].tween.completed = false;
				parts[i].tween.Rewind();
			}
		}
	}
}
