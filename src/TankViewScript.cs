/*
 * Plays a tank firing animation aimed at a given transform. FirePlayer starts a coroutine that
 * shows the skeleton, turns toward the target, plays the shot once, then hides the skeleton and
 * calls back.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.Events;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class TankViewScript : MonoBehaviour
{
	[SerializeField]
	SkeletonGraphic tank_ske;

	public void FirePlayer(Transform playerFire, UnityAction callback)
	{
		StartCoroutine (FireAnim (playerFire, callback));
	}

	IEnumerator FireAnim(Transform target, UnityAction callback)
	{
		yield return new WaitForEndOfFrame ();
		tank_ske.gameObject.SetActive (true);
		var vtTarget = target.position;
		var vtThis = transform.position;
		// goc xoay
		float angle = Mathf.Atan2 (vtTarget.y - vtThis.y, vtTarget.x - vtThis.x) * Mathf.Rad2Deg;
		// Angle from this position to the target in degrees; a target straight above gives 90, one
		// straight to the left gives 180.
		transform.DORotate (new Vector3 (0, 0, angle), 0.1f);
		// The callback runs only once the non-looping animation completes.
		tank_ske.AnimationState.SetAnimation(0, "thang", false).Complete += (TrackEntry trackEntry) =>
		{
			tank_ske.gameObject.SetActive (false);
			if (callback != null) {
				callback.Invoke ();
			}
		};
	}
}
