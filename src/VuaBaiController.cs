/*
 * Controller whose SendVuaBaiRequest UI event builds a DataListener around HandleVuaBaiResponse.
 * That handler passes the name HandleVuaBaiResponse to View.OnUpdateView and yields one frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Interface;
using Listener;
using CompleteProject;
using Facebook.Unity;
using Sboy = Newtonsoft.Json;
using JC = Newtonsoft.Json.Linq;
using Random = UnityEngine.Random;
using Us.Mobile.Utilites;
using Styx;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

public class VuaBaiController : BaseAppController
{
    public VuaBaiController(IView view) : base(view)
    {
    }

    public override void StartController()
    {
        base.StartController();
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void SendVuaBaiRequest(params object[] param)
    {
        DataListener listener = new DataListener(HandleVuaBaiResponse);
    }

    IEnumerator HandleVuaBaiResponse(ProtocolObject protocolObject)
    {
        // The view is told only the handler name; the protocolObject is not passed on.
        View.OnUpdateView("HandleVuaBaiResponse");
        yield return null;
    }
}
