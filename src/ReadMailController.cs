/*
 * Handles the logout event for the mail reader. It sends a Firebase LogoutPacket and then
 * disconnects, so the packet goes out before the connection closes.
 */
using Newtonsoft.Json.Linq;
using Us.Mobile.CoreBase.Controller;
using UnityEngine;
using Interface;
using Listener;
using Styx;

using com.cubeia.firebase.io.protocol;

public class ReadMailController : BaseAppController
{

    public ReadMailController(IView view) : base(view) { }

    public override void StartController()
    {

        base.StartController();
    }

    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendLogout(params object[] parameters)
    {
        LogoutPacket lgP = new LogoutPacket();
        GameControl.instance.cubeia.sendPacket(lgP);
        GameControl.instance.cubeia.disconnect();
    }

}
