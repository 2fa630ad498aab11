using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A message box: a text with an OK button, a cancel button for questions, and for invitations
/// a button that turns all invitations down. Each button hides the box, then runs its callback.
/// </summary>
public class MessageBox : MonoBehaviour
{
	[SerializeField]
	protected Text txt_message;
	[SerializeField]
	protected Text txt_ok;
	[SerializeField]
	protected Text txt_cancel;
	[SerializeField]
	protected Text txt_cancel_all;

	protected string okLabel = "Đồng ý";
	protected string cancelLabel = "Hủy";

	private UnityAction okCallback;
	private UnityAction cancelCallback;

	/// <summary>
	/// With an OK callback the message is a question and gets a cancel button too; without one
	/// it only informs.
	/// </summary>
	public void OnShow (string message, UnityAction ok = null, UnityAction cancel = null)
	{
		Show (message, ok, cancel, ok != null, false);
	}

	/// <summary>
	/// Only an OK button, so the player has to go on with the callback.
	/// </summary>
	public void OnShow2 (string message, UnityAction ok = null)
	{
		Show (message, ok, null, false, false);
	}

	/// <summary>
	/// An invitation: accept, refuse this one, or refuse all of them from now on.
	/// </summary>
	public void OnShowCancelAll (string message, UnityAction ok)
	{
		Show (message, ok, null, true, true);
	}

	/// <summary>
	/// Hides the box without running any callback.
	/// </summary>
	public void onHide ()
	{
		okCallback = null;
		cancelCallback = null;
		gameObject.SetActive (false);
	}

	public void OnClickOK ()
	{
		Close (okCallback);
	}

	public void OnClickCancel ()
	{
		Close (cancelCallback);
	}

	/// <summary>
	/// Turns invitations off in the settings.
	/// </summary>
	public void OnClickCancelAll ()
	{
		AppConfig.SettingConfig.IsInvite = false;
		Close (cancelCallback);
	}

	private void Show (string message, UnityAction ok, UnityAction cancel, bool withCancel, bool withCancelAll)
	{
		okCallback = ok;
		cancelCallback = cancel;
		txt_message.text = message;
		txt_ok.text = okLabel;
		txt_cancel.text = cancelLabel;
		txt_cancel_all.text = "Từ chối tất cả";
		txt_cancel.gameObject.SetActive (withCancel);
		txt_cancel_all.gameObject.SetActive (withCancelAll);
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Hidden first, so the callback may show the box again with a new message.
	/// </summary>
	private void Close (UnityAction callback)
	{
		onHide ();
		if (callback != null) {
			callback ();
		}
	}
}
