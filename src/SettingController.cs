/*
 * Logs the user out from the settings screen. It sends a "logout" service packet, closes the
 * socket and, for Facebook logins (flag greater than 0), also logs out of the Facebook SDK. The
 * packet is sent before the socket closes.
 */
using Newtonsoft.Json.Linq;
using Us.Mobile.CoreBase.Controller;
using UnityEngine;
using Interface;
using Listener;
using Styx;

public class SettingController : BaseAppController
{

    public SettingController(IView view) : base(view) { }

    public override void StartController()
    {

        base.StartController();
    }

    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendLogout(params object[] parameters)
    {

        JObject pack = new JObject();
        pack["evt"] = "logout";
        GameControl.instance.cubeia.sendService(pack);
        GameControl.instance.cubeia.CloseScket();
        if (AppConfig.ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK > 0)
        {
            Facebook.Unity.FB.LogOut();
        }

    }



}
