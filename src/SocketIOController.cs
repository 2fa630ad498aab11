/*
 * Keeps one Socket.IO connection to the tracking URL from the app config. It sends analytics
 * events built from AppConfig user and game data: device registration, scene changes, load and
 * login timings, payments and finished games. Init must create the socket before Start runs,
 * because Start attaches the event and error handlers to it. Incoming pushes arrive on the
 * socket's thread and are only queued there. Update drains the queue on the main thread into
 * HandleNoti, which either fills GameControl's news list and loads the news scene, or shows an
 * alert. Close tears the connection down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quobject.SocketIoClientDotNet.Client;
using Quobject.EngineIoClientDotNet.ComponentEmitter;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;

public class SocketIOController : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake, so the last controller created is the one other code reaches.
    /// </summary>
    public static SocketIOController instance;

    /// <summary>
    /// Timestamps set by other code. OnLoginSuccess and OnLoginFail subtract them from
    /// Time.realtimeSinceStartup, so they must come from that same clock for the durations to be in
    /// seconds.
    /// </summary>
    public float timeSendLoginPackage = 0;
    public float timeReceiveLoginSuccess = 0;
    public float timeSendSelectG = 0;
    /// <summary>
    /// Null until Init runs, and every emit and Close dereferences it.
    /// </summary>
    private Quobject.SocketIoClientDotNet.Client.Socket _socket;


    private void Awake()
    {
        instance = this;
        // Keeps the object, its socket and its queue alive across scene loads, so tracking
        // continues while scenes change.
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Depends on Init having run earlier, since _socket is only assigned there.
        _socket.On("event", OnEventIO);
        _socket.On("error", OnErrorIO);
    }

    public void Init()
    {
        _socket = Quobject.SocketIoClientDotNet.Client.IO.Socket(AppConfig.LinkFixed.URL_TRACKING);
    }

    /// <summary>
    /// Runs on the socket's thread. It only logs and queues the payload text, so parsing and all
    /// Unity calls happen later in Update.
    /// </summary>
    private void OnEventIO(object data)
    {
        Debug.LogError("1.============OnEventIO:   " + data.ToString());
        events.Enqueue(data.ToString());
    }

    // Socket events arrive on the socket's thread; the news and notices they carry are shown on the main thread.
    readonly System.Collections.Concurrent.ConcurrentQueue<string> events = new System.Collections.Concurrent.ConcurrentQueue<string>();

    /// <summary>
    /// Drains every queued event each frame, in arrival order. If HandleNoti throws, the loop stops
    /// for this frame and the remaining items wait for the next one; the failing item has already
    /// been removed.
    /// </summary>
    private void Update()
    {
        while (events.TryDequeue(out string data)) HandleNoti(data);
    }

    private void OnErrorIO(object data)
    {
        Debug.LogError("2.============OnErrorIO:   " + data.ToString());
    }

    /// <summary>
    /// Sends the reginfo event describing the device and app, always with scene_name LOGIN_VIEW.
    /// Player fields are added only when a user name is set. In that case CURRENT_GAME_ID is parsed
    /// as an int, so a non-numeric value throws before anything is emitted.
    /// </summary>
    public void OnRegInfo()
    {
        JObject obj = new JObject();
        obj["disid"] = AppConfig.ClientConfig.UserInfo.DIS_ID;
        obj["bundle"] = Application.identifier;
        obj["app_version"] = "4.63";
        obj["operator"] = 1001;
        obj["did"] = SystemInfo.deviceUniqueIdentifier;
        obj["provider"] = "truemoney";
        obj["device_OS"] = Application.platform.ToString();
        obj["device_OS_version"] = SystemInfo.operatingSystem;

        if (!string.IsNullOrEmpty(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            obj["username"] = AppConfig.ClientConfig.UserInfo.UNAME;
            obj["userid"] = AppConfig.ClientConfig.UserInfo.USER_ID;
            obj["logged_in_game_host"] = AppConfig.GameConfig.IP;
            obj["gameid"] = int.Parse(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID);
            obj["ag"] = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
            obj["vip"] = AppConfig.ClientConfig.UserInfo.LEVEL;
            obj["lq"] = AppConfig.ClientConfig.UserInfo.USER_LQ;
            obj["dm"] = 0;
        }
        obj["scene_name"] = "LOGIN_VIEW";

        _socket.Emit("reginfo", obj.ToString());
        Debug.LogError("LOG TRACKING EVENT CONNECT ====> " + obj.ToString());
    }

    /// <summary>
    /// Sends changeScene only when UNAME is not null, so unlike OnRegInfo an empty name still
    /// sends. Here gameid goes out as the raw string.
    /// </summary>
    public void OnChangeScene(string sceneName, bool isSubScene = false)
    {
        JObject obj = new JObject();
        if (AppConfig.ClientConfig.UserInfo.UNAME != null)
        {
            obj["username"] = AppConfig.ClientConfig.UserInfo.UNAME;
            obj["userid"] = AppConfig.ClientConfig.UserInfo.USER_ID;
            obj["logged_in_game_host"] = AppConfig.GameConfig.IP;
            obj["gameid"] = AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID;
            obj["ag"] = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
            obj["vip"] = AppConfig.ClientConfig.UserInfo.LEVEL;
            obj["lq"] = AppConfig.ClientConfig.UserInfo.USER_LQ;
            obj["dm"] = 0;

            obj["provider"] = "truemoney";
            obj["operator"] = 1001;

            // The checks run in sequence and Equals is case-sensitive, so a mapped name is never
            // mapped twice. For example, "room" becomes "LOBBY", which fails the later "lobby"
            // check and is sent as LOBBY. Names that match no check are sent unchanged.
            if (sceneName.Equals("login"))
            {
                sceneName = "LOGIN_VIEW";
            }

            if (sceneName.Equals("room"))
            {
                sceneName = "LOBBY";
            }

            if (sceneName.Equals("lobby"))
            {
                sceneName = "GAMELIST_VIEW";
            }

            if (sceneName.Equals("lieng") || sceneName.Equals("mini_dice") || sceneName.Equals("maubinh") || sceneName.Equals("poker") || sceneName.Equals("sam") || sceneName.Equals("tala") || sceneName.Equals("tlmn") || sceneName.Equals("xito") || sceneName.Equals("xocdia"))
            {
                // For a game name, a sub-scene keeps its own name ("poker" is sent as poker),
                // while the main game scene is reported as GAME_VIEW.
                if (!isSubScene)
                {
                    sceneName = "GAME_VIEW";
                }
            }
            obj["scene_name"] = sceneName;
            _socket.Emit("changeScene", obj.ToString());
            Debug.LogError("LOG TRACKING EVENT CHANGE SCENE ===> " + obj.ToString());
        }
    }

    /// <summary>
    /// Emits a generic Event message whose d field is the caller's time.
    /// </summary>
    public void OnPayMentSuccessEvent(float time, string type, long amoun)
    {
        JObject obj = new JObject();
        obj["event"] = "'payment_success'";
        obj["type"] = 1;
        obj["amount"] = 1;
        obj["d"] = time;
        _socket.Emit("Event", obj.ToString());
        Debug.LogError("TRACKING PAYMENT ===> " + obj.ToString());
    }

    /// <summary>
    /// Reports how long config loading took, with the caller's time as d.
    /// </summary>
    public void OnLoadConfig(float time)
    {
        JObject obj = new JObject();
        obj["event"] = "load_config";
        obj["d"] = time;
        _socket.Emit("Event", obj.ToString());
        Debug.LogError("LOAD CONFIG DURATION ===> " + obj.ToString());
    }

    public void OnLoginSuccess()
    {
        // d1 is the time between sending the login package and receiving success, so both fields
        // must already be set by the caller.
        float d1 = timeReceiveLoginSuccess - timeSendLoginPackage;
        // d2 is capped at 5. With timeSendSelectG at 10.0 and the clock at 17.2, the 7.2 becomes
        // 5. A negative value is not clamped.
        float d2 = Time.realtimeSinceStartup - timeSendSelectG;
        if (d2 > 5)
        {
            d2 = 5;
        }

        JObject obj = new JObject();
        obj["event"] = "login_success";
        obj["d1"] = d1;
        obj["d2"] = d2;
        _socket.Emit("Event", obj.ToString());
        Debug.LogError("TRACK LOGIN SUCCESS ===> " + obj.ToString());
    }

    /// <summary>
    /// Reports a failed login with host, game, user name and error, plus d, the seconds from
    /// sending the login package until now.
    /// </summary>
    public void OnLoginFail(string errorCode, string msg)
    {
        JObject obj = new JObject();
        obj["event"] = "login_failed";
        obj["host"] = AppConfig.GameConfig.IP;
        obj["gameid"] = AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID;
        obj["username"] = AppConfig.ClientConfig.UserInfo.UNAME;
        obj["errorcode"] = errorCode;
        obj["errormsg"] = msg;

        float d = Time.realtimeSinceStartup - timeSendLoginPackage;
        obj["d"] = d;
        _socket.Emit("Event", obj.ToString());
        Debug.LogError("TRACK LOGIN FAIL ====> " + obj.ToString());
    }

    /// <summary>
    /// Emits a finish event carrying the user name and VIP level.
    /// </summary>
    public void OnFinishGame(string errorCode, string msg)
    {
        JObject obj = new JObject();
        obj["event"] = "finish";
        obj["player"] = AppConfig.ClientConfig.UserInfo.UNAME;
        obj["vip"] = AppConfig.ClientConfig.UserInfo.LEVEL;
        _socket.Emit("Event", obj.ToString());
        Debug.LogError("TRACK LOGIN FAIL ====> " + obj.ToString());
    }
    /// <summary>
    /// Called from Update on the main thread. The payload must be a JSON object with an event key.
    /// "news" builds popup data for the news scene, "notify" shows its data as an alert, and any
    /// other event is ignored.
    /// </summary>
    public void HandleNoti(string strData)
    {
        JObject jObj = JObject.Parse(strData);
        List<NotiViewDataNew> listTmp = new List<NotiViewDataNew>();
        // An event key that is present but empty ends handling here.
        if (string.IsNullOrEmpty(jObj["event"].ToString()) == true)
        {
            return;
        }
        string evt = jObj["event"].ToString();
        if (evt.Equals("news") == true)
        {
            // chi hien thi news trong lobby
            if (string.IsNullOrEmpty(jObj["data"].ToString()) == true)
            {
                return;
            }
            // News is shown only while the lobby, the room or one other named scene is loaded.
            // Otherwise the message is dropped, not kept for later.
            if (!SceneManager.GetSceneByName("lobby").isLoaded)
            {
                if (!SceneManager.GetSceneByName("room").isLoaded)
                {
                    if (!SceneManager.GetSceneByName("poaymoenoto").isLoaded) return;
                }
            }
            // data is itself a JSON array of news items, and each item becomes one
            // NotiViewDataNew.
            JArray jArr = JArray.Parse(jObj["data"].ToString());
            for (int i = 0; i < jArr.Count; i++)
            {
                NotiViewDataNew dataNew = new NotiViewDataNew();
                JObject jObjNewData = JObject.Parse(jArr[i].ToString());
                // Both type and arrButton must be non-empty. This return, like the type check
                // below, ends the whole handler, so items already collected in listTmp are never
                // published.
                if (string.IsNullOrEmpty(jObjNewData["type"].ToString()) == true || string.IsNullOrEmpty(jObjNewData["arrButton"].ToString()) == true)
                {
                    return;
                }
                dataNew.type = int.Parse(jObjNewData["type"].ToString());

                // chi chap nhan type = 20
                if (dataNew.type != 20)
                {
                    return;
                }

                if (string.IsNullOrEmpty(jObjNewData["_id"].ToString()) == false)
                {
                    dataNew.idPack = jObjNewData["_id"].ToString();
                }
                // allowClose, url and the two-element posButtonClose array are read without
                // presence checks, so each item must carry them, and allowClose must parse as a
                // bool.
                dataNew.allowClose = bool.Parse(jObjNewData["allowClose"].ToString());
                dataNew.url = jObjNewData["url"].ToString();
                dataNew.posButtonClose.x = float.Parse(jObjNewData["posButtonClose"][0].ToString());
                dataNew.posButtonClose.y = float.Parse(jObjNewData["posButtonClose"][1].ToString());
                JArray jArrButton = JArray.Parse(jObjNewData["arrButton"].ToString());
                // Each button starts as a fresh NotiViewButton, so fields absent from the JSON
                // keep that object's defaults.
                dataNew.arrButton = new List<NotiViewButton>();
                for (int j = 0; j < jArrButton.Count; j++)
                {
                    NotiViewButton button = new NotiViewButton();
                    JObject jObjButton = JObject.Parse(jArrButton[j].ToString());
                    // Each optional button field is read through the indexer; a missing key or an
                    // empty value is skipped.
                    if (string.IsNullOrEmpty(jObjButton["type"]?.ToString()) == false)
                    {
                        button.type = jObjButton["type"].ToString();
                    }
                    // pos, like size further down, is read as an [x, y] pair of floats.
                    if (string.IsNullOrEmpty(jObjButton["pos"]?.ToString()) == false)
                    {
                        button.pos.x = float.Parse(jObjButton["pos"][0].ToString());
                        button.pos.y = float.Parse(jObjButton["pos"][1].ToString());
                    }
                    if (string.IsNullOrEmpty(jObjButton["showTextButton"]?.ToString()) == false)
                    {
                        button.showTextButton = bool.Parse(jObjButton["showTextButton"].ToString());
                    }
                    if (string.IsNullOrEmpty(jObjButton["btn"]?.ToString()) == false)
                    {
                        button.urlButton = jObjButton["btn"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["isClose"]?.ToString()) == false)
                    {
                        button.isClose = bool.Parse(jObjButton["isClose"].ToString());
                    }
                    if (string.IsNullOrEmpty(jObjButton["amount"]?.ToString()) == false)
                    {
                        button.amount = jObjButton["amount"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["itemID"]?.ToString()) == false)
                    {
                        button.itemID = jObjButton["itemID"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["value"]?.ToString()) == false)
                    {
                        button.value = jObjButton["value"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["cost"]?.ToString()) == false)
                    {
                        button.cost = jObjButton["cost"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["bonus"]?.ToString()) == false)
                    {
                        button.bonus = jObjButton["bonus"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["suggestBet"]?.ToString()) == false)
                    {
                        button.suggestBet = int.Parse(jObjButton["suggestBet"].ToString());
                    }
                    if (string.IsNullOrEmpty(jObjButton["arrSms"]?.ToString()) == false)
                    {
                        // Each arrSms entry becomes one NotiViewButtonSomoso, even when none of
                        // its three fields are present. The JSON key urlBtnSms is stored in
                        // urlBtnSomoso.
                        JArray jArrSomoso = JArray.Parse(jObjButton["arrSms"].ToString());
                        button.arrSomos = new List<NotiViewButtonSomoso>();
                        for (int k = 0; k < jArrSomoso.Count; k++)
                        {
                            NotiViewButtonSomoso somoso = new NotiViewButtonSomoso();
                            if (string.IsNullOrEmpty(jArrSomoso[k]["add"]?.ToString()) == false)
                            {
                                somoso.add = jArrSomoso[k]["add"].ToString();
                            }
                            if (string.IsNullOrEmpty(jArrSomoso[k]["syntax"]?.ToString()) == false)
                            {
                                somoso.syntax = jArrSomoso[k]["syntax"].ToString();
                            }
                            if (string.IsNullOrEmpty(jArrSomoso[k]["urlBtnSms"]?.ToString()) == false)
                            {
                                somoso.urlBtnSomoso = jArrSomoso[k]["urlBtnSms"].ToString();
                            }
                            button.arrSomos.Add(somoso);
                        }
                    }
                    if (string.IsNullOrEmpty(jObjButton["urllink"]?.ToString()) == false)
                    {
                        button.urllink = jObjButton["urllink"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["isFull"]?.ToString()) == false)
                    {
                        button.isFull = bool.Parse(jObjButton["isFull"].ToString());
                    }
                    if (string.IsNullOrEmpty(jObjButton["size"]?.ToString()) == false)
                    {
                        button.size.x = float.Parse(jObjButton["size"][0].ToString());
                        button.size.y = float.Parse(jObjButton["size"][1].ToString());
                    }
                    if (string.IsNullOrEmpty(jObjButton["urlPopupSms"]?.ToString()) == false)
                    {
                        button.urlPopupSomoso = jObjButton["urlPopupSms"].ToString();
                    }
                    if (string.IsNullOrEmpty(jObjButton["styleButton"]?.ToString()) == false)
                    {
                        button.styleButton = int.Parse(jObjButton["styleButton"].ToString());
                    }
                    dataNew.arrButton.Add(button);
                }
                listTmp.Add(dataNew);
            }

            // Only a non-empty list replaces GameControl's news, and the old list is cleared first
            // so the scene sees just this message's items. The callback passed to LoadScene opens
            // the first item with InitData(0).
            if (listTmp.Count > 0)
            {
                GameControl.instance.ListNotiViewDataNew.Clear();
                GameControl.instance.ListNotiViewDataNew.AddRange(listTmp);
                LoadAssetBundle.LoadScene("noti_news", "noti_news", delegate ()
                {
                    NotiNewsViewScript.instance.InitData(0);
                }, 0.01f);
            }
        }
        else if (evt.Equals("notify") == true)
        {
            // notify requires a non-empty data value, which is passed as text to the shared alert
            // popup.
            if (string.IsNullOrEmpty(jObj["data"].ToString()) == true)
            {
                return;
            }
            string data = jObj["data"].ToString();
            PopupAndLoadingScript.instance.alert.SetAlert(data);
        }
    }

    /// <summary>
    /// Removes the manager's listeners and closes it first, then removes the socket's own listeners
    /// before disconnecting and closing it. Like the emit methods, this needs Init to have run.
    /// </summary>
    public void Close()
    {
        _socket.Io().Off();
        _socket.Io().Close();
        _socket.Off();
        _socket.Disconnect();
        _socket.Close();
    }
}
