/*
 * Turns view events into chat payloads for the current table. The text and emotion handlers each
 * fill one field and leave the other empty. Both then call SendChatInGame, which builds a JObject
 * tagged "chattable" and passes it to sendDataGame.
 */
using Interface;
using Newtonsoft.Json.Linq;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

public class ChatController : BaseAppController {
	public ChatController( IView view ) : base( view ) { }

	public override void StartController() {
		base.StartController();
	}

	/// <summary>
	/// Sends a chat message to the current table.
	/// </summary>
	private void SendChatInGame( string thisPlayerName, string content, string type, string nname ) {

		JObject payload = new JObject();
		payload["evt"] = "chattable";
		payload["Name"] = thisPlayerName;
		payload["NName"] = nname;
		payload["Data"] = content;
		payload["T"] = type;

		GameControl.instance.cubeia.sendDataGame(payload);
	}

	[HandleUIEvent( EventType = HandlerType.EVN_VIEW_HANDLER )]
	private void SendTextRequest( params object[] param ) {

		// param[0] must be a string, or the cast throws InvalidCastException.
		string text = (string)param[0];
		SendChatInGame(AppConfig.ClientConfig.UserInfo.UNAME, text, string.Empty, string.Empty);
	}

	[HandleUIEvent( EventType = HandlerType.EVN_VIEW_HANDLER )]
	private void SendEmotionRequest( params object[] param ) {

		string emotion = (string)param[0];
		SendChatInGame(AppConfig.ClientConfig.UserInfo.UNAME, string.Empty, emotion, string.Empty);
	}
}
