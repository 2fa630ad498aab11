/// <summary>
/// The message box for the app-update prompt, whose buttons carry the labels the server config
/// gives.
/// </summary>
public class MessageUpdate : MessageBox
{
	public void SetTextOkCancelWhenUpdate (string ok, string cancel)
	{
		okLabel = ok;
		cancelLabel = cancel;
	}
}
