/*
 * Turns view events into JSON messages for the game server. Chat sends become a "chattable" object
 * stamped with the signed-in user's name, and kicks become a "ktable" object. Both are handed to
 * GameControl.instance.cubeia.sendDataGame.
 */
using Us.Mobile.CoreBase.Controller;
using Newtonsoft.Json.Linq;

/// <summary>
/// Chat action control
/// </summary>
public class ChatActionController : BaseAppController
{
    public ChatActionController(Interface.IView view) : base(view)
    {
    }

    public override void StartController()
    {
        base.StartController();
    }

    private void SendChatInGame(string thisPlayerName, string content, string type, string nname)
    {
        // Builds the chat message and sends it at once; each argument lands in its own JSON field.
        JObject json = new JObject();
        json["evt"] = "chattable";
        json["Name"] = thisPlayerName;
        json["NName"] = nname;
        json["Data"] = content;
        json["T"] = type;
        GameControl.instance.cubeia.sendDataGame(json);
    }

    /// <summary>
    /// Sends the chat action.
    /// </summary>
    /// <param name="param">Parameter.</param>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendChatAction(params object[] param)
    {
        // Expects at least two string arguments, and a shorter array or a non-string value throws
        // on the index or cast.
        string nName = (string)param[0];
        string content = (string)param[1];
        SendChatInGame(AppConfig.ClientConfig.UserInfo.UNAME, string.Empty, content, nName);
    }

    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendKickPlayer(params object[] param)
    {
        // Only the player name is sent, with no sender field.
        string name = (string)param[0];
        JObject json = new JObject();
        json["evt"] = "ktable";
        json["Name"] = name;
        GameControl.instance.cubeia.sendDataGame(json);
    }
}
