/*
 * Forwards two view events through sendService. SendRequestDoThu turns the ItemDoThuData passed as
 * the first parameter into a "cashout" payload, and SendUAGRequest sends a payload that carries
 * only the event name "uag".
 */
using Interface;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

public class DoThuController : BaseAppController {
	public DoThuController( IView view ) : base( view ) { }

	public override void StartController() {
		base.StartController();
	}

	/// <summary>
	/// Sends the payload request.
	/// </summary>
	[HandleUIEvent( EventType = HandlerType.EVN_VIEW_HANDLER )]
	private void SendRequestDoThu( params object[] param ) {

		ItemDoThuData itemDataDoThu = (ItemDoThuData)param[0];

		JObject payload = new JObject();
		payload["evt"] = "cashout";
		payload["M"] = itemDataDoThu.Name;
		payload["T"] = itemDataDoThu.Type;
		// D is always sent as 0, whatever the item holds.
		payload["D"] = 0;

		GameControl.instance.cubeia.sendService(payload);
	}

	[HandleUIEvent( EventType = HandlerType.EVN_VIEW_HANDLER )]
	public void SendUAGRequest( params object[] param ) {

		JObject payload = new JObject();
		payload["evt"] = "uag";


		GameControl.instance.cubeia.sendService(payload);
	}

}
