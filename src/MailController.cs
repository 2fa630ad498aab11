using Interface;
using Newtonsoft.Json.Linq;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

/// <summary>
/// Controller for the mail box. It only sends; the "20"/"21" mail lists come back to the lobby or
/// room controller, which hands them to MailViewScript.InitMail.
/// </summary>
public class MailController : BaseAppController
{
    public MailController(IView view) : base(view) { }

    public override void StartController()
    {
        base.StartController();
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendMailListRequest(params object[] param)
    {
        // "20" asks for the admin (system) mail, "21" for the mail from other players.
        bool isAdmin = (bool)param[0];
        JObject json = new JObject();
        json["evt"] = isAdmin ? "20" : "21";
        GameControl.instance.cubeia.sendService(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendReadMailRequest(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "15";
        json["T"] = 3;
        json["Id"] = (int)param[0];
        GameControl.instance.cubeia.sendService(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendDeleteMailRequest(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "15";
        json["T"] = 4;
        json["Id"] = (int)param[0];
        GameControl.instance.cubeia.sendService(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendMailRequest(params object[] param)
    {
        // Same message as the feedback screen's: "T" = 7 with the receiver in "NN" and the text in "D".
        JObject json = new JObject();
        json["evt"] = "15";
        json["T"] = 7;
        json["NN"] = (string)param[0];
        json["D"] = (string)param[1];
        GameControl.instance.cubeia.sendService(json);
    }
}
