using Interface;
using Newtonsoft.Json.Linq;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

/// <summary>
/// Controller for the bank. It only sends; the replies ("22", "31", "13", "15", "uag") come back
/// to the lobby or room controller, which calls BanhViewScript.
/// </summary>
public class BanhController : BaseAppController
{
    public BanhController(IView view) : base(view) { }

    public override void StartController()
    {
        base.StartController();
    }

    /// <summary>
    /// Asks for the gold mail list; the "22" reply holds both the received gold and the safe.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendReceiveGoldRequest(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "22";
        GameControl.instance.cubeia.sendService(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void ReceiveGoldRequest(params object[] param)
    {
        ItemReceiveGoldData item = (ItemReceiveGoldData)param[0];
        JObject json = new JObject();
        json["evt"] = "31";
        json["Id"] = item.id;
        GameControl.instance.cubeia.sendService(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void ReadReceiveGoldRequest(params object[] param)
    {
        ItemReceiveGoldData item = (ItemReceiveGoldData)param[0];
        // Only an unread mail is reported.
        if (item.isRead)
        {
            return;
        }
        item.isRead = true;
        JObject json = new JObject();
        json["evt"] = "15";
        json["T"] = 3;
        json["Id"] = item.id;
        GameControl.instance.cubeia.sendService(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendGoldRequest(params object[] param)
    {
        // param[0] is the boxed long amount, param[1] the receiver's name. Same message as a
        // deposit to the safe, which is a transfer to oneself (ItemSafeGold.OnClick).
        JObject json = new JObject();
        json["evt"] = "10";
        json["AG"] = (long)param[0];
        json["Name"] = (string)param[1];
        GameControl.instance.cubeia.sendService(json);
        PopupAndLoadingScript.instance.ShowLoading();
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendUAGRequest(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "uag";
        GameControl.instance.cubeia.sendService(json);
    }
}
