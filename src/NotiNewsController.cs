/*
 * Turns a notice button's suggested-bet request into a JSON service message. CapsaSuggestbet is
 * invoked by name from NotiNewsViewScript and sends through GameControl's cubeia sendService. A
 * positive game type sends a playnow event carrying the type as M; any other value sends a searchT
 * event with the current game id.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class NotiNewsController : BaseAppController
{
    #region Constructor
    public NotiNewsController(Interface.IView view) : base(view)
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
    void CapsaSuggestbet(params object[] parameters)
    {
        int gameType = (int)parameters[0];

        JObject jO = new JObject();
        if (gameType > 0)
        {
            jO["evt"] = "playnow";
            jO["D"] = "0";
            jO["M"] = gameType;
            jO["S"] = "0";
        }
        else
        {
            jO["evt"] = "searchT";
            jO["gameid"] = AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID;
        }
        GameControl.instance.cubeia.sendService(jO);
    }
}
