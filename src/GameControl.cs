/*
 * Boots the client and routes its network traffic. Start registers push notifications, fills the
 * game-id tables for icons, names and scenes, and starts coroutines that apply cached config and
 * then fetch fresh config over HTTP. Each fetch is a chain of requests (config, device
 * registration, update info) whose results go into static AppConfig fields. UpdateCubeia drains
 * the Cubeia connection every 0.02s. The Handle* methods pass each packet to the listener of
 * whichever scene is loaded (login, lobby, room, or the game scene mapped from CURRENT_GAME_ID),
 * retrying after short delays while that listener is not set yet. The rest seats players relative
 * to the local user, lays out hands and chat anchors per game, plays chat-action animations and
 * reconnects after the app resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Spine;
using Spine.Unity;
using Styx;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.cubeia.firebase.io.protocol;
using AssetBundles;

public class GameControl : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake. Other scripts, and several methods here, reach the one persistent object
	/// through this field instead of holding their own reference.
	/// </summary>
	public static GameControl instance;

	public CubeiaClient cubeia;

	/// <summary>
	/// Rebuilt from scratch by GetListBet each time an "ltv" service event reaches the final branch
	/// of HandleServiceResponse.
	/// </summary>
	public List<ItemBet> lItemBet = new List<ItemBet>();

	/// <summary>
	/// Each entry is an object array built by SaveHistoryChat in the fixed order name, time,
	/// content, emoji type, money, win array. Readers must index it in that order.
	/// </summary>
	public List<object[]> historyChat = new List<object[]>();

	/// <summary>
	/// Shared by every request in UpdateConfig. The requests run one after another, and each one
	/// overwrites this field before it is awaited.
	/// </summary>
	private WWW www;
	/// <summary>
	/// Cache of chat-action prefabs loaded from the "prefabs" bundle. They are kept inactive and
	/// named after their UI name, and GetItemChatActionByName clones them by that name.
	/// </summary>
	public List<GameObject> ListItemChatAction = new List<GameObject>();
	public GameObject objCard;

	public List<ItemHelpHuData> ListItemHelpHu = new List<ItemHelpHuData>();

	public List<NotiViewDataNew> ListNotiViewDataNew = new List<NotiViewDataNew>();

	public int numberMailInBanh;
	public int NumGames;
	public int NumGamesXD;

	/// <summary>
	/// Reset to 0 by an OK join response and by every game transport packet.
	/// </summary>
	public float timeToQuitGame;

	public bool IsView;

	/// <summary>
	/// Cleared when the player gives up on reconnecting and returns to the login scene.
	/// </summary>
	public bool isConnectedFirstTime;
	/// <summary>
	/// False while SetupListGame rebuilds GameIDWithIP, true once the rebuild finishes.
	/// WaitUpdateConfig blocks on it, so the fresh config fetch starts only after some
	/// SetValueConfig call has completed SetupListGame.
	/// </summary>
	private bool isSetupListGame;

	/// <summary>
	/// Guard used by UpdateConfig: 0 means idle and 1 means a fetch is in progress. See the
	/// UpdateConfig summary for when it returns to 0.
	/// </summary>
	public int countUpdateConfig;
	/// <summary>
	/// True only after a complete UpdateConfig run, including SetValueConfig and the update-mode
	/// popup. It is set back to false at the start of every UpdateConfig call, even one that the
	/// guard then skips.
	/// </summary>
	public bool isLoadedConfig;
	/// <summary>
	/// realtimeSinceStartup taken when a fetch sequence starts. It is not reset by retries, so the
	/// duration reported to SocketIOController counts all failed attempts.
	/// </summary>
	public float timeStart;
	private int countReconnect;
	private bool isPaused;

	/// <summary>
	/// Number of Connect calls made since the last resume or successful check. ConnectNetwork asks
	/// the player what to do once it reaches 6.
	/// </summary>
	private int countReconnectAfterUnpaused;

	/// <summary>
	/// Set back to 0 on every ping from the server.
	/// </summary>
	public float timeToCheckDisconnect;
	
	void Awake(){
		// Caps rendering at 30 frames per second.
		Application.targetFrameRate = 30;
		instance = this;
		// Keeps this object alive across scene loads, so the packet handlers, retry coroutines and
		// the InvokeRepeating poll survive the switches between login, lobby, room and game
		// scenes.
		DontDestroyOnLoad (this);
	}

	/// <summary>
	/// Phrases matched by IsShowAlertWithString. The input is lowercased before Contains, so
	/// entries here must be lowercase to match.
	/// </summary>
	string[] strRE = new string[]{
		"đổi thưởng",
		"ngân hàng",
		"sms",
		"card",
		"thẻ",
		"viettel",
		"mobifone",
		"vinaphone",
	};
	// Use this for initialization
	void Start () {
		// Initialises OneSignal with the Android key and project number from AppConfig, and
		// registers HandleNotificationOpened for opened notifications.
		OneSignal.StartInit(AppConfig.GameConfig.KeyOneSignal_Android,AppConfig.GameConfig.OneSignalGoogleProjectNumber_Android).HandleNotificationOpened(HandleNotificationOpened).EndInit();

		// Default publisher. SetValueConfig later overwrites it with the "publisher" value from
		// the config, and UpdateConfig sends whichever value is current when it registers the
		// device.
		AppConfig.GameConfig.PUBLISHER = "unityv2_android_offical";

		// Uses Dictionary.Add, which throws on a duplicate key, so the tables can be filled only
		// once per run.
		initListGameWithName();

		AppConfig.ClientConfig.InitClient();

		// Applies the cached config if one was stored on an earlier run; otherwise starts a fetch.
		// The zero-second wait defers this to a later frame, so the rest of Start runs first.
		StartCoroutine(LoadLinkConfig(0));

		StartCoroutine(SetScreenAwake());
		// Starts the second config path. It waits until isSetupListGame becomes true after a
		// SetValueConfig, then runs a fresh UpdateConfig. With a cache, the cached values apply
		// first and a refresh follows. Without one, LoadLinkConfig's fetch ends in SetValueConfig,
		// which triggers this path and so a second full fetch.
		StartCoroutine(WaitUpdateConfig());
		// Runs synchronously up to its first yield, so it reads FB_PRIVATE_APP_ID before
		// LoadLinkConfig's deferred SetValueConfig has run.
		StartCoroutine(InitFacebookSDK());

		SocketIOController.instance.Init();

        OneSignal.IdsAvailable(IdsAvailable);
    }

	/// <summary>
	/// Restarts the same four coroutines as Start. It does not repeat OneSignal setup, the game
	/// tables, client init or socket setup. Calling SetScreenAwake again adds one more
	/// InvokeRepeating of UpdateCubeia.
	/// </summary>
	private void Init()
    {
		StartCoroutine(LoadLinkConfig(0));
		StartCoroutine(SetScreenAwake());
		StartCoroutine(WaitUpdateConfig());
		StartCoroutine(InitFacebookSDK());
	}

	/// <summary>
	/// OneSignal callback that only writes the ids and the configured key to the log at error
	/// level.
	/// </summary>
	private void IdsAvailable(string userID, string pushToken)
    {
            Debug.LogError("  ==============userID: "+ userID);
            Debug.LogError("  ==============pushToken: " + pushToken);
            Debug.LogError("  ==============KeyOneSignal: "+ AppConfig.GameConfig.KeyOneSignal_Android);
    }

	// Gets called when the player opens the notification.
	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
	}

	/// <summary>
	/// Waits for the end of the first frame, keeps the screen from sleeping, then polls the
	/// connection every 0.02s for the life of this object.
	/// </summary>
	IEnumerator SetScreenAwake(){
		yield return new WaitForEndOfFrame();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		InvokeRepeating("UpdateCubeia", 0.02f, 0.02f);
	}


	/// <summary>
	/// Drains the events queued on the Cubeia client from Unity's loop, and only while it reports a
	/// connection. The Handle* methods below are reached from this polling.
	/// </summary>
	void UpdateCubeia()
	{
		if (cubeia != null && cubeia.isConnected ()) {
			cubeia.processEvents ();
		}
	}

	/// <summary>
	/// Chooses between fetching and applying the cache. IsLoadedConfig is set to 1 only by a
	/// successful UpdateConfig, which also stores the raw text in UserInfo.Config.
	/// </summary>
	public IEnumerator LoadLinkConfig(float time){
		yield return new WaitForSeconds(time);
		if (AppConfig.ClientConfig.UserInfo.IsLoadedConfig == 0) {
			StartCoroutine(UpdateConfig(0.0f));
		} else {
			SetValueConfig();
		}
	}

	/// <summary>
	/// Applies the config JSON stored in UserInfo.Config to AppConfig. Most keys are read with a
	/// plain indexer and ToString, so a missing key throws a NullReferenceException. The catch then
	/// logs it, and every setting after that point keeps its old value. Since SetupListGame is the
	/// last step, any exception also leaves isSetupListGame false, and WaitUpdateConfig keeps
	/// waiting.
	/// </summary>
	public void SetValueConfig(){
		try{
			JObject jsonconfig = JObject.Parse(AppConfig.ClientConfig.UserInfo.Config);
			Debug.LogError(jsonconfig.ToString());
			if(jsonconfig["urldt1"] != null){
				AppConfig.LinkFixed.URL_DOTHU_1 = jsonconfig["urldt1"].ToString();
			}
			if(jsonconfig["urldt2"] != null){
				AppConfig.LinkFixed.URL_DOTHU_2 = jsonconfig["urldt2"].ToString();
			}

			// The three "hu" arrays are parallel, and the count comes from "mc". For example, mc
			// [100,500], tl [10,20] and gold [1000,5000] give two items, (100,10,1000) and
			// (500,20,5000). If tl or gold is shorter than mc, the index throws and the catch ends
			// the method.
			ListItemHelpHu.Clear();
			JObject jHu = JObject.Parse(jsonconfig["hu"].ToString());
			JArray jArrayMC = JArray.Parse(jHu["mc"].ToString());
			JArray jArrayTL = JArray.Parse(jHu["tl"].ToString());
			JArray jArrayMoney = JArray.Parse(jHu["gold"].ToString());
			for(int i=0 ; i<jArrayMC.Count ; i++){
				ItemHelpHuData item = new ItemHelpHuData();
				item.Bet = long.Parse(jArrayMC[i].ToString());
				item.Score = long.Parse(jArrayTL[i].ToString());
				item.Money = long.Parse(jArrayMoney[i].ToString());
				ListItemHelpHu.Add(item);
			}
				
			// Writes into five fixed slots of url_dungsi and of url_caothu without checking their
			// length. Each key is required.
			AppConfig.LinkFixed.url_dungsi[0] = jsonconfig["url_dungsi_homqua"].ToString();
			AppConfig.LinkFixed.url_dungsi[1] = jsonconfig["url_dungsi_tuan"].ToString();
			AppConfig.LinkFixed.url_dungsi[2] = jsonconfig["url_dungsi_thang"].ToString();
			AppConfig.LinkFixed.url_dungsi[3] = jsonconfig["url_dungsi_giaituan"].ToString();
			AppConfig.LinkFixed.url_dungsi[4] = jsonconfig["url_dungsi_giaithang"].ToString();

			AppConfig.LinkFixed.url_caothu[0] = jsonconfig["url_caothu_homqua"].ToString();
			AppConfig.LinkFixed.url_caothu[1] = jsonconfig["url_caothu_ngay"].ToString();
			AppConfig.LinkFixed.url_caothu[2] = jsonconfig["url_caothu_tuan"].ToString();
			AppConfig.LinkFixed.url_caothu[3] = jsonconfig["url_caothu_thang"].ToString();
			AppConfig.LinkFixed.url_caothu[4] = jsonconfig["url_caothu_giaithuong"].ToString();

			AppConfig.LinkFixed.URL_GROUP = jsonconfig["groupURL"].ToString();
			AppConfig.LinkFixed.URL_FANPAGE = jsonconfig["fanpageURL"].ToString();
			AppConfig.LinkFixed.URL_GT_VUA_BAI = jsonconfig["url_dungsi_gioithieu"].ToString();
			AppConfig.LinkFixed.URL_GT_HU = jsonconfig["urlgthu"].ToString();

			AppConfig.LinkFixed.URL_POAYMOENOTO_CONFIG = jsonconfig["url_payment_config"].ToString();
			AppConfig.LinkFixed.URL_POAYMOENOTO_COARODE = jsonconfig["url_payment_card"].ToString();
			Debug.LogError("LinkFixed.URL_POAYMOENOTO_CONFIG:  " + AppConfig.LinkFixed.URL_POAYMOENOTO_CONFIG);
            Debug.LogError("LinkFixed.URL_POAYMOENOTO_COARODE:  " + AppConfig.LinkFixed.URL_POAYMOENOTO_COARODE);

			// The tracking URL is replaced only when the config gives a non-empty value, so an
			// empty string keeps the current URL.
			string url_tracking_event = jsonconfig["urlTrackingEvent"].ToString();
			if(!string.IsNullOrEmpty(url_tracking_event))
				AppConfig.LinkFixed.URL_TRACKING = url_tracking_event;

			AppConfig.GameConfig.PUBLISHER = jsonconfig["publisher"].ToString();
			// Newtonsoft renders a JSON boolean as "True" or "False", and bool.Parse accepts
			// either case. A string value such as "yes" would throw here.
			AppConfig.GameConfig.isInAPe = bool.Parse(jsonconfig["iap"].ToString());
			AppConfig.GameConfig.isSoMoSo = bool.Parse(jsonconfig["sms"].ToString());
			AppConfig.GameConfig.isCoarode = bool.Parse(jsonconfig["card"].ToString());
			AppConfig.GameConfig.isATeMo = bool.Parse(jsonconfig["atm"].ToString());
			AppConfig.GameConfig.isRate = bool.Parse(jsonconfig["rate"].ToString());

			AppConfig.GameConfig.UPDATE_MODE = int.Parse(jsonconfig["updatemode"].ToString());
			AppConfig.GameConfig.UPDATE_OP_1= jsonconfig["updateop1"].ToString();
			AppConfig.GameConfig.UPDATE_OP_2= jsonconfig["updateop2"].ToString();
			AppConfig.GameConfig.UPDATE_MSG= jsonconfig["updatemsg"].ToString();
			AppConfig.GameConfig.UPDATE_TARGET = jsonconfig["updatetarget"].ToString();

			AppConfig.GameConfig.FB_PRIVATE_APP_ID = jsonconfig["fbprivateappid"].ToString();

			LoadBanhConfig(jsonconfig["bank"].ToString());

			Utils.avatar_build = jsonconfig["avatar_build"].ToString();
			// The avatar array is allocated only when it is null, so a later config with a
			// different avatar_count keeps the size of the first array.
			AppConfig.GameConfig.NUM_AVATA = int.Parse(jsonconfig["avatar_count"].ToString());
			if(AppConfig.GameConfig.ListAvata == null){
				AppConfig.GameConfig.ListAvata = new Texture2D[AppConfig.GameConfig.NUM_AVATA];
			}
			//DisableGame
			string[] arrDisableGame = jsonconfig["disablegames"].ToString().Split(';');
			// Splits disablegames on ';'. For example, "1001;8003" clears isDoTh and adds "8003"
			// to DisableGame. An empty value splits into one empty string, which is added. Nothing
			// here clears DisableGame first, so each call appends its entries again.
			for(int i=0 ; i<arrDisableGame.Length ;i++){
				if(arrDisableGame[i].Equals("1001")){
					AppConfig.GameConfig.isDoTh = false;
				}else if(arrDisableGame[i].Equals("1112")){
					AppConfig.GameConfig.isNgaHa = false;
				}else{
					AppConfig.GameConfig.DisableGame.Add(arrDisableGame[i]);
				}
			}


			AppConfig.GameConfig.IP = jsonconfig ["defaultip"].ToString ();
			AppConfig.GameConfig.Hotline = jsonconfig ["hotline"].ToString ();
			AppConfig.GameConfig.FacebookId = jsonconfig ["fbappid"].ToString ();


			//List Game ID
			JArray jListIDGame = JArray.Parse(jsonconfig["listGame"].ToString());
			// Replaced entirely on every call, keeping the order of listGame.
			AppConfig.GameConfig.ListSortGameID = new string[jListIDGame.Count];
			for(int i=0 ; i<jListIDGame.Count ;i++){
				AppConfig.GameConfig.ListSortGameID[i] = jListIDGame[i].ToString();
			}
			// Falls back to the first sorted game id when no game was chosen. An empty listGame
			// makes the index throw, which the catch logs before SetupListGame runs.
			if(string.IsNullOrEmpty(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID))
			{
				AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID = AppConfig.GameConfig.ListSortGameID[0];
			}
			//Setup List Game with IP
			SetupListGame(jsonconfig);
		}catch(Exception e){
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Rebuilds the game-id-to-IP map from "ip_list". When an id appears twice, the first entry
	/// wins. Any parse exception propagates to SetValueConfig's catch with the flag still false.
	/// </summary>
	void SetupListGame(JObject jsonconfig){
		isSetupListGame = false;
		JArray jListGameAndIP = JArray.Parse(jsonconfig["ip_list"].ToString());
		AppConfig.GameConfig.GameIDWithIP.Clear();
		for(int i=0 ; i<jListGameAndIP.Count ; i++){
			JObject jItemGame = JObject.Parse(jListGameAndIP[i].ToString());
			if(!AppConfig.GameConfig.GameIDWithIP.ContainsKey(jItemGame["id"].ToString())){
				AppConfig.GameConfig.GameIDWithIP.Add(jItemGame["id"].ToString(),jItemGame["ip"].ToString());
			}
		}
		isSetupListGame = true;
	}

	/// <summary>
	/// The counter is forced back to 0 before starting, so this fetch runs even if an earlier fetch
	/// left the guard at 1.
	/// </summary>
	IEnumerator WaitUpdateConfig(){
		yield return new WaitUntil(() => isSetupListGame);
		countUpdateConfig = 0;
		StartCoroutine(UpdateConfig(0.0f));
	}

    /// <summary>
    /// countUpdateConfig acts as a re-entry guard. Only a call that finds it at 0 fetches the
    /// config, and it returns to 0 on full success or after a failed request schedules a retry
    /// 1s later.
    /// </summary>
    public IEnumerator UpdateConfig(float time){
		// Runs before the wait, so a retry scheduled by a failed request sees the guard still at 1
		// and keeps the first timeStart. Each failure branch starts the retry before it sets the
		// guard to 0.
		if (countUpdateConfig == 0) {
			timeStart = Time.realtimeSinceStartup;
		}
		yield return new WaitForSeconds(time);
		isLoadedConfig = false;
		if (countUpdateConfig == 0) {
			countUpdateConfig = 1;
			www = null;
			www = new WWW(AppConfig.LinkFixed.URL_CONFIG);
			yield return www;
			if (!string.IsNullOrEmpty (www.error)) {
				// Only a failure of the first request hides the loading indicator. Failures of the
				// registration or update-info requests leave it as it is.
				if (PopupAndLoadingScript.instance.objLoading != null)
				{
					PopupAndLoadingScript.instance.HideLoading();
				}
				isLoadedConfig = false;
				StartCoroutine (UpdateConfig (1.0f));
				countUpdateConfig = 0;
				yield break;
			}
			// Failures from here on, such as invalid JSON or a missing required key, are not
			// caught. The coroutine stops with countUpdateConfig still 1, and later UpdateConfig
			// calls skip the fetch until WaitUpdateConfig resets it.
			JObject json1 = JObject.Parse (www.text);
			Debug.LogError("Vao day !!!");
			string url_ab = string.Empty;
			if(json1["config_asset_unity"] != null)
			{
				url_ab = json1["config_asset_unity"].ToString();
				if(!string.IsNullOrEmpty(url_ab))
				{
					AppConfig.LinkFixed.URL_ASSET_BUNDLE = url_ab;
				}
			}
			// The asset bundle load starts on every successful first response. It uses the
			// override from "config_asset_unity" when that is non-empty, and the existing URL
			// otherwise.
			StartCoroutine(LoadAssetBundle.instance.StartLoad(AppConfig.LinkFixed.URL_ASSET_BUNDLE));

			string url_dis_register = json1["url_dis_register"].ToString ();
			AppConfig.LinkFixed.URL_DIS_REGISTER = url_dis_register;
			// The update-info template is reloaded from the response on every run. The placeholder
			// substitution below therefore always starts from a fresh template, not from a URL
			// already filled in by an earlier run.
			string url_dis_get_update_info = json1["url_dis_get_update_info"].ToString ();
			AppConfig.LinkFixed.URL_DIS_GET_UPDATE_INFO = url_dis_get_update_info;
			// Registers the device only once. The returned "id" is stored in DIS_ID, and later
			// runs skip the request.
			if (string.IsNullOrEmpty (AppConfig.ClientConfig.UserInfo.DIS_ID)) {
				WWWForm form = new WWWForm ();
				form.AddField ("bundleID", Application.identifier);
				form.AddField ("version", Application.version);
				form.AddField ("operatorID", AppConfig.GameConfig.OPERATOR_ID);
				form.AddField ("publisher", AppConfig.GameConfig.PUBLISHER);
				form.AddField ("os", Application.platform.ToString());
				www = null;
				www = new WWW (url_dis_register, form);
				yield return www;
				if (!string.IsNullOrEmpty (www.error)) {
					StartCoroutine (UpdateConfig (1.0f));
					countUpdateConfig = 0;
					yield break;
				}
				JObject jID = JObject.Parse (www.text);
				AppConfig.ClientConfig.UserInfo.DIS_ID = jID ["id"].ToString ();
			}
			// Substitutes the registration id and the device identifier into the update-info URL
			// before requesting it.
			AppConfig.LinkFixed.URL_DIS_GET_UPDATE_INFO = AppConfig.LinkFixed.URL_DIS_GET_UPDATE_INFO.Replace ("%dis_id%", AppConfig.ClientConfig.UserInfo.DIS_ID);
			AppConfig.LinkFixed.URL_DIS_GET_UPDATE_INFO = AppConfig.LinkFixed.URL_DIS_GET_UPDATE_INFO.Replace ("%dev_id%", SystemInfo.deviceUniqueIdentifier);
			www = null;
			www = new WWW (AppConfig.LinkFixed.URL_DIS_GET_UPDATE_INFO);
			yield return www;
			// A failed update-info request ends this attempt and schedules a retry 1s later.
			// isLoadedConfig stays false until a later attempt succeeds.
			if (!string.IsNullOrEmpty (www.error)) {
				StartCoroutine (UpdateConfig (1.0f));
				countUpdateConfig = 0;
				yield break;
			}
			// The raw text is cached and the flag set before parsing. On the next launch,
			// LoadLinkConfig applies this cached text without waiting for the network.
			AppConfig.ClientConfig.UserInfo.Config = www.text;
			AppConfig.ClientConfig.UserInfo.IsLoadedConfig = 1;
			SetValueConfig ();
			// UPDATE_MODE picks the update prompt: 0 shows none; 1 shows OnShow, whose action
			// opens UPDATE_TARGET; 2 shows OnShow2, whose action opens the target and then quits;
			// 3 shows OnShow with no action; 4 shows OnShow2, whose action only quits. Any other
			// value shows nothing.
			switch(AppConfig.GameConfig.UPDATE_MODE){
			case 0:
				break;
			case 1:
				PopupAndLoadingScript.instance.messageUpdate.SetTextOkCancelWhenUpdate (AppConfig.GameConfig.UPDATE_OP_1,AppConfig.GameConfig.UPDATE_OP_2);
				PopupAndLoadingScript.instance.messageUpdate.OnShow (AppConfig.GameConfig.UPDATE_MSG, delegate {
					Application.OpenURL(AppConfig.GameConfig.UPDATE_TARGET);
				});
				break;
			case 2:
				PopupAndLoadingScript.instance.messageUpdate.SetTextOkCancelWhenUpdate (AppConfig.GameConfig.UPDATE_OP_1,AppConfig.GameConfig.UPDATE_OP_2);
				PopupAndLoadingScript.instance.messageUpdate.OnShow2 (AppConfig.GameConfig.UPDATE_MSG, delegate {
					Application.OpenURL(AppConfig.GameConfig.UPDATE_TARGET);
					QuitApp();
				});
				break;
			case 3:
				PopupAndLoadingScript.instance.messageUpdate.SetTextOkCancelWhenUpdate (AppConfig.GameConfig.UPDATE_OP_1,AppConfig.GameConfig.UPDATE_OP_2);
				PopupAndLoadingScript.instance.messageUpdate.OnShow (AppConfig.GameConfig.UPDATE_MSG);
				break;
			case 4:
				PopupAndLoadingScript.instance.messageUpdate.SetTextOkCancelWhenUpdate (AppConfig.GameConfig.UPDATE_OP_1,AppConfig.GameConfig.UPDATE_OP_2);
				PopupAndLoadingScript.instance.messageUpdate.OnShow2 (AppConfig.GameConfig.UPDATE_MSG, delegate {
					QuitApp();
				});
				break;
			}
			isLoadedConfig = true;
			// The duration counts from the first attempt of this sequence. Two failed attempts add
			// about 1s of retry wait each.
			float durationGetConfig = Time.realtimeSinceStartup - timeStart;
			SocketIOController.instance.OnLoadConfig (durationGetConfig);
			countUpdateConfig = 0;
		}
	}

	/// <summary>
	/// The loading indicator shown here is hidden by InitCallback once the first FB.Init completes.
	/// If the SDK was already initialised, no callback runs and the indicator stays until something
	/// else hides it.
	/// </summary>
	IEnumerator InitFacebookSDK()
	{
		PopupAndLoadingScript.instance.ShowLoading();
		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			FB.Init(InitCallback, OnHideUnity);
		} else {
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
		// A second FB.Init with the private app id runs only when that id is already set at this
		// point.
		if(!string.IsNullOrEmpty (AppConfig.GameConfig.FB_PRIVATE_APP_ID))
		{
			FB.Init (AppConfig.GameConfig.FB_PRIVATE_APP_ID);
			FB.ActivateApp ();
		}
		yield return new WaitForEndOfFrame ();
	}

	private void InitCallback ()
	{
		if (FB.IsInitialized) {
			// Signal an app activation App Event
			FB.ActivateApp ();
		} else {
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
		PopupAndLoadingScript.instance.HideLoading();
	}

	/// <summary>
	/// Pauses game time while the Facebook UI covers the app, and restores normal speed when the
	/// app is shown again.
	/// </summary>
	private void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Clears both lists before filling them, so repeated config loads replace the values. The
	/// "value" and "fee" arrays are read into separate lists and need not have the same length.
	/// </summary>
	void LoadBanhConfig(string config){
		AppConfig.BanhConfig.ListValueGold.Clear ();
		AppConfig.BanhConfig.ListFee.Clear ();
		JObject jBanhConfig = JObject.Parse (config);
		AppConfig.BanhConfig.vipminsafe = int.Parse (jBanhConfig ["vipminsafe"].ToString ());
		AppConfig.BanhConfig.vipmin = int.Parse (jBanhConfig ["vipmin"].ToString ());
		JArray jValue = JArray.Parse (jBanhConfig["value"].ToString());
		for(int i=0 ; i<jValue.Count ; i++){
			AppConfig.BanhConfig.ListValueGold.Add(long.Parse(jValue[i].ToString()));
		}

		JArray jFee = JArray.Parse(jBanhConfig["fee"].ToString());
		for(int i=0 ; i<jFee.Count ; i++){
			AppConfig.BanhConfig.ListFee.Add(int.Parse(jFee[i].ToString()));
		}
	}



	//Login
	public void SendLoginPacket(){
		// Builds the login payload as a JSON string in the user field, with the password and
		// operator id sent alongside. When the first-time Facebook flag is 1, the username sent is
		// "1" instead of UNAME.
		LoginRequestPacket loginRequest = new LoginRequestPacket ();
		//user info login
		JObject jInfoLogin = new JObject ();
		jInfoLogin ["Userid"] = 1;
		jInfoLogin ["Username"] = AppConfig.ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK == 1 ? "1" : AppConfig.ClientConfig.UserInfo.UNAME;
		jInfoLogin ["From"] = "mbacay";
		jInfoLogin ["gameid"] = AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID;
		jInfoLogin["deviceId"] = SystemInfo.deviceUniqueIdentifier;
		jInfoLogin["Signid"] = "SIGN_ID_PLACEHOLDER";
		loginRequest.user = jInfoLogin.ToString ();
		loginRequest.password = AppConfig.ClientConfig.UserInfo.PASSWORD;
		loginRequest.operatorid = AppConfig.GameConfig.OPERATOR_ID;
		// The packet is sent only while connected. When disconnected, this method does nothing and
		// does not schedule a retry itself.
		if (cubeia.isConnected())
		{
			AppConfig.GameConfig.isSendLoginFromGameControl = true;
			GameControl.instance.cubeia.sendPacket(loginRequest);
			StopCoroutine(IEWaitToConnect());
			countReconnect = 0;
		}

	}

	/// <summary>
	/// Waits one second, then calls SendLoginPacket again.
	/// </summary>
	IEnumerator IEWaitToConnect()
    {
		yield return new WaitForSeconds(1f);
		SendLoginPacket();

	}

	//GameObject
	public void UnloadSubScene(){
		// Hides the system message, then unloads each overlay scene that is loaded. UnloadScene
		// skips names that are not loaded, so the list can include scenes that were never opened.
		PopupAndLoadingScript.instance.messageSytem.onHide();
		//Subscene
		UnloadScene("banh");
		UnloadScene("setting");
		UnloadScene("mail");
		UnloadScene("info_player");
		UnloadScene("poaymoenoto");
		UnloadScene("register");
		UnloadScene("select_type_play");
		UnloadScene("gopy");
		UnloadScene("invite_friend");
		UnloadScene("vuabai");
		UnloadScene("caothu");
		UnloadScene("chat");
		UnloadScene("dothu");
		UnloadScene("create_table");
		UnloadScene("read_mail");
		UnloadScene("history_hu");
        UnloadScene("change_bet");

	}



	public void UnloadGameScene(){
		UnloadScene("tlmn");
		UnloadScene("tala");
		UnloadScene("sam");
		UnloadScene("poker");
		UnloadScene("maubinh");
		UnloadScene("mini_dice");
		UnloadScene("xocdia");
		UnloadScene("xito");
		UnloadScene("lieng");
		// Clearing the in-game listeners makes later game, service and leave packets for the old
		// table wait or go unhandled until the next game scene registers its own.
		instance.cubeia.SetDataListenerServiceInGame (null);
		instance.cubeia.SetDataListenerGameTransportInGame (null);
		instance.cubeia.SetDataListenerLeaveTableInGame (null);
	}

	public void UnloadScene(string name){
		// A scene that was never loaded reports isLoaded false, so UnloadSceneAsync is called only
		// for loaded scenes.
		if (SceneManager.GetSceneByName (name).isLoaded) {
			SceneManager.UnloadSceneAsync (name);
		}
	}

	/// <summary>
	/// Only resuming triggers a reconnect, and only outside the login scene. Going to the
	/// background only records the flag.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		isPaused = pauseStatus;
		if(!SceneManager.GetSceneByName("login").isLoaded){
			if(!isPaused){
				StartCoroutine(ConnectNetwork());
			}
		}
	}

	/// <summary>
	/// Checks the connection two seconds after resume. While disconnected, it calls Connect and
	/// checks again two seconds later, up to 6 attempts. The 7th check shows a prompt: retry resets
	/// the counter and starts over, and the other choice loads the login scene. Each resume starts
	/// its own chain, and all chains share the same counter.
	/// </summary>
	IEnumerator ConnectNetwork(){
	    yield return new WaitForSeconds(2);
		if (cubeia != null)
        {
			if(!cubeia.isConnected ()){
				if(countReconnectAfterUnpaused < 6){
						cubeia.Connect (AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
						countReconnectAfterUnpaused++;
						StartCoroutine (ConnectNetwork ());
					}else{
						PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText("reconect_retry"), delegate {
							countReconnectAfterUnpaused = 0;
							StartCoroutine (ConnectNetwork ());
						}, delegate {
							LoadAssetBundle.LoadScene ("login", "login", null, 0.01f);
							isConnectedFirstTime = false;
							countReconnectAfterUnpaused = 0;
						});
					}
			}else{
				countReconnectAfterUnpaused = 0;
			}
		}
	}

	/// <summary>
	/// Closes the Cubeia socket if one exists and always closes the Socket.IO connection.
	/// </summary>
	void OnApplicationQuit(){
		if (cubeia != null) {
			cubeia.CloseScket ();
		}
        SocketIOController.instance.Close();
    }

	/// <summary>
	/// Fills three tables keyed by the same game ids: icon sprite name, display name and scene
	/// name. The scene names are what the packet handlers compare against loaded scenes to find the
	/// game in progress.
	/// </summary>
	void initListGameWithName(){
		AppConfig.GameConfig.ListIconGame.Add ("8002","icon_bacay");
		AppConfig.GameConfig.ListIconGame.Add ("8003","icon_xito");
		AppConfig.GameConfig.ListIconGame.Add ("8004","icon_maubinh");
		AppConfig.GameConfig.ListIconGame.Add ("8005","icon_tlmn");
		AppConfig.GameConfig.ListIconGame.Add ("8006","icon_phom");
		AppConfig.GameConfig.ListIconGame.Add ("8007","icon_chan");
		AppConfig.GameConfig.ListIconGame.Add ("8008","icon_poker");
		AppConfig.GameConfig.ListIconGame.Add ("8010","icon_lieng");
		AppConfig.GameConfig.ListIconGame.Add ("8011","icon_gate");
		AppConfig.GameConfig.ListIconGame.Add ("8012","icon_sam");
		AppConfig.GameConfig.ListIconGame.Add ("8013","icon_xocdia");
		AppConfig.GameConfig.ListIconGame.Add ("8027","icon_minidice");
		AppConfig.GameConfig.ListIconGame.Add ("8031","icon_chuabiet");

		AppConfig.GameConfig.ListGameName.Add ("8002", "Ba Cây");
		AppConfig.GameConfig.ListGameName.Add ("8003", "Xì Tố");
		AppConfig.GameConfig.ListGameName.Add ("8004", "Mậu Binh");
		AppConfig.GameConfig.ListGameName.Add ("8005", "Tiến Lên");
		AppConfig.GameConfig.ListGameName.Add ("8006", "Phỏm");
		AppConfig.GameConfig.ListGameName.Add ("8007", "Chắn");
		AppConfig.GameConfig.ListGameName.Add ("8008", "Poker");
		AppConfig.GameConfig.ListGameName.Add ("8010", "Liêng");
		AppConfig.GameConfig.ListGameName.Add ("8011", "Gate");
		AppConfig.GameConfig.ListGameName.Add ("8012", "Sâm");
		AppConfig.GameConfig.ListGameName.Add ("8013","Xóc Đĩa");
		AppConfig.GameConfig.ListGameName.Add ("8027","Mini Dice");
		AppConfig.GameConfig.ListGameName.Add ("8031","Chưa ");

		AppConfig.GameConfig.ListSceneGame.Add ("8002", "bacay");
		AppConfig.GameConfig.ListSceneGame.Add ("8003", "xito");
		AppConfig.GameConfig.ListSceneGame.Add ("8004", "maubinh");
		AppConfig.GameConfig.ListSceneGame.Add ("8005", "tlmn");
		AppConfig.GameConfig.ListSceneGame.Add ("8006", "tala");
		AppConfig.GameConfig.ListSceneGame.Add ("8007", "chan");
		AppConfig.GameConfig.ListSceneGame.Add ("8008", "poker");
		AppConfig.GameConfig.ListSceneGame.Add ("8010", "lieng");
		AppConfig.GameConfig.ListSceneGame.Add ("8011", "gate");
		AppConfig.GameConfig.ListSceneGame.Add ("8012", "sam");
		AppConfig.GameConfig.ListSceneGame.Add ("8013", "xocdia");
		AppConfig.GameConfig.ListSceneGame.Add ("8027", "mini_dice");
		AppConfig.GameConfig.ListSceneGame.Add ("8031","chua_biet");
	}

	/// <summary>
	/// Defers delivery to the end of the frame. A null lis is passed unchanged to each retry, so it
	/// can never become non-null; callers in this class check the listener before calling. The
	/// listener's own Invoke coroutine does the work.
	/// </summary>
	public IEnumerator InvokeMethod(ProtocolObject protocolObject, Listener.DataListener lis){
		yield return new WaitForEndOfFrame();
		if(lis == null){
			yield return new WaitForSeconds(0.01f);
			StartCoroutine(InvokeMethod(protocolObject,lis));
			yield break;
		}
		StartCoroutine (lis.Invoke(protocolObject));
	}



	/// <summary>
	/// If both the login and lobby scenes are loaded, each listener that is set receives the same
	/// response.
	/// </summary>
	public void HandleLoginResponse(ProtocolObject response){
		if (SceneManager.GetSceneByName("login").isLoaded) {
			if (cubeia.listenerLoginLogin != null)
				StartCoroutine (InvokeMethod (response, cubeia.listenerLoginLogin));
		}
		if (SceneManager.GetSceneByName("lobby").isLoaded) {
			if (cubeia.listenerLoginLobby != null)
				StartCoroutine (InvokeMethod (response, cubeia.listenerLoginLobby));
		}
	}

	/// <summary>
	/// Decodes the service payload as UTF-8 JSON with an "evt" field. Routing goes in priority
	/// order: login (only if its listener is set), then lobby, then room, then the current game
	/// scene. The lobby and room branches return even when their listener is null. So the "ltv"
	/// handling at the end runs only when none of login-with-listener, lobby or room is loaded.
	/// </summary>
	public void HandleServiceResponse(ProtocolObject response){
		ServiceTransportPacket servicePacket = (ServiceTransportPacket)response;
		string str = System.Text.Encoding.UTF8.GetString(servicePacket.servicedata);
		JObject jsonService = JObject.Parse (str);
		string evt = jsonService ["evt"].ToString ();
		if(evt.Equals("salert")){
			string strData = jsonService["data"].ToString();
			// A true result means the text matched a filtered phrase, and the alert is then
			// suppressed.
			bool isWrong = IsShowAlertWithString(strData);
			if(!isWrong){
				PopupAndLoadingScript.instance.alert.SetAlert(strData);
			}
		}
		if (SceneManager.GetSceneByName("login").isLoaded && cubeia.listenerServiceLogin != null) {
			StartCoroutine (InvokeMethod (response, cubeia.listenerServiceLogin));
			return;
		} else if (SceneManager.GetSceneByName("lobby").isLoaded) {
			if (cubeia.listenerServiceLobby != null)
				StartCoroutine (InvokeMethod (response, cubeia.listenerServiceLobby));
			return;
		} else if (SceneManager.GetSceneByName("room").isLoaded) {
			if (cubeia.listenerServiceRoom != null)
				StartCoroutine (InvokeMethod (response, cubeia.listenerServiceRoom));
			return;
		}else{
			// The current game's scene name comes from CURRENT_GAME_ID. An unknown id leaves the
			// name empty, and an empty name never matches a loaded scene, so the packet is
			// dropped.
			string name = string.Empty;
			//Game id Load scene
			if(AppConfig.GameConfig.ListSceneGame.ContainsKey(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID)){
				name = AppConfig.GameConfig.ListSceneGame[AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID];
			}

			if (SceneManager.GetSceneByName (name).isLoaded && cubeia.listenerServiceInGame != null) {
				StartCoroutine (InvokeMethod (response, cubeia.listenerServiceInGame));
			}
		}
		if(evt.Equals("ltv")){
			// The "ltv" data is a JSON array of bet entries. It replaces lItemBet through
			// GetListBet.
			JArray jData = JArray.Parse(jsonService["data"].ToString());
			GetListBet(jData);
		}
	}

	/// <summary>
	/// Each field is parsed only when present. A missing key leaves that property as ItemBet sets
	/// it, and a present but non-numeric value throws from long.Parse.
	/// </summary>
	void GetListBet(JArray jData){
		instance.lItemBet.Clear();
		for(int i=0 ; i<jData.Count ; i++){
			ItemBet item = new ItemBet();
			if(jData[i]["mark"] != null){
				item.Mark = long.Parse(jData[i]["mark"].ToString());
			}
			if(jData[i]["ag"] != null){
				item.NeedMoney = long.Parse(jData[i]["ag"].ToString());
			}
			if(jData[i]["condition"] != null){
				item.Condition = long.Parse(jData[i]["condition"].ToString());
			}
			if(jData[i]["currplay"] != null){
				item.Currplay = long.Parse(jData[i]["currplay"].ToString());
			}
			instance.lItemBet.Add(item);
		}
	}

	public void HandleJoinTableResponse(ProtocolObject response){
		JoinResponsePacket joinResponse = (JoinResponsePacket)response;

		// Only an OK join status resets timeToQuitGame. The response is forwarded to the room and
		// login listeners whatever its status.
		if (joinResponse.status == global::com.cubeia.firebase.io.protocol.Enums.JoinResponseStatus.OK) {
			timeToQuitGame = 0;
		}
		if (SceneManager.GetSceneByName("room").isLoaded) {
			if (cubeia.listenerJoinTableRoom != null)
				StartCoroutine (InvokeMethod (response, cubeia.listenerJoinTableRoom));
		}
		if (SceneManager.GetSceneByName("login").isLoaded) {
			if (cubeia.listenerJoinTableLogin != null)
				StartCoroutine (InvokeMethod (response, cubeia.listenerJoinTableLogin));
		}
	}

	public void HandleGameTransportResponse(ProtocolObject response){
		GameTransportPacket servicePacket = (GameTransportPacket)response;
		var str = Encoding.UTF8.GetString(servicePacket.gamedata);
		timeToQuitGame = 0;
		string name = string.Empty;
		//Game id Load scene
		if(AppConfig.GameConfig.ListSceneGame.ContainsKey(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID)){
			name = AppConfig.GameConfig.ListSceneGame[AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID];
		}
		// Game packets that arrive before the game scene has loaded are retried every 0.05s until
		// the scene for CURRENT_GAME_ID is loaded and its listener is set. An unknown id gives an
		// empty name, which never matches a loaded scene, so the retry has no end.
		if (SceneManager.GetSceneByName(name).isLoaded && cubeia.listenerGameTransportInGame != null) {
			StartCoroutine (InvokeMethod (response, cubeia.listenerGameTransportInGame));
		}else{
			StartCoroutine(WaitToSetListenerGameTransport(response));
		}
	}

	IEnumerator WaitToSetListenerGameTransport(ProtocolObject response){
		yield return new WaitForSeconds(0.05f);
		HandleGameTransportResponse (response);
	}

	/// <summary>
	/// Seated notifications go only to the login-scope listener, whatever scene is loaded. Until it
	/// is set, the packet is retried every 0.05s with no limit.
	/// </summary>
	public void HandleNotifySeatedResponse(ProtocolObject response){
		if (cubeia.listenerNotifySeatedLogin != null){
			StartCoroutine (InvokeMethod (response, cubeia.listenerNotifySeatedLogin));
		}else{
			StartCoroutine(WaitToSetListenerSeatedPacket(response));
		}
	}

	IEnumerator WaitToSetListenerSeatedPacket(ProtocolObject response){
		yield return new WaitForSeconds(0.05f);
		HandleNotifySeatedResponse (response);
	}

	/// <summary>
	/// Same lookup and retry pattern as game transport. A leave packet waits, re-checking every
	/// 0.05s, until the current game scene is loaded and its leave listener is set.
	/// </summary>
	public void HandleLeaveResponse(ProtocolObject response){
		string name = string.Empty;
		//Game id Load scene
		if(AppConfig.GameConfig.ListSceneGame.ContainsKey(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID)){
			name = AppConfig.GameConfig.ListSceneGame[AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID];
		}
		if (SceneManager.GetSceneByName(name).isLoaded && cubeia.listenerLeaveTableInGame != null) {
			StartCoroutine (InvokeMethod (response, cubeia.listenerLeaveTableInGame));
		}else{
			StartCoroutine(WaitToSetListenerLeaveResponsePacket(response));
		}
	}

	IEnumerator WaitToSetListenerLeaveResponsePacket(ProtocolObject response){
		yield return new WaitForSeconds(0.05f);
		HandleLeaveResponse (response);
	}

	/// <summary>
	/// Every ping resets the disconnect timer, updates the reconnect toast with an empty text, and
	/// echoes a ping with the same id back to the server while connected.
	/// </summary>
	public void HandlePingPacket(ProtocolObject response){
		timeToCheckDisconnect = 0;
		PopupAndLoadingScript.instance.toast.ShowReconnect ("");
		PingPacket ping = (PingPacket)response;
		int id = ping.id;
		if (cubeia != null && cubeia.isConnected ()) {
			cubeia.sendPacket (new	PingPacket(id));
		}
	}

	/// <summary>
	/// Rotates the seat list so the local user sits at tf[0]. Players after the local user in the
	/// list take tf[1], tf[2] and on up; players before them take the highest slots counting down.
	/// For example, with 4 players, the local one at index 2 and 5 slots: index 1 goes to tf[4],
	/// index 0 to tf[3], and index 3 to tf[1]. If UNAME is not found, index 0 is treated as local
	/// but is not moved.
	/// </summary>
	public void XepChoNgoi(List<PlayersViewScript> list,Transform[] tf, bool isPlayerOut, UnityAction callback = null){
		int sitNumber_MyUser = 0;
		bool isMaster = false;
		for (int i = 0; i < list.Count; i++) {
			if (list [i].GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME)) {
				sitNumber_MyUser = i ;
				list [i].transform.localPosition = tf [0].localPosition;
				list [i].sitNumber = 0;
				list [i].gameObject.SetActive(true);
				isMaster = list[i].isMaster;
				break;
			}
		}
		int current = 1;
		int index = sitNumber_MyUser;
		for (int i = tf.Length - 1; i > 0; i--) {
			index = sitNumber_MyUser - current;
			if (index < 0) {
				break;
			}
			// After a player leaves, the others glide to their new slots over 0.2s. Otherwise they
			// are placed at once.
			if (isPlayerOut) {
				list [index].transform.DOLocalMove (tf [i].localPosition,0.2f);
			} else {
				list [index].transform.localPosition = tf [i].localPosition;
			}

			list [index].sitNumber = i;
			list [index].gameObject.SetActive(true);
			current = current + 1;
		}
		current = 1;
		for (int i = 1; i < tf.Length; i++) {
			index = sitNumber_MyUser + current;
			if (index >= list.Count) {
				break;
			}
			if (isPlayerOut) {
				list [index].transform.DOLocalMove (tf [i].localPosition,0.2f);
			} else {
				list [index].transform.localPosition = tf [i].localPosition;
			}
			list [index].sitNumber = i;
			list [index].gameObject.SetActive(true);
			current = current + 1;
		}

        // CURRENT_GAME_ID must be numeric, or int.Parse throws before the callback runs. For Tien
        // Len and Sam, the empty-seat markers tf[1..] are shown only when TYPE_PLAY_GAME is 1 and
        // the local master sits alone; in every other case they are hidden. Poker, Lieng and Xi To
        // leave the markers untouched.
        switch(int.Parse(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID))
        {
			case AppConfig.DefineGameID.TIENLEN:
				InitInfoPlayer_TLMN(list);
				if(AppConfig.GameConfig.TYPE_PLAY_GAME == 1 && isMaster && list.Count == 1)
				{
					for (int i = 1; i < tf.Length; i++) {
						tf[i].gameObject.SetActive (true);
					}
				}else{
					for (int i = 1; i < tf.Length; i++) {
						tf[i].gameObject.SetActive (false);
					}
				}
				break;
			case AppConfig.DefineGameID.SAM:
				InitInfoPlayer_Sam(list);
				if(AppConfig.GameConfig.TYPE_PLAY_GAME == 1 && isMaster && list.Count == 1)
				{
					for (int i = 1; i < tf.Length; i++) {
						tf[i].gameObject.SetActive (true);
					}
				}else{
					for (int i = 1; i < tf.Length; i++) {
						tf[i].gameObject.SetActive (false);
					}
				}
				break;
			case AppConfig.DefineGameID.POKER:
			case AppConfig.DefineGameID.LIENG:
				InitInfoPlayer_Poker(list);
				break;
			case AppConfig.DefineGameID.XITO:
				InitInfoPlayer_XiTo(list);
				Debug.LogError("set ne");
                break;
		}
		if (callback != null) {
			callback.Invoke ();
		}
	}

	/// <summary>
	/// Same seating rotation as XepChoNgoi, for the Mau Binh view type. The master flag and the
	/// empty-seat markers are handled afterwards inside InitInfoPlayer_MB.
	/// </summary>
	public void XepChoNgoiMauBinh(List<PlayersViewScriptMauBinh> list,Transform[] tf, bool isPlayerOut, UnityAction callback = null){
		int sitNumber_MyUser = 0;
		for (int i = 0; i < list.Count; i++) {
			if (list [i].GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME)) {
				sitNumber_MyUser = i ;
				list [i].transform.localPosition = tf [0].localPosition;
				list [i].sitNumber = 0;
				list [i].gameObject.SetActive(true);
				break;
			}
		}
		int current = 1;
		int index = sitNumber_MyUser;
		for (int i = tf.Length - 1; i > 0; i--) {
			index = sitNumber_MyUser - current;
			if (index < 0) {
				break;
			}
			if (isPlayerOut) {
				list [index].transform.DOLocalMove (tf [i].localPosition,0.2f);
			} else {
				list [index].transform.localPosition = tf [i].localPosition;
			}

			list [index].sitNumber = i;
			list [index].gameObject.SetActive(true);
			current = current + 1;
		}
		current = 1;
		for (int i = 1; i < tf.Length; i++) {
			index = sitNumber_MyUser + current;
			if (index >= list.Count) {
				break;
			}
			if (isPlayerOut) {
				list [index].transform.DOLocalMove (tf [i].localPosition,0.2f);
			} else {
				list [index].transform.localPosition = tf [i].localPosition;
			}
			list [index].sitNumber = i;
			list [index].gameObject.SetActive(true);
			current = current + 1;
		}
		InitInfoPlayer_MB(list,tf);
		if(callback != null){
			callback.Invoke();
		}

	}
		

	/// <summary>
	/// Same seating rotation for Ta La. The callback runs before IS_MASTER and the seat markers are
	/// updated, so it still sees the previous IS_MASTER value.
	/// </summary>
	public void XepChoNgoiTaLa(List<PlayerViewTaLa> list,Transform[] tf, bool isPlayerOut , UnityAction callback = null){
		int sitNumber_MyUser = 0;
		bool isMaster = false;
		for (int i = 0; i < list.Count; i++) {
			if (list [i].GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME)) {
				sitNumber_MyUser = i ;
				list [i].transform.localPosition = tf [0].localPosition;
				list [i].sitNumber = 0;
				list [i].gameObject.SetActive(true);
				isMaster = list[i].isMaster;
				break;
			}
		}
		int current = 1;
		int index = sitNumber_MyUser;
		for (int i = tf.Length - 1; i > 0; i--) {
			index = sitNumber_MyUser - current;
			if (index < 0) {
				break;
			}
			if (isPlayerOut) {
				list [index].transform.DOLocalMove (tf [i].localPosition,0.2f);
			} else {
				list [index].transform.localPosition = tf [i].localPosition;
			}

			list [index].sitNumber = i;
			list [index].gameObject.SetActive(true);
			current = current + 1;
		}
		current = 1;
		for (int i = 1; i < tf.Length; i++) {
			index = sitNumber_MyUser + current;
			if (index >= list.Count) {
				break;
			}
			if (isPlayerOut) {
				list [index].transform.DOLocalMove (tf [i].localPosition,0.2f);
			} else {
				list [index].transform.localPosition = tf [i].localPosition;
			}
			list [index].sitNumber = i;
			list [index].gameObject.SetActive(true);
			current = current + 1;
		}

		InitInfoPlayer_TaLa(list);
		if(callback != null){
			callback.Invoke();
		}

		AppConfig.ClientConfig.UserInfo.IS_MASTER = isMaster;
		// Empty-seat markers are shown only in a two-player setting when the local master is alone
		// at the table.
		if (AppConfig.GameConfig.NUM_USER == 2 && isMaster && list.Count == 1) {
			for (int i = 1; i < tf.Length; i++) {
				tf[i].gameObject.SetActive (true);
			}
		} else {
			for (int i = 1; i < tf.Length; i++) {
				tf [i].gameObject.SetActive (false);
			}
		}
	}

	//Tlmn
	void InitInfoPlayer_TLMN(List<PlayersViewScript> list){
		for(int i=0 ; i< list.Count ; i++){
			PlayersViewScript item = list[i];
			if (item.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME)) {
				item.CardHand.align_Anchor = Align_Anchor.CENTER;
				item.CardHand.SetPositonCardHand ();
				item.SetPositionChatLeft (true);
				item.CardHand.SetInputChooseCard();
			} else {
				if (item.sitNumber == 1) {
					item.CardHand.align_Anchor = Align_Anchor.RIGHT;
					item.SetPositionChatLeft (false);
					item.SetPositionChatAction (Align_Anchor.RIGHT);
				} else {
					item.CardHand.align_Anchor = Align_Anchor.LEFT;
					item.SetPositionChatLeft (true);
					if (item.sitNumber == 2) {
						item.SetPositionChatAction (Align_Anchor.BOT);
					} else {
						item.SetPositionChatAction (Align_Anchor.LEFT);
					}
				}
				item.CardHand.MaxWidth = 390;
				item.CardHand.SetPositonCardHand ();
			}
		}
	}

	//Sam
	void InitInfoPlayer_Sam(List<PlayersViewScript> list){
		for(int i=0 ; i< list.Count ; i++){
			PlayersViewScript item = list[i];
			if (item.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME)) {
				item.CardHand.align_Anchor = Align_Anchor.CENTER;
				item.SetPositionChatLeft (true);
				item.CardHand.SetInputChooseCard();
			} else {
				switch (item.sitNumber) {
				case 1:
					item.CardHand.align_Anchor = Align_Anchor.RIGHT;
					item.SetPositionChatLeft (false);
					item.SetPositionChatAction (Align_Anchor.RIGHT);
					break;
				case 2:
					item.CardHand.align_Anchor = Align_Anchor.RIGHT;
					item.SetPositionChatLeft (false);
					item.SetPositionChatAction (Align_Anchor.BOT);
					break;
				case 3:
					item.CardHand.align_Anchor = Align_Anchor.LEFT;
					item.SetPositionChatLeft (true);
					item.SetPositionChatAction (Align_Anchor.BOT);
					break;
				case 4:
					item.CardHand.align_Anchor = Align_Anchor.LEFT;
					item.SetPositionChatLeft (true);
					item.SetPositionChatAction (Align_Anchor.LEFT);
					break;
				
				}
				item.CardHand.MaxWidth = 300;
			}
			item.CardHand.SetPositonCardHand ();
		}
	}

	//Mau Binh
	void InitInfoPlayer_MB(List<PlayersViewScriptMauBinh> list,Transform[] tf){
		bool isMaster = false;
		for (int i = 0; i < list.Count; i++) {
			PlayersViewScriptMauBinh item = list[i];
			if (item.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME)) {
				item.cardMauBinh.SetPositionArryCard(Align_Anchor.CENTER);
				item.SetPositionChatLeft (true);
				isMaster = item.isMaster;
			} else {
				if(item.sitNumber == 1){
					item.cardMauBinh.SetPositionArryCard(Align_Anchor.RIGHT);
					item.SetPositionChatLeft (false);
					item.SetPositionChatAction (Align_Anchor.RIGHT);
				}else{
					item.cardMauBinh.SetPositionArryCard(Align_Anchor.LEFT);
					item.SetPositionChatLeft (true);
					if(item.sitNumber == 2){
						item.SetPositionChatAction (Align_Anchor.BOT);
					}else{
						item.SetPositionChatAction (Align_Anchor.LEFT);
					}
				}

			}
		}
		AppConfig.ClientConfig.UserInfo.IS_MASTER = isMaster;
		if (AppConfig.GameConfig.NUM_USER == 2 && isMaster && list.Count == 1) {
			for (int i = 1; i < tf.Length; i++) {
				tf[i].gameObject.SetActive (true);
			}
		} else {
			for (int i = 1; i < tf.Length; i++) {
				tf [i].gameObject.SetActive (false);
			}
		}
	}

	//Tala
	public void InitInfoPlayer_TaLa(List<PlayerViewTaLa> list){
		for(int i=0 ; i<list.Count ; i++){
			PlayerViewTaLa item = list[i];
			switch(item.sitNumber){
			case 0:
				item.cardTaLaManager.SetDragDropCard();
				item.cardTaLaManager.SetPositionArryCard(Align_Anchor.CENTER,Align_Anchor.LEFT,Align_Anchor.CENTER,item.sitNumber);
				item.SetPositionChatLeft(true);
				break;
			case 1:
				item.SetPositionChatLeft(false);
				item.cardTaLaManager.SetPositionArryCard(Align_Anchor.RIGHT,Align_Anchor.RIGHT,Align_Anchor.RIGHT,item.sitNumber);
				item.SetPositionChatAction(Align_Anchor.RIGHT);
				break;
			case 2:
				item.cardTaLaManager.SetPositionArryCard(Align_Anchor.LEFT,Align_Anchor.RIGHT,Align_Anchor.CENTER,item.sitNumber);
				item.SetPositionChatLeft(false);
				item.SetPositionChatAction(Align_Anchor.BOT);
				break;
			case 3:
				item.cardTaLaManager.SetPositionArryCard(Align_Anchor.LEFT,Align_Anchor.LEFT,Align_Anchor.LEFT,item.sitNumber);
				item.SetPositionChatLeft(true);
				item.SetPositionChatAction(Align_Anchor.LEFT);
				break;
			
			}
		}
	}

	/// <summary>
	/// Pulses the player: up to 1.2 over 0.3s, then back to 1 over 0.2s, after a 0.2s delay. The
	/// null check happens only once, before the pulse starts.
	/// </summary>
	public IEnumerator ScalePlayer(GameObject player){
		yield return new WaitForSeconds(0.2f);
		if (player != null) {
			player.transform.DOScale (1.2f, 0.3f);
			yield return new WaitForSeconds (0.3f);
			player.transform.DOScale (1f, 0.2f);
		}
	}

	/// <summary>
	/// Pulses the players one after another, each starting 0.3s after the previous one. Three
	/// players take 0.2 + 3 × 0.3 = 1.1s before the last one begins shrinking back.
	/// </summary>
	public IEnumerator ScaleNhieuPlayer(List<GameObject> players){
		yield return new WaitForSeconds(0.2f);
		for (int i = 0; i < players.Count; i++) {
			if (players [i] != null) {
				players [i].transform.DOScale (1.2f, 0.3f);
				yield return new WaitForSeconds (0.3f);
				players [i].transform.DOScale (1f, 0.2f);
			}
		}
	}

	/// <summary>
	/// Grows the player, then shrinks it to zero over 0.2s and calls the callback when the shrink
	/// completes. The object is destroyed 1s after the shrink starts. There is no null check, so
	/// player must still exist when the coroutine resumes.
	/// </summary>
	public IEnumerator ScalePlayerVeKhong(GameObject player,UnityAction callback = null){
		yield return new WaitForSeconds(0.2f);
		player.transform.DOScale (1.2f, 0.3f);
		yield return new WaitForSeconds (0.3f);
		player.transform.DOScale (0f, 0.2f).OnComplete (delegate {
			if(callback != null){
				callback();
			}
		});
		yield return new WaitForSeconds (1f);
		Destroy (player);
	}

    //// Xito ////
    void InitInfoPlayer_XiTo(List<PlayersViewScript> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            PlayersViewScript item = list[i];
            // Each player view needs an ArrayChip in its children; otherwise chip is null and
            // setting its alignment throws.
            ArrayChip chip = item.GetComponentInChildren<ArrayChip>();
            if (item.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                item.CardHand.align_Anchor = Align_Anchor.LEFT;
                chip.alignment = Alignment.TOP_LEFT;
                item.SetPositionChatLeft(true);
            }
            else
            {
                switch (item.sitNumber)
                {
                    case 1:
                        item.CardHand.align_Anchor = Align_Anchor.LEFT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.BOT_RIGHT;
                        item.SetPositionChatAction(Align_Anchor.LEFT);
                        break;
                    case 2:
                        item.CardHand.align_Anchor = Align_Anchor.LEFT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.BOT_LEFT;
                        item.SetPositionChatAction(Align_Anchor.LEFT);
                        break;
                    case 3:
                        item.CardHand.align_Anchor = Align_Anchor.RIGHT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.BOT_LEFT;
                        item.SetPositionChatAction(Align_Anchor.RIGHT);
                        break;
                    case 4:
                        item.CardHand.align_Anchor = Align_Anchor.RIGHT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.BOT_LEFT;
                        item.SetPositionChatAction(Align_Anchor.RIGHT);
                        break;
                    default:
                        break;
                }
                item.CardHand.MaxWidth = 300;
            }
            // Runs for every player, the local one included, after anchors and width are set.
            item.CardHand.SetPositonCardHandXiTo();
        }
    }

    //POKER

    void InitInfoPlayer_Poker(List<PlayersViewScript> list)
    {


        // Maps up to eight opponent seats. Seats 1 to 4 anchor their hands left and 5 to 8 right,
        // with chip alignment and action-bubble side chosen per seat. Any other seat number keeps
        // its previous anchors, but still gets the width limit and the re-layout.
        for (int i = 0; i < list.Count; i++)
        {
            PlayersViewScript item = list[i];
            ArrayChip chip = item.GetComponentInChildren<ArrayChip>();
            if (item.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                item.CardHand.align_Anchor = Align_Anchor.CENTER;
                chip.alignment = Alignment.TOP_RIGHT;
                item.SetPositionChatLeft(true);
            }
            else
            {
                switch (item.sitNumber)
                {
                    case 1:
                        item.CardHand.align_Anchor = Align_Anchor.LEFT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.TOP_RIGHT;
                        item.SetPositionChatAction(Align_Anchor.LEFT);

                        break;
                    case 2:
                        item.CardHand.align_Anchor = Align_Anchor.LEFT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.TOP_RIGHT;
                        item.SetPositionChatAction(Align_Anchor.LEFT);
                        break;
                    case 3:
                        item.CardHand.align_Anchor = Align_Anchor.LEFT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.BOT_RIGHT;
                        item.SetPositionChatAction(Align_Anchor.BOT);
                        break;
                    case 4:
                        item.CardHand.align_Anchor = Align_Anchor.LEFT;
                        item.SetPositionChatLeft(true);
                        chip.alignment = Alignment.BOT_LEFT;
                        item.SetPositionChatAction(Align_Anchor.BOT);
                        break;
                    case 5:
                        item.CardHand.align_Anchor = Align_Anchor.RIGHT;
                        item.SetPositionChatLeft(false);
                        chip.alignment = Alignment.BOT_LEFT;
                        item.SetPositionChatAction(Align_Anchor.BOT);
                        break;
                    case 6:
                        item.CardHand.align_Anchor = Align_Anchor.RIGHT;
                        item.SetPositionChatLeft(false);
                        chip.alignment = Alignment.BOT_LEFT;
                        item.SetPositionChatAction(Align_Anchor.BOT);
                        break;
                    case 7:
                        item.CardHand.align_Anchor = Align_Anchor.RIGHT;
                        item.SetPositionChatLeft(false);
                        chip.alignment = Alignment.TOP_LEFT;
                        item.SetPositionChatAction(Align_Anchor.RIGHT);
                        break;
                    case 8:
                        item.CardHand.align_Anchor = Align_Anchor.RIGHT;
                        item.SetPositionChatLeft(false);
                        chip.alignment = Alignment.TOP_LEFT;
                        item.SetPositionChatAction(Align_Anchor.RIGHT);
                        break;
                    default:
                        break;
                }
                item.CardHand.MaxWidth = 300;
            }
            item.CardHand.SetPositonCardHandPoker();
        }
    }

    /// <summary>
    /// Shows the info background and pulses it. The local player's background goes to 1.5 and
    /// settles at 1.2; others go to 1.2 and settle at 0.9. The object must carry both a
    /// PlayerPokerDisplay and a PlayersViewScript.
    /// </summary>
    public IEnumerator ScalePlayerPoker(GameObject player)
    {
        yield return new WaitForSeconds(0.2f);
        if (player != null)
        {
            GameObject bkgInfo = player.GetComponent<PlayerPokerDisplay>().bkgInfo;

            player.SetActive(true);
            bkgInfo.SetActive(true);
            if (player.GetComponent<PlayersViewScript>().GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                bkgInfo.transform.DOScale(1.5f, 0.3f);
                yield return new WaitForSeconds(0.3f);
                bkgInfo.transform.DOScale(1.2f, 0.3f);
            }
            else
            {
                bkgInfo.transform.DOScale(1.2f, 0.3f);
                yield return new WaitForSeconds(0.3f);
                bkgInfo.transform.DOScale(0.9f, 0.3f);
            }
        }
    }

    /// <summary>
    /// Same pulse as ScalePlayerPoker, run for each player in turn, with each one starting 0.3s
    /// after the previous one.
    /// </summary>
    public IEnumerator ScaleNhieuPlayerPoker(List<PlayersViewScript> players)
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < players.Count; i++)
        {
            GameObject obj = players[i].gameObject;
            if (obj != null)
            {
                obj.SetActive(true);
                PlayersViewScript player = players[i].GetComponent<PlayersViewScript>();
                GameObject bkgInfo = player.GetComponent<PlayerPokerDisplay>().bkgInfo;
                bkgInfo.SetActive(true);
                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    bkgInfo.transform.DOScale(1.5f, 0.3f);
                    yield return new WaitForSeconds(0.3f);
                    bkgInfo.transform.DOScale(1.2f, 0.3f);
                }
                else
                {
                    bkgInfo.transform.DOScale(1.2f, 0.3f);
                    yield return new WaitForSeconds(0.3f);
                    bkgInfo.transform.DOScale(0.9f, 0.3f);
                }
            }
        }
    }

    //Logout 
    public void HandleForcedLogout(ProtocolObject protocolObject){
		// The logout popup appears only when the lobby, room or current game scene is loaded. In
		// the login scene the packet is ignored. Confirming disconnects and loads the login scene.
		ForcedLogoutPacket packet = (ForcedLogoutPacket)protocolObject;
		string name = string.Empty;
		//Game id Load scene
		if(AppConfig.GameConfig.ListSceneGame.ContainsKey(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID)){
			name = AppConfig.GameConfig.ListSceneGame[AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID];
		}
		if (SceneManager.GetSceneByName ("lobby").isLoaded || SceneManager.GetSceneByName ("room").isLoaded || SceneManager.GetSceneByName (name).isLoaded) {
			PopupAndLoadingScript.instance.messageSytem.OnShow2 (AppConfig.ClientConfig.Language.GetText("forced_logout"), delegate {
				instance.cubeia.disconnect ();
				LoadAssetBundle.LoadScene ("login", "login", null, 0.01f);
			});
		}
	}


	/// <summary>
	/// Copies a circular region of sourceTex into a new texture and makes pixels outside the circle
	/// transparent. With the defaults, the 180×180 window starting at (0,0) is scanned. Pixel
	/// (90,0) lies exactly 90 from the centre and is kept, while corner (0,0) lies about 127 away
	/// and is cleared. The first constructor argument h is the width. The source must be readable
	/// for GetPixel.
	/// </summary>
	public Texture2D CalculateCircleTexture (Texture2D sourceTex,int h = 180, int w = 180, float r = 90f, float cx = 90f, float cy = 90f) {
		Texture2D blackTree = new Texture2D (h, w);
		for(int x = (int)(cx - r); x < cx + r; x++) {
			for(int y = (int)(cy - r); y < cy + r; y++) {

				float dx = x - cx;
				float dy = y - cy;
				// Despite its name, this holds the plain distance after Sqrt, and that is what
				// gets compared with r.
				var distanceSquared = Mathf.Sqrt (dx * dx + dy * dy);
				if(distanceSquared <= r) {
					blackTree.SetPixel(x - (int)(cx-r), y - (int)(cy-r), sourceTex.GetPixel(x, y));
				} else {
					blackTree.SetPixel(x - (int)(cx-r), y - (int)(cy-r), Color.clear);
				}
			}
		}
		// Apply uploads the pixels written by SetPixel; it runs once, after the whole loop.
		blackTree.Apply ();
		return blackTree;
	}

	#region chat action
    public void SaveHistoryChat(string name, string content,string typeEmo, int money = 0, int[] arrWin = null)
    {
		
		// The time parts are not zero-padded, so 9h 5m 7s is stored as "9:5:7".
		string timeNow = DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
		instance.historyChat.Add(new object[] { name, timeNow, content, typeEmo, money, arrWin });
    }

	GameObject GetItemChatActionByName(string nameItem){
		GameObject item = null;
		if (ListItemChatAction.Count > 0) {
			// SingleOrDefault throws if two cached prefabs share a name, so the cache relies on
			// names being unique.
			item = ListItemChatAction.SingleOrDefault (x => x.name == nameItem);
		}
		if (item != null) {
			return Instantiate (item);
		}
		return null;
	}

	/// <summary>
	/// Flies an item sprite from the sender's position to the receiver's, then plays the Spine
	/// animation and sound for the type. "*f0" and unknown types return early. The try covers only
	/// the synchronous part; the sprite-load, tween and prefab-load callbacks run later, outside
	/// it.
	/// </summary>
	public void GenChatAction(Transform plGui, Transform plNhan,string type, Image objItemChatAction)
    {
        try
        {
			string nameAction = string.Empty;
			string nameSound = string.Empty;
			switch (type) {
			case "*f0":
					break;
			case "*f1":
					nameAction = AppConfig.UIName.UI_BEER;
					nameSound = "beer";
					break;
			case "*f2":
					nameAction = AppConfig.UIName.UI_BOOM;
					nameSound = "bomb";
					break;
			case "*f3":
					nameAction = AppConfig.UIName.UI_TOMATO;
				nameSound = "tomato";
				break;
			case "*f4":
					nameAction = AppConfig.UIName.UI_HANDSHAKE;
				nameSound = "hoahong";
				break;
			case "*f5":
					nameAction = AppConfig.UIName.UI_FLOWER;
				nameSound = "hoahong";
				break;
			case "*f6":
					nameAction = AppConfig.UIName.UI_KISS;
				nameSound = "kiss";
				break;
			case "*f7":
					nameAction = AppConfig.UIName.UI_WATER;
				nameSound = "water";
				break;
			}

			if (string.IsNullOrEmpty(nameAction))
				return;

			Vector3 vtPosGui = plGui.localPosition;
        Vector3 vtPosNhan = plNhan.localPosition;

			Image objItemChatAc = Instantiate (objItemChatAction);
			objItemChatAc.transform.SetParent(plNhan.parent);
			// Scales the sprite against a 720-pixel reference height. At a screen height of 1080
			// the factor is 1.5.
			float scale = Screen.height / 720f;
			objItemChatAc.transform.localScale = new Vector3(scale, scale, scale);
			objItemChatAc.transform.localPosition = vtPosGui;
			objItemChatAc.transform.SetAsLastSibling();
			// The sprite loads from the "ui" bundle and becomes visible only once loaded, so the
			// icon may start moving before it appears.
			LoadAssetBundle.LoadSprite(objItemChatAc, "ui", nameAction, () =>
				{
					objItemChatAc.SetNativeSize();
					objItemChatAc.gameObject.SetActive(true);
				});
				

		float khoangCach = Vector3.Distance(vtPosGui, vtPosNhan);
        // Flight speed is a constant 800 local units per second. A gap of 400 units takes 0.5s.
        float duration = khoangCach / 800;

			// On arrival, the icon is destroyed and the animation is taken from the cache. On the
			// first use of a name, the prefab is loaded, stored inactive in ListItemChatAction,
			// and a clone is made.
			objItemChatAc.transform.DOLocalMove (vtPosNhan, duration).OnComplete (delegate {
				Destroy (objItemChatAc.gameObject);
				GameObject objAnim = GetItemChatActionByName(nameAction);
				if (objAnim == null) {
					LoadAssetBundle.LoadPrefab ("prefabs", nameAction, delegate(GameObject objPrefabAnim) {
						objPrefabAnim.name = nameAction;
						objPrefabAnim.SetActive (false);
						instance.ListItemChatAction.Add (objPrefabAnim);
						objAnim = Instantiate (objPrefabAnim);
						objAnim.SetActive (true);
						// The receiver can be destroyed while the icon is in flight or the prefab
						// is loading. In that case the clone is destroyed and nothing plays.
						if (plNhan == null) {
							Destroy (objAnim);
							return;
						}
						objAnim.transform.SetParent (plNhan.parent);
						objAnim.name = nameAction;
						objAnim.transform.localScale = Vector3.one;
						objAnim.transform.localPosition = vtPosNhan;
						objAnim.transform.SetAsLastSibling ();
						// Plays the "animation" track once, and destroys the clone one second
						// after it completes.
						objAnim.GetComponent<SkeletonGraphic> ().AnimationState.SetAnimation (0, "animation", false).Complete += delegate(TrackEntry x) {
							Destroy(objAnim, 1.0f);
						};

					SoundControl.instance.PlaySound(nameSound);
				});
				} else {
					if (plNhan == null) {
						Destroy (objAnim);
						return;
					}
					objAnim.SetActive (true);
					objAnim.transform.SetParent (plNhan.parent);
					objAnim.name = nameAction;
					objAnim.transform.localScale = Vector3.one;
					objAnim.transform.localPosition = vtPosNhan;
					objAnim.transform.SetAsLastSibling ();
					objAnim.GetComponent<SkeletonGraphic> ().AnimationState.SetAnimation (0, "animation", false).Complete += delegate(TrackEntry x) {
						Destroy(objAnim, 1.0f);
					};
					SoundControl.instance.PlaySound(nameSound);
				}
			});
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }
	#endregion

	/// <summary>
	/// Returns true, meaning suppress, only when isSoMoSo or isCoarode is false and the lowercased
	/// text contains any strRE phrase. For example, a message with "SMS" lowercases to "sms" and
	/// matches. When both flags are true, nothing is filtered.
	/// </summary>
	bool IsShowAlertWithString(string str_input){
		bool isShow = false;
		if (!AppConfig.GameConfig.isSoMoSo || !AppConfig.GameConfig.isCoarode) {
			for (int i = 0; i < strRE.Length; i++) {
				if (str_input.ToLower ().Contains (strRE [i])) {
					isShow = true;
					break;
				}
			}
		}
		return isShow;
	}

	//Push One Signal
	public void PushOneSignal(){
		// Tags the OneSignal user with device, version, publisher and account values. Numbers are
		// turned into strings by appending "", and gameport is always "5200".
		Dictionary<string, string> dicTag = new Dictionary<string, string>();
		dicTag.Add("deviceid",SystemInfo.deviceUniqueIdentifier);
		dicTag.Add("version",Application.version);
		dicTag.Add("publisher",AppConfig.GameConfig.PUBLISHER);

		dicTag.Add("username",AppConfig.ClientConfig.UserInfo.UNAME);
		dicTag.Add("uservip",AppConfig.ClientConfig.UserInfo.LEVEL + "");
		dicTag.Add("userid",AppConfig.ClientConfig.UserInfo.USER_ID + "");
		dicTag.Add("usergold",AppConfig.ClientConfig.UserInfo.CASH_SILVER + "");
		dicTag.Add("gameport",5200 + "");
		dicTag.Add("userlq",AppConfig.ClientConfig.UserInfo.USER_LQ + "");

        Debug.LogError("==============KeyOneSignal: "+ AppConfig.ClientConfig.UserInfo.UNAME);

        OneSignal.SendTags(dicTag);
	}

    public static void QuitApp()
    {
        // Kill ends the process immediately, so the Application.Quit call after it is not expected
        // to run.
        System.Diagnostics.Process.GetCurrentProcess().Kill();
        Application.Quit();
    }
}
