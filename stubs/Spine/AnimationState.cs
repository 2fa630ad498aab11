// Stand-in for the Spine runtime (Spine.AnimationState/TrackEntry/Event): no skeleton data; each animation lasts a fixed second.
using System.Collections.Generic;

namespace Spine
{
	public delegate void TrackEntryDelegate(TrackEntry trackEntry);

	/// <summary>One animation playing on a track.</summary>
	public class TrackEntry
	{
		internal string animationName;
		internal bool loop, done;
		internal float time;

		public event TrackEntryDelegate Complete;

		internal void FireComplete() => Run(Complete, this);

		/// <summary>A handler that throws is logged and the animations go on.</summary>
		internal static void Run(TrackEntryDelegate handler, TrackEntry e)
		{
			try { handler?.Invoke(e); }
			catch (System.Exception ex) { UnityEngine.Debug.LogException(ex); }
		}
	}

	public class AnimationState
	{
		/// <summary>Seconds of engine time that every animation takes.</summary>
		public const float StandInDuration = 1f;

		internal object owner;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		/// <summary>Fires when any track's animation completes (each loop for looping ones).</summary>
		public event TrackEntryDelegate Complete;

		/// <summary>Replaces what the track plays; the old entry never completes.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var e = new TrackEntry { animationName = animationName, loop = loop };
			tracks[trackIndex] = e;
			return e;
		}

		internal void Update(float dt)
		{
			foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(tracks))
			{
				TrackEntry e = pair.Value;
				if (e.done) continue;
				e.time += dt;
				while (e.time >= StandInDuration && !e.done)
				{
					e.time -= StandInDuration;
					e.done = !e.loop;
					e.FireComplete();
					TrackEntry.Run(Complete, e);
					if (!tracks.TryGetValue(pair.Key, out var now) || now != e) break;
				}
			}
		}
	}

	/// <summary>A keyed event inside an animation; the stand-in's animations have none.</summary>
	public class Event
	{
	}
}
