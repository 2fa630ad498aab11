/*
 * Sends a user's feedback text as a JSON service message. SendMsgRequest is invoked by name from
 * GopYViewScript; it puts the text in D beside fixed evt, T and NN values and passes the object to
 * GameControl's cubeia sendService.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class GopYController : BaseAppController
{
    #region Constructor
    public GopYController(Interface.IView view) : base(view)
    {
    }
    #endregion Constructor

    #region Override method.
    /// <summary>
    /// Writer Componse controller ở đây.
	/// </summary>
    public override void StartController()
    {
        base.StartController();
    }
    #endregion Override method.

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void SendMsgRequest(params object[] param)
    {
        string msg = (string)param[0];
        JObject jO = new JObject();
        jO["evt"] = "15";
        jO["T"] = 7;
        jO["NN"] = "HelpDeskUser";
        jO["D"] = msg;

        GameControl.instance.cubeia.sendService(jO);
    }

}
