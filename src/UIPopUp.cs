using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Opens and closes a dialog with a short scale animation.
/// </summary>
public class UIPopUp : MonoBehaviour
{
	private const float DURATION = 0.2f;

	public void ShowDialog ()
	{
		transform.DOKill ();
		gameObject.SetActive (true);
		transform.localScale = Vector3.zero;
		transform.DOScale (1f, DURATION);
	}

	/// <summary>
	/// The callback runs once the dialog is hidden, after the animation.
	/// </summary>
	public void HideDialog (UnityAction hideFinishCallback = null)
	{
		transform.DOScale (0f, DURATION).OnComplete (() => {
			gameObject.SetActive (false);
			transform.localScale = Vector3.one;
			if (hideFinishCallback != null) {
				hideFinishCallback ();
			}
		});
	}
}
