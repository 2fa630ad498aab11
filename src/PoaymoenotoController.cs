/*
 * Controller bound to a view whose single UI-event handler sends a "uag" service request through
 * the game connection.
 */
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Newtonsoft.Json.Linq;
public class PoaymoenotoController : BaseAppController
{
    public PoaymoenotoController(Interface.IView iview) : base(iview)
    {

    }

    public override void StartController()
    {
        base.StartController();
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    public void SendUAGRequest(params object[] param)
    {
        // The params are ignored, so the payload carries only the event name.
        JObject jsValue = new JObject();
        jsValue["evt"] = "uag";
        GameControl.instance.cubeia.sendService(jsValue);
    }
}
