/*
 * Turns view events from the player-info screen into JSON service packets and sends them through
 * GameControl.instance.cubeia. The view calls Controller.OnHandleUIEvent with a method name and
 * arguments, and those calls land in the methods marked HandleUIEvent. Each method casts its
 * arguments by position, so the order of the view's arguments must match. No method waits for a
 * server reply before returning.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using Us.Mobile.CoreBase.Controller;
using UnityEngine;
using Interface;
using Listener;
using Styx;


public class InfoPlayerController : BaseAppController
{

    public InfoPlayerController(IView view) : base(view) { }

    public override void StartController()
    {

        base.StartController();
    }

    /// <summary>
    /// Expects param[0] as the phone and param[1] as the name, both strings. A non-string argument
    /// makes the cast throw.
    /// </summary>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendUpdateInfoRequest(params object[] param)
    {
        string phone = (string)param[0];
        string name = (string)param[1];

        JObject pack = new JObject();
        pack["evt"] = "pf";
        // Only the name and phone come from the caller. The rest of the profile goes out as fixed
        // values: gender 1, empty strings and a fixed date text.
        pack["G"] = 1;//Gender
        pack["N"] = name;//Name
        pack["Id"] = System.String.Empty;//IDName
        pack["M"] = phone;//Phone
        pack["J"] = System.String.Empty;//Job
        pack["A"] = System.String.Empty;//Address
        pack["E"] = System.String.Empty;//Email
        pack["D"] = "00/00/1900";//Date
        GameControl.instance.cubeia.sendService(pack);
    }

    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendUpdateAccountRequest(params object[] param)
    {
        string oldPass = (string)param[0];
        string newPass = (string)param[1];

        JObject pack = new JObject();
        pack["evt"] = "changepass";
        // The passwords are sent exactly as typed. Emptiness, the match with the stored password
        // and the format are checked beforehand in InfoPlayerViewScript.OnClickUpdateAccount.
        pack["OP"] = oldPass;
        pack["NP"] = newPass;
        GameControl.instance.cubeia.sendService(pack);
    }

    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendAvataRequest(params object[] param)
    {
        DataListener dataListenerSkip = new DataListener(HandleAvataResponse);
    }

    /// <summary>
    /// Callback coroutine for an avatar response. It hides the loading overlay and then tells the
    /// view to refresh with the key "AvataResponse".
    /// </summary>
    private IEnumerator HandleAvataResponse(ProtocolObject protocolObject)
    {
        PopupAndLoadingScript.instance.HideLoading();
        View.OnUpdateView("AvataResponse");
        yield return null;
    }

    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    private void SendChangeNameRequest(params object[] param)
    {
        // The name arrives already trimmed and checked for length and characters by the view.
        string name = (string)param[0];

        JObject pack = new JObject();
        pack["evt"] = "RUF";
        pack["U"] = name;
        GameControl.instance.cubeia.sendService(pack);
    }

}
