/*
 * Controller for the invite-friend popup. It turns the view's "SendRefreshRequest" UI event into
 * an "ivp" service message with T "0" and the current table bet.
 */
using UnityEngine;

using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using LitJson;
using Newtonsoft.Json.Linq;
public class InviteFriendController : BaseAppController {
	public InviteFriendController(Interface.IView view):base(view) {}


    public override void StartController()
    {
        base.StartController();

        
    }
    /// <summary>
    /// The view dispatches to this method by its name string, so renaming it breaks OnClickRefresh.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendRefreshRequest(params object[] param)
    {
        var result = new JObject();
        result["evt"] = "ivp";
        result["T"] = "0";
		result ["AG"] = AppConfig.GameConfig.TableBet;
        GameControl.instance.cubeia.sendService(result);
    }


}
