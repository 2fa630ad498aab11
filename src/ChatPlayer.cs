using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChatPlayer : MonoBehaviour {

	[SerializeField] private Text txt_chat;
	[SerializeField] private RectTransform rectTransform;
	private Coroutine hideRoutine;

	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void SetText( string msg ) {

		SetVisible(true);
		txt_chat.text = msg;

		// Stopping the earlier timer restarts the five-second window, so an older timer never
		// hides a newer message early.
		if( hideRoutine != null ) {
			StopCoroutine(hideRoutine);
		}
		hideRoutine = StartCoroutine(WaitHide());
	}

	private IEnumerator WaitHide() {
		yield return new WaitForSeconds(5f);
		// Clearing the reference keeps SetText from stopping a coroutine that has already
		// finished.
		hideRoutine = null;
		SetVisible(false);
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void SetVisible( bool isShow ) {
		gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="isLeft">If set to <c>true</c> is left.</param>
	public void SetPosition( bool isLeft ) {

		// The pivot sits on the edge at the 65-unit offset, so longer text grows the bubble away
		// from that side.
		if( isLeft ) {
			rectTransform.pivot = new Vector2(0, 0.5f);
			rectTransform.localPosition = new Vector3(65f, 0, 0);
		} else {
			rectTransform.pivot = new Vector2(1, 0.5f);
			rectTransform.localPosition = new Vector3(-65f, 0, 0);
		}
	}
}
