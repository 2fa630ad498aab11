/*
 * Controller paired with CaoThuViewScript. SendVuaBaiRequest is tagged as a view event handler and
 * builds a DataListener around HandleVuaBaiResponse. That coroutine forwards the event name
 * HandleVuaBaiResponse to the view's OnUpdateView and then yields once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CaoThuController : Us.Mobile.CoreBase.Controller.BaseAppController
{

    public CaoThuController(Interface.IView view) : base(view)
    {
        
    }

    public override void StartController()
    {
        base.StartController();
    }

    [Us.Mobile.CoreBase.Controller.HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    void SendVuaBaiRequest(params object[] param)
    {
       Listener.DataListener resTrans = new Listener.DataListener(HandleVuaBaiResponse);
    }

    IEnumerator HandleVuaBaiResponse(Styx.ProtocolObject protocolObject)
    {
        this.View.OnUpdateView("HandleVuaBaiResponse");

        yield return null;
    }
}
