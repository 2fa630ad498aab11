/*
 * Drives the login flow over the Cubeia client. StartController installs four data listeners.
 * SendLoginRequest then either connects to the IP chosen for the current game id or, once
 * connected, sends a login packet whose user field is a JSON object. A successful login answer
 * sends a selectG service request. The service reply with evt "0" fills ClientConfig.UserInfo and
 * loads the lobby, and "ltv" rebuilds the bet list. A seated notification sets isReconnect and
 * sends a join request, and a successful join clears all listeners and loads the current game's
 * scene. Results reach the view through View.OnUpdateView by method name.
 */
using UnityEngine;
using System.Collections;
using AppConfig;
using System;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.CoreBase;
using Listener;
using com.cubeia.firebase.io.protocol;
using Styx;
using Newtonsoft.Json.Linq;
using com.cubeia.firebase.io.protocol.Enums;
using System.Text;
using System.Collections.Generic;
using System.Linq;

public class LoginController : BaseAppController
{
	/// <summary>
	/// Set only by HandleSeatedPacket. Once it is true, the evt "0" profile reply still stores user
	/// data but no longer loads the lobby, since a table join follows instead.
	/// </summary>
	private bool isReconnect = false;
	public LoginController (Interface.IView iview) : base(iview)
	{

	}
	
	public override void StartController ()
	{
		base.StartController ();
		DataListener dlogin = new DataListener (HandleLoginResponse);
		
		// The client must exist before registering, because every SetDataListener call below goes
		// through GameControl.instance.cubeia.
		if(GameControl.instance.cubeia == null)
		{
			GameControl.instance.cubeia = new CubeiaClient();
		}
		
		// Each listener is a coroutine of this controller. They stay installed until the lobby
		// load callback or HandleJoinTableTransport sets them back to null.
		GameControl.instance.cubeia.SetDataListenerLoginLogin(dlogin);
		
		DataListener dService = new DataListener(HandleServiceTransport);
		GameControl.instance.cubeia.SetDataListenerServiceLogin(dService);
		DataListener dSeat = new DataListener(HandleSeatedPacket);
		GameControl.instance.cubeia.SetDataListenerSeatedLogin(dSeat);
		DataListener djoin = new DataListener(HandleJoinTableTransport);
		GameControl.instance.cubeia.SetDataListenerJoinTableLogin(djoin);
	}

	protected override void HandleAppMessage(Broadcast.MessageType Type, object Msg)
	{
		base.HandleAppMessage (Type, Msg);

		if (Type == Broadcast.MessageType.CheckUpdate)
		{

		}
		else if (Type == Broadcast.MessageType.UpdateChange)
		{

		}
	}

	/// <summary>
	/// Entered from the view and from its retry loop. With no network it shows the disconnect
	/// message and returns. Otherwise it shows loading and then logs in on a live connection, or
	/// starts a connection and asks the view to wait, so the view's retries come back here until
	/// isConnected() is true.
	/// </summary>
	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	public void SendLoginRequest(params object[] param){
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupAndLoadingScript.instance.HideLoading();
			PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("reconect_disconnect"));
			return;
		}
		else
		{
			PopupAndLoadingScript.instance.ShowLoading();
		}
		Debug.LogError ("=========show loading ");
		if (GameControl.instance.cubeia != null)
		{
			if(GameControl.instance.cubeia.isConnected())
			{
				LoginRequestPacket loginRequest = new LoginRequestPacket();

				JObject jsonBoby = new JObject();
				jsonBoby["Userid"] = 1;
				int logintype = 0;
				if(ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK == 1)
				{
					logintype = 1;
				}else{
					logintype = 2;
				}
				// For a Facebook login the username sent is "1" and the password field carries the
				// access token stored by the view's AuthCallback. Otherwise the saved UNAME and
				// PASSWORD are used.
				jsonBoby["Username"] = ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK == 1 ? "1" : ClientConfig.UserInfo.UNAME;
				jsonBoby["From"] = "mbacay";
				jsonBoby["gameid"] = ClientConfig.UserInfo.CURRENT_GAME_ID;
				jsonBoby["deviceId"] = SystemInfo.deviceUniqueIdentifier;
				jsonBoby["Signid"] = "SIGN_KEY_PLACEHOLDER";
				loginRequest.user = jsonBoby.ToString();
				loginRequest.password = ClientConfig.UserInfo.PASSWORD;
				loginRequest.operatorid = GameConfig.OPERATOR_ID;
				// Timestamp for SocketIOController, paired with timeReceiveLoginSuccess set when
				// the login answer succeeds.
				SocketIOController.instance.timeSendLoginPackage = Time.realtimeSinceStartup;
				Debug.LogError ("SendLoginRequest===> " + loginRequest.ToString());

				GameControl.instance.cubeia.sendPacket(loginRequest);

				GameControl.instance.isConnectedFirstTime = true;
				// StopWait resets the view's retry counter, since a login packet is now on its
				// way.
				View.OnUpdateView("StopWait");
			}
			else
			{
				string ip = string.Empty;
				// IP lookup: an id present in GameIDWithIP uses its own entry, and id "8027"
				// borrows the entry for "8005". Any other id leaves ip empty.
				if(GameConfig.GameIDWithIP.ContainsKey(ClientConfig.UserInfo.CURRENT_GAME_ID))
				{
					ip = GameConfig.GameIDWithIP[ClientConfig.UserInfo.CURRENT_GAME_ID];
				}else if (ClientConfig.UserInfo.CURRENT_GAME_ID.Equals ("8027"))
	            {
	                ip = GameConfig.GameIDWithIP[8005.ToString()];
	            }

				GameConfig.IP = ip;
				Debug.LogError("ip " + GameConfig.IP);
				GameControl.instance.cubeia.Connect(GameConfig.IP, GameConfig.PORT);
				// StartWait makes the view call this method again after one second, up to four
				// times.
				View.OnUpdateView("StartWait");
			}
		}
	}

	/// <summary>
	/// Handles the login answer in two modes chosen by GameConfig.isReg. Registration answers show
	/// the server message or clear the IP and end early. A normal login succeeds only when status
	/// is SUCCESS and pid is above zero.
	/// </summary>
	IEnumerator HandleLoginResponse(ProtocolObject protocolObject){

		LoginResponsePacket protocolResponse = (LoginResponsePacket) protocolObject;
		if (GameConfig.isReg)
		{
			if (protocolResponse.status == ResponseStatus.SUCCESS)
			{
				View.OnUpdateView("HandleRegisterResponse", protocolResponse.message);
			}
			else
			{
				// Code -1 sends a logout when still connected and clears GameConfig.IP, with no
				// message to the view.
				if (protocolResponse.code == -1)
				{
					if(GameControl.instance.cubeia != null && GameControl.instance.cubeia.isConnected())
					{
						LogoutPacket logoutPacket = new LogoutPacket();
						GameControl.instance.cubeia.sendPacket(logoutPacket);
					}
					GameConfig.IP = string.Empty;
				}
				else
				{
					GameConfig.IP = string.Empty;
					View.OnUpdateView("HanelMessageError", protocolResponse.message);
				}
			}
			yield break;
		}
		else{
			Debug.LogError ("Code " + protocolResponse.code);
			if (protocolResponse.status == ResponseStatus.SUCCESS 
			    && protocolResponse.pid > 0)
			{
				// An empty current game id falls back to the first entry of ListSortGameID. Either
				// string must parse as an int, or int.Parse throws.
				string idgame = ClientConfig.UserInfo.CURRENT_GAME_ID;
				if(string.IsNullOrEmpty(idgame))
				{
					idgame = GameConfig.ListSortGameID[0];
				}
				SocketIOController.instance.timeReceiveLoginSuccess = Time.realtimeSinceStartup;
				// Passes a boxed int as the single params element, which SendSelectGame unboxes
				// with a cast.
				SendSelectGame(int.Parse(idgame));
			}
			else if(protocolResponse.code == -1)
			{
				if(GameControl.instance.cubeia != null && GameControl.instance.cubeia.isConnected())
				{
					LogoutPacket logoutPacket = new LogoutPacket();
					GameControl.instance.cubeia.sendPacket(logoutPacket);
				}
				PopupAndLoadingScript.instance.HideLoading();
				string mess = protocolResponse.message as string;
				View.OnUpdateView("HanelMessageError", mess);
				GameConfig.IP = string.Empty;
			}
			else if(protocolResponse.code == -12)
			{
				// Code -12 asks the view to refresh configuration instead of showing an error.
				View.OnUpdateView("HandleUpdateConfig");
			}
			else
			{
				PopupAndLoadingScript.instance.HideLoading();
				string mess = protocolResponse.message as string;
				View.OnUpdateView("HanelMessageError", mess);
			}
		}
		
		// Runs after every non-registration branch, so any failure, including codes -1 and -12,
		// hides loading and reports status and message to OnLoginFail. Example: status SUCCESS
		// with pid 0 skips the success branch and is reported here.
		if(protocolResponse.status != ResponseStatus.SUCCESS || protocolResponse.pid <= 0)
		{
			PopupAndLoadingScript.instance.HideLoading();
			SocketIOController.instance.OnLoginFail(protocolResponse.status.ToString(), protocolResponse.message);
		}
		yield return null;
	}

	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	public void SendSelectGame(params object[] param){
		
		// param[0] must be a boxed int; a string or any other type makes this cast throw.
		int gameId = (int)param[0];
		JObject jsonBoby = new JObject();
		jsonBoby["evt"] = "selectG";
		jsonBoby["gameid"] = gameId;

		
		SocketIOController.instance.timeSendSelectG = Time.realtimeSinceStartup;
		// The reply arrives on the service channel and is handled by HandleServiceTransport.
		GameControl.instance.cubeia.sendService(jsonBoby);
	}

	/// <summary>
	/// Sends the publisher tag and app version under evt "ref". It is called right after the
	/// profile is stored.
	/// </summary>
	private void SendInfoRef(){
		JObject request = new JObject();
		request["evt"] = "ref";
		request["data"] = GameConfig.PUBLISHER;
		request["email"] = string.Empty;
		request["version"] = Application.version;
		GameControl.instance.cubeia.sendService(request);
	}

	/// <summary>
	/// Parses every service packet as UTF-8 JSON and dispatches on its evt value. Any parse or
	/// conversion failure is caught and logged, which stops the rest of that branch but still lets
	/// the coroutine finish normally.
	/// </summary>
	IEnumerator HandleServiceTransport (ProtocolObject protocolObject)
	{
		JObject serviceData = null;
		try
		{
			ServiceTransportPacket protocolResponse = (ServiceTransportPacket) protocolObject;
			string data = Encoding.UTF8.GetString (protocolResponse.servicedata);
			serviceData = JObject.Parse (data);
			Debug.LogError ("Login=======   " + serviceData.ToString());
			string action = serviceData["evt"].ToString();
			if (action.Equals ("0")) 
			{
				if (serviceData["data"] != null)
				{
					JObject profile = JObject.Parse(serviceData["data"].ToString ());
					// Each profile field is read by key and parsed. A missing key gives null, so
					// ToString throws and the catch below logs it, leaving the fields after it
					// unset.
					ClientConfig.UserInfo.USER_ID = int.Parse(profile["Userid"].ToString());
					ClientConfig.UserInfo.UNAME = profile["Username"].ToString();
					ClientConfig.UserInfo.DISPLAY_NAME = ClientConfig.UserInfo.UNAME;
					ClientConfig.UserInfo.CASH_SILVER = long.Parse(profile["AG"].ToString());
					ClientConfig.UserInfo.USER_LQ = long.Parse(profile["LQ"].ToString());
					ClientConfig.UserInfo.LEVEL = int.Parse(profile["VIP"].ToString());
					ClientConfig.UserInfo.LEVEL_PERCENT = int.Parse(profile["MVip"].ToString());
					ClientConfig.UserInfo.AVATAR_ID = profile["A"].ToString();
					// Only the last two digits of NM are kept, e.g. 205 becomes 5.
					GameConfig.NUM_MAIL = int.Parse(profile["NM"].ToString()) % 100;
					int numMt = int.Parse(profile["MT"].ToString());
					string tinyUrl = profile["Tinyurl"].ToString();
					// With avatar id "0" and a tiny URL containing "fb.", the Facebook id is
					// everything after the first three characters, e.g. "fb.12345" gives "12345".
					if(ClientConfig.UserInfo.AVATAR_ID.Equals("0") && tinyUrl.Contains("fb."))
					{
						ClientConfig.UserInfo.FACEBOOK_ID = tinyUrl.Substring(3);
					}

					GameControl.instance.PushOneSignal();
					SendInfoRef();
					if (!isReconnect) {
							// The lobby loads only on a fresh login. Its callback drops the login
							// and service listeners, shows the admin-mail popup when NUM_MAIL is
							// above zero, and shows the bank-mail popup when MT is above zero.
							LoadAssetBundle.LoadScene ("lobby"
							, "lobby"
							, delegate {
								GameControl.instance.cubeia.SetDataListenerLoginLogin (null);
								GameControl.instance.cubeia.SetDataListenerServiceLogin (null);
							if (GameConfig.NUM_MAIL > 0) {
								SoundControl.instance.PlaySound ("message", false);
									PopupAndLoadingScript.instance.messageSytem.OnShow (ClientConfig.Language.GetText ("popup_mail_admin"), delegate {
											LoadAssetBundle.LoadScene ("mail"
										, "mail"
										, null, 0.01f
										);
									});
							}
							GameControl.instance.numberMailInBanh = numMt;
							if(LobbyViewScript.instance != null)
							{
								LobbyViewScript.instance.UpdateSoMailConLaiTrongNganHang();
							}
							if(numMt > 0)
							{
									PopupAndLoadingScript.instance.messageSytem.OnShow (ClientConfig.Language.GetText ("popup_mail_co_tien"), delegate {
										LoadAssetBundle.LoadScene ("banh"
											, "banh", delegate {
												BanhViewScript.instance.SendReceiveGoldRequest ();
											}, 0.01f
										);
									}, delegate {
										// Declining the bank-mail popup only sets
										// isAnThongBaoCoThu.
										GameConfig.isAnThongBaoCoThu = true;
									});
							}
							}, 0.01f
							);
						}
				}
			} 
			else if (action.Equals ("ltv")) 
			{
				if (serviceData["data"] != null)
				{
					JArray arrItem = JArray.Parse (serviceData["data"].ToString ());
					// The list is cleared first, so each ltv message replaces the previous bet
					// tiers. A missing key leaves that ItemBet field at its default.
					GameControl.instance.lItemBet.Clear();
					for (int i = 0; i < arrItem.Count; i++) 
					{
						ItemBet itemBet = new ItemBet();
						if(arrItem[i]["mark"] != null)
						{
							itemBet.Mark = long.Parse(arrItem [i] ["mark"].ToString ());
						}

						if(arrItem[i]["ag"] != null)
						{
							itemBet.NeedMoney = long.Parse(arrItem [i] ["ag"].ToString ());
						}

						if(arrItem[i]["condition"] != null)
						{
							itemBet.Condition = long.Parse(arrItem [i] ["condition"].ToString ());
						}

						if(arrItem[i]["currplay"] != null)
						{
							itemBet.Currplay = long.Parse(arrItem [i] ["currplay"].ToString ());
						}
						GameControl.instance.lItemBet.Add(itemBet);
					}
				}
			} 
			else if (action.Equals ("2")) 
			{
				SocketIOController.instance.OnLoginSuccess();
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
		yield return null;
		
	}

	IEnumerator HandleSeatedPacket (ProtocolObject protocolObject)
	{
		// Marked before anything else so that a later evt "0" reply does not load the lobby.
		isReconnect = true;
		NotifySeatedPacket seatedPacket =(NotifySeatedPacket) protocolObject;
		int id = seatedPacket.tableid;
		int seat = seatedPacket.seat;
		// Seated at game table by server notify packet, send join request table packet
		JoinRequestPacket request = new JoinRequestPacket();
		request.tableid = id;
		// The seat is narrowed to byte to fit JoinRequestPacket.seat.
		request.seat =(byte) seat;
		GameControl.instance.cubeia.sendPacket( request );
		yield return null;
	}

	/// <summary>
	/// Loading is hidden whatever the status. On success all four login listeners are removed so
	/// later packets stop reaching this controller, and then the card type and scene are chosen
	/// from the current game id.
	/// </summary>
	IEnumerator HandleJoinTableTransport(ProtocolObject protocolObject){
		PopupAndLoadingScript.instance.HideLoading();
		JoinResponsePacket servicePacket = (JoinResponsePacket) protocolObject;
		if(servicePacket.status == JoinResponseStatus.SUCCESS)
		{
			GameControl.instance.cubeia.SetDataListenerLoginLogin (null);
			GameControl.instance.cubeia.SetDataListenerServiceLogin (null);
			GameControl.instance.cubeia.SetDataListenerSeatedLogin (null);
			GameControl.instance.cubeia.SetDataListenerJoinTableLogin (null);
			switch(int.Parse(ClientConfig.UserInfo.CURRENT_GAME_ID))
			{
			// Binh sets a card type but loads no scene, and Sicbo and Bacay do nothing. An id that
			// matches no case also loads nothing.
			case (int)GameID.Binh:
				Card.setCardType(0);
				break;
			case (int)GameID.Xito:
				Card.setCardType(69);
				LoadAssetBundle.LoadScene ("xito"
					, "xito"
					, null, 0.01f
				);
				break;
			case (int)GameID.MauBinh:
				Card.setCardType(99);
				LoadAssetBundle.LoadScene("maubinh"
					, "maubinh"
					, null, 0.01f
				);
				break;
			case (int)GameID.Tlmn:
				Card.setCardType(1);
				LoadAssetBundle.LoadScene("tlmn"
					, "tlmn"
					, null, 0.01f
				);
				break;
			case (int)GameID.Ta:
				Card.setCardType(0);
				LoadAssetBundle.LoadScene("tala"
					, "tala"
					, null, 0.01f
				);
				break;
			case (int)GameID.Sicbo:
				break;
			case (int)GameID.Poker:
				Card.setCardType(99);
				LoadAssetBundle.LoadScene("poker"
					, "poker"
					, null, 0.01f
				);
				break;
			case (int)GameID.Lieng:
				Card.setCardType(0);
				LoadAssetBundle.LoadScene("lieng", "lieng", null, 0.01f);
				break;
			case (int)GameID.Bacay:
				break;
			case (int)GameID.Phom:
				Card.setCardType(1);
				LoadAssetBundle.LoadScene("sam", "sam", null, 0.01f);
				break;
			case (int)GameID.Xocdia:
				LoadAssetBundle.LoadScene("xocdia", "xocdia", null, 0.01f);
				break;
			case (int)GameID.MiniDice:
				LoadAssetBundle.LoadScene("mini_dice", "mini_dice", null, 0.01f);
				break;
			}
		}
		else
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("cant_connect_to_table"));
		}
		yield return null;
	}
}
