using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The running line of server notices across the top of the screen. A notice runs at a fixed
/// speed, so a longer one stays longer; a new notice replaces the running one.
/// </summary>
public class Alert : MonoBehaviour
{
	private const float MIN_TIME = 8f;
	private const float TIME_PER_CHAR = 0.2f;

	[SerializeField]
	private Text txt_alert;

	public void SetAlert (string message)
	{
		txt_alert.text = message;
		gameObject.SetActive (true);
		CancelInvoke ("Hide");
		Invoke ("Hide", Mathf.Max (MIN_TIME, message.Length * TIME_PER_CHAR));
	}

	private void Hide ()
	{
		gameObject.SetActive (false);
	}
}
