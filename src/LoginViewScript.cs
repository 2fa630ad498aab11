/*
 * Login screen view. On start it hides popups, unloads other scenes, closes any live connection
 * and fills the fields with saved account credentials, then logs in again automatically if a game
 * reported a disconnect. Account and Facebook logins both store credentials in
 * ClientConfig.UserInfo and pass control to LoginController by name through
 * Controller.OnHandleUIEvent. The controller answers by invoking the attributed methods here.
 * StartWait and StopWait form the retry loop around connecting, and objChangeScene is the overlay
 * hidden on errors, on cancel, or after a delay.
 */
using UnityEngine;
using System.Collections;
using Us.Mobile.CoreBase;
using AppConfig;
using Interface;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using DG.Tweening;
using Facebook.Unity;

public class LoginViewScript : BaseAppScript
{
	public static LoginViewScript instance;
	[SerializeField]
	InputField ip_user;
	[SerializeField]
	InputField ip_pass;
	public GameObject objChangeScene;
	[SerializeField]
	private Text txt_hotline;

	[SerializeField]
	private ArrayCard cardHand;
	[SerializeField]
	private ArrayCard cardTB;
	[SerializeField]
	private ArrayCard cardKq;
	/// <summary>
	/// Read permissions requested by OnClickFacebook.
	/// </summary>
	private List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };
	#region UNITY
	
	protected override void InitGameScriptInAwake ()
	{
		base.InitGameScriptInAwake ();
		// HandleRegisterResponse's popup callback reaches this view through instance.
		instance = this;
	}
	
	protected override Interface.IController CreateController(){
		return new LoginController(this);
	}
	protected override void InitGameScriptInStart ()
	{
		base.InitGameScriptInStart ();
		StartCoroutine (Init ());
	}
	
	IEnumerator Init(){
		// Defers the setup until the end of the first frame.
		yield return new WaitForEndOfFrame();
		if(PopupAndLoadingScript.instance != null)
		{
			PopupAndLoadingScript.instance.HideLoading();
		}

		if(GameControl.instance != null)
		{
			GameControl.instance.UnloadScene("lobby");
			GameControl.instance.UnloadScene("room");
			GameControl.instance.UnloadGameScene();
			GameControl.instance.UnloadSubScene();
		}
		txt_hotline.text = string.IsNullOrEmpty (GameConfig.Hotline) ? "0900000000" : GameConfig.Hotline;
		if(PopupAndLoadingScript.instance != null)
		{
			PopupAndLoadingScript.instance.OnHideAll();
		}
		// Saved credentials are shown only for account logins (flag 0 or below). After a Facebook
		// login PASSWORD holds the access token, so the fields stay empty.
		ip_user.text = ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK <= 0 ? ClientConfig.UserInfo.UNAME : string.Empty;
		ip_pass.text = ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK <= 0 ? ClientConfig.UserInfo.PASSWORD : string.Empty;
		if (GameControl.instance.cubeia != null && GameControl.instance.cubeia.isConnected())
		{
			// An existing connection is closed, so the next login starts with a fresh connect.
			GameControl.instance.cubeia.disconnect();
		}

		StartCoroutine(Relogin());
		// Clearing isReg makes the controller treat login answers as normal logins, not
		// registration.
		GameConfig.isReg = false;
		GameConfig.AvataFacebook = null;

		GameControl.instance.NumGames = 0;
		string info = "Info: ";
		var phoneCount = AndroidUtils.PhoneCount ();
		info += phoneCount;
		info+= "\n" + AndroidUtils.GetSimReady();

		StartCoroutine(Hide_Bkg_Change());
	}

	IEnumerator ShowCard(int[] c1){
		yield return new WaitForSeconds(1f);
		cardHand.SetChooseCard(c1);

	}

	IEnumerator Hide_Bkg_Change(){
		// The overlay is hidden after 14 seconds even when no error or cancel has hidden it.
		yield return new WaitForSeconds(14f);
		objChangeScene.SetActive(false);
	}

	/// <summary>
	/// One second after start, a flagged game disconnect triggers a new login using the same method
	/// as last time. The flag is cleared first, so this runs once per disconnect.
	/// </summary>
	IEnumerator Relogin(){
		yield return new WaitForSeconds(1f);
		if (GameConfig.isDisconnectFromGame)
		{
			if (GameControl.instance.cubeia != null && GameControl.instance.cubeia.isConnected())
			{
				GameControl.instance.cubeia.disconnect();
			}
			GameConfig.isDisconnectFromGame = false;
			if (ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK <= 0) 
			{
				SendLoginRequest ();
			}
			else 
			{
				OnClickFacebook ();
			}
		}
	}

	public void LoginRequest(){
		string user = ip_user.text.Trim ();
		string pass = ip_pass.text.Trim ();
	// Username rule: 6 to 20 letters, digits or underscores. Password rule: 6 to 20 letters or
	// digits, with no underscore. Example: "abc_12" passes as a username but fails as a password.
	if (string.IsNullOrEmpty(user) || user.Length < 6 || user.Length > 20 || Regex.IsMatch(user, "^([a-zA-Z0-9_])+$") == false)
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow (ClientConfig.Language.GetText ("register_tenkhonghople"));
			objChangeScene.SetActive (false);
			return;
		}
	else if (string.IsNullOrEmpty(pass) || pass.Length < 6 || pass.Length > 20 || Regex.IsMatch(pass, "^([a-zA-Z0-9])+$") == false)
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow (ClientConfig.Language.GetText ("register_matkhauyeu"));
			objChangeScene.SetActive (false);
			return;
		}

		// Flag 0 marks an account login, so the controller sends UNAME rather than "1".
		ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK = 0;
		ClientConfig.UserInfo.UNAME = user.Trim ();
		ClientConfig.UserInfo.PASSWORD = pass.Trim ();
		SendLoginRequest ();
	}

	/// <summary>
	/// Also registered as an update-UI handler, so Relogin, the retry popup and AuthCallback all go
	/// through the controller's SendLoginRequest.
	/// </summary>
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void SendLoginRequest(params object[] param){
		Controller.OnHandleUIEvent ("SendLoginRequest", param);
	}
	public void SendSelectGame(int id){
		Controller.OnHandleUIEvent ("SendSelectGame", id);
	}
	
	public void ClickRegister()
	{
		GameConfig.isReg = true;
		ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK = 0;
		transform.DOMoveX(5000, 1).OnComplete (delegate {
			
			LoadAssetBundle.LoadScene ("register"
			,"register"
			,null
			,0.01f);
		});
	}

	public void OnClickHotline()
	{
		Application.OpenURL ("tel://" + GameConfig.Hotline);
	}

	/// <summary>
	/// Values 0 to 3 each schedule another attempt, so four retries run and the fifth StartWait
	/// shows the retry popup. It is reset by StopWait and when there is no network.
	/// </summary>
	public int countReconnect2 = 0;
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	public void StartWait(params object[] param)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupAndLoadingScript.instance.HideLoading ();
			PopupAndLoadingScript.instance.messageSytem.OnShow (ClientConfig.Language.GetText ("reconect_disconnect"));
			countReconnect2 = 0;
			return;
		}
		if (countReconnect2 < 4)
			{
				StartCoroutine(WaitConnect());
				countReconnect2 = countReconnect2 + 1;
			}
			else
			{
				StopWait();
				PopupAndLoadingScript.instance.HideLoading ();
				// In the retry popup, a disconnected client reconnects and logs in. A connected
				// one clears IsLoadedConfig and LIP, reloads the link config, then logs in.
				// Dismissing the popup only hides the overlay.
				PopupAndLoadingScript.instance.messageSytem.OnShow (ClientConfig.Language.GetText ("reconect_retry"),delegate {
					if (GameControl.instance.cubeia != null) 
					{
						if (!GameControl.instance.cubeia.isConnected ()) 
						{
							GameControl.instance.cubeia.Connect (GameConfig.IP, GameConfig.PORT);
						} 
						else 
						{
							ClientConfig.UserInfo.IsLoadedConfig = 0;
							ClientConfig.UserInfo.LIP = string.Empty;
							StartCoroutine (GameControl.instance.LoadLinkConfig (0f));
							SendLoginRequest ();
							return;
						}
					}
					SendLoginRequest ();
				}, delegate {
					objChangeScene.SetActive (false);
				});
			}
	}

	IEnumerator WaitConnect()
	{
		// One-second gap between attempts. The controller checks isConnected again and either logs
		// in or connects again.
		yield return new WaitForSeconds(1f);
		Controller.OnHandleUIEvent ("SendLoginRequest");
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	public void StopWait(params object[] param)
	{
		StopCoroutine(WaitConnect());
		countReconnect2 = 0;
	}

	
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleRegisterResponse(params object[] param)
	{
		// param[0] is the server message from a successful registration. Confirming the popup
		// selects the first game in ListSortGameID.
		string message = (string)param [0];
		PopupAndLoadingScript.instance.HideLoading ();
		PopupAndLoadingScript.instance.messageSytem.OnShow2 (message, delegate {
			instance.SendSelectGame (int.Parse (GameConfig.ListSortGameID [0]));
		});
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HanelMessageError(params object[] param)
	{
		string message = (string)param[0];
		PopupAndLoadingScript.instance.messageSytem.OnShow(message);
		PopupAndLoadingScript.instance.HideLoading ();
		// The overlay fades out over 0.2 seconds before it is deactivated.
		Image img = objChangeScene.GetComponent<Image>();
		img.DOFade(0f,0.2f).OnComplete (delegate {
			objChangeScene.SetActive(false);
		});
	}
	
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleUpdateConfig(params object[] param)
	{
		StartCoroutine(IeUpdateConfig());
	}
	IEnumerator IeUpdateConfig()
	{
		GameControl.instance.countUpdateConfig = 0;

		if (GameControl.instance.countUpdateConfig == 0)
		{
			StartCoroutine(GameControl.instance.UpdateConfig(0f));
		}
		else
		{
			yield return new WaitUntil(() => GameControl.instance.isLoadedConfig == true);
			GameControl.instance.SetValueConfig();
		}
	}
	
	
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HanelSetValueConfig(params object[] param)
	{
		StartCoroutine(IeSetValueConfig());
	}
	IEnumerator IeSetValueConfig()
	{
		
		// Waits until GameControl reports the config as loaded before applying it.
		yield return new WaitUntil(() => GameControl.instance.isLoadedConfig == true);
		GameControl.instance.SetValueConfig();
		
	}

	#endregion
	#region FACEBOOK
	public void OnClickFacebook()
	{
		FB.LogInWithReadPermissions(perms, AuthCallback);
	}
	
	void AuthCallback(ILoginResult result) {
		// Success needs an active Facebook session, no cancel and no error. The token becomes
		// PASSWORD with UNAME "1" and flag 1, which the controller turns into a Facebook login
		// request.
		if (FB.IsLoggedIn && !result.Cancelled && string.IsNullOrEmpty(result.Error))
		{
			var accesstoken = AccessToken.CurrentAccessToken.TokenString;
			ClientConfig.UserInfo.UNAME = "1";
			ClientConfig.UserInfo.PASSWORD = accesstoken;
			ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK = 1;
			Debug.LogError ("Token received");
			SendLoginRequest();
		}else{
			Debug.Log("User cancelled login");
			objChangeScene.SetActive (false);
		}
	}
	#endregion
}
