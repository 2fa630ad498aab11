// Stand-in for Spine's Unity UI component (Spine.Unity.SkeletonGraphic): draws nothing; its AnimationState runs on the engine clock.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : Graphic
	{
		static readonly List<SkeletonGraphic> live = new List<SkeletonGraphic>();

		static SkeletonGraphic() { EngineLoop.OnFrame += Tick; }

		/// <summary>Played once from Initialize, as the prefabs' own animation (emotes remove themselves when it completes).</summary>
		public string startingAnimation = "animation";

		AnimationState state;

		public AnimationState AnimationState { get { Initialize(); return state; } }

		/// <summary>Once per component (a copy made by Instantiate gets its own state).</summary>
		void Initialize()
		{
			if (state != null && ReferenceEquals(state.owner, this)) return;
			state = new AnimationState { owner = this };
			live.Add(this);
			if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, false);
		}

		void Awake() => Initialize();

		static void Tick()
		{
			live.RemoveAll(g => g == null);
			foreach (SkeletonGraphic g in live.ToArray())
				if (g != null && g.isActiveAndEnabled) g.state.Update(Time.deltaTime);
		}
	}
}
