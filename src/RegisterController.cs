/*
 * Builds a login packet that carries registration data and sends it over the shared connection,
 * then passes the server's reply on to the view.
 */
using com.cubeia.firebase.io.protocol;
using com.cubeia.firebase.io.protocol.Enums;
using Interface;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.CoreBase;
using Styx;

public class RegisterController : BaseAppController {

    public RegisterController(IView iview) : base(iview) {

    }

    public override void StartController() {
        base.StartController();
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendRegisterRequest(params object[] param) {
        string name = (string)param[0];
        string pass = (string)param[1];
        var json = new JObject();
        json["Userid"] = 1;
        json["Username"] = name;
        json["From"] = "mbacay";
        json["gameid"] = 8002;
        json["deviceId"] = SystemInfo.deviceUniqueIdentifier;
        json["Signid"] = "YOUR_SIGN_ID";
        // The Reg field is added only while the register screen has set isReg.
        if (AppConfig.GameConfig.isReg)
            json["Reg"] = 1;

        LoginRequestPacket request = new LoginRequestPacket();
        // The user field carries the whole JSON object as text, and the password goes separately.
        request.user = json.ToString();
        request.password = pass;
        request.operatorid = AppConfig.GameConfig.OPERATOR_ID;
        GameControl.instance.cubeia.sendPacket(request);
    }

    private IEnumerator HandleRegisterResponse(ProtocolObject protocolObject) {
        LoginResponsePacket loginResponse = (LoginResponsePacket)protocolObject;
        if (loginResponse.status == ResponseStatus.OK) {
            // A success message goes to the view under "HandleRegisterResponse"; any other status
            // goes under "HanelMessageError".
            View.OnUpdateView("HandleRegisterResponse", loginResponse.message);

        } else {
            View.OnUpdateView("HanelMessageError", loginResponse.message);
        }

        // The loading overlay shown when sending is hidden whatever the outcome.
        PopupAndLoadingScript.instance.HideLoading();
        yield return null; ;
    }
}
