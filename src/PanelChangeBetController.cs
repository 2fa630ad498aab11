/*
 * Sends a bet change as a JSON game message. ChangeBetRequest is invoked by name from
 * PanelChangeBetViewScript. It puts the bet in M and ten times the bet in AG, e.g. 200 and 2000,
 * with Vip and T at 0. It logs the object and sends it with cubeia sendDataGame.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class PanelChangeBetController : BaseAppController
{
    #region Constructor
    public PanelChangeBetController(Interface.IView view) : base(view)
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
    void ChangeBetRequest(params object[] param)
    {
        int bet = (int)param[0];
        JObject jO = new JObject();
        jO["evt"] = "setting";
        jO["M"] = bet;
        jO["AG"] = bet * 10;
        jO["Vip"] = 0;
        jO["T"] = 0;
        Debug.LogError("Gui len doi muc cuoc:  " + jO.ToString());
        GameControl.instance.cubeia.sendDataGame(jO);
    }
}
