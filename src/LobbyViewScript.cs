/*
 * Drives the lobby screen: it fills in the player's name, level stars, money, mail badges and
 * avatar from the shared AppConfig state, then builds one tile per allowed game. Startup unloads
 * the other scenes and defers the info, game list and mail-badge setup by a frame through
 * coroutines. Server replies arrive through methods tagged with HandleUpdateEvent, which refresh
 * the same AppConfig values and UI. Avatar downloads go through the shared www field, which Update
 * polls each frame until the request fails or finishes. Login and logout retry the connection up
 * to four times, one second apart, before showing a retry dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Interface;
using Us.Mobile.Utilites;


public class LobbyViewScript : BaseAppScript
{
  

    /// <summary>
    /// Set in InitGameScriptInAwake so other screens and the lobby-scene callbacks can reach the
    /// live lobby.
    /// </summary>
    public static LobbyViewScript instance;

    [SerializeField] private Text txt_name, txt_vip, txt_num_mail, chipTxt, goldTxt;
    [SerializeField] private Slider slider_level;
    [SerializeField] private GameObject objListGame;
    [SerializeField] private RawImage img_avata;
    [SerializeField] private Image[] img_star;
    [SerializeField] private GameObject objNumberMailBanh;
    [SerializeField] private GameObject objDoThu;
    [SerializeField] private GameObject objLogo;
    [SerializeField] private GameObject objBanh;
    /// <summary>
    /// Pending avatar download; UpdateAvata starts it, and Update consumes and clears it, so only
    /// one request is tracked at a time.
    /// </summary>
    private WWW www;
    [SerializeField] private Text txt_info_ver;
    /// <summary>
    /// Seconds the mouse or touch has been held down; after 5 the version text is revealed.
    /// </summary>
    private float timeDownPlus;
    private bool isShowInfo;
    [SerializeField] private Sprite[] stars;
    /// <summary>
    /// Blocks repeated game taps until a login reply (HandleLogin) or the offline branch clears it.
    /// </summary>
    private bool isClickingItemGame;
    /// <summary>
    /// Reconnect attempt counters for logout and login; each path gives up at 4 and resets to 0.
    /// </summary>
    private int countLogout, countReconnect1;
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override IController CreateController()
    {
        return new LobbyController(this);
    }

    protected override void InitGameScriptInStart()
    {
        // Other scenes are unloaded first so the lobby is the only active view; the three setup
        // coroutines then each wait one frame before running.
        base.InitGameScriptInStart();
        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");
        GameControl.instance.UnloadSubScene();
        StartCoroutine(CallUpdateSoMailConLaiTrongNganHang());
        StartCoroutine(CallSetInfo());
        StartCoroutine(CallLoadGame());
        // Kept hidden until a 5-second long press (see Update) switches this text on.
        txt_info_ver.text =
            string.Format("Ver: {0}  Ref:  {1}\nDis_Id: {2}  Package: {3}", Application.version, AppConfig.GameConfig.PUBLISHER, AppConfig.ClientConfig.UserInfo.DIS_ID, Application.identifier);
        SocketIOController.instance.OnRegInfo();
        
    }

    IEnumerator UpdateConfig()
    {
        // Resets the retry counter before starting the config update at step 0.
        yield return new WaitForEndOfFrame();
        GameControl.instance.countUpdateConfig = 0;
        StartCoroutine(GameControl.instance.UpdateConfig(0));
    }
    void Update()
    {
        // Polls the avatar request started by UpdateAvata; on error the default bundle texture is
        // shown instead.
        if (www != null)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                www = null;
                LoadAssetBundle.LoadTexture(img_avata, "ui", "avata_normal_in_game");
                return;
            }
            else
            {
                if (www.isDone)
                {
                    // The downloaded picture is turned into a circular texture (parameters 180,
                    // 180, 90, 90, 90) before caching.
                    var textureCircle = GameControl.instance.CalculateCircleTexture(www.texture, 180, 180 ,90,90,90);
                    
                    // An AVATAR_ID of zero or less means the Facebook picture; otherwise ID n
                    // caches into ListAvata[n - 1], so ID 3 fills slot 2. int.Parse throws if the
                    // ID is not numeric.
                    if (int.Parse(AppConfig.ClientConfig.UserInfo.AVATAR_ID) <= 0)
                    {
                        AppConfig.GameConfig.AvataFacebook = textureCircle;
                    }
                    else
                    {
                        AppConfig.GameConfig.ListAvata[int.Parse(AppConfig.ClientConfig.UserInfo.AVATAR_ID) - 1] = textureCircle;
                    }
                    img_avata.texture = textureCircle;
                    www.Dispose();
                    www = null;
                }
            }
        }

        // Long press: pressing starts the timer, releasing resets it, and 5 seconds of continuous
        // hold shows the version and ID text.
        if (Input.GetMouseButtonDown(0))
        {
            isShowInfo = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isShowInfo = false;
            timeDownPlus = 0;
        }
        if (isShowInfo)
        {
            timeDownPlus+=Time.deltaTime;
            if (timeDownPlus >= 5)
            {
                isShowInfo = false;
                timeDownPlus = 0;
                txt_info_ver.gameObject.SetActive(true);
            }
        }
    }

    IEnumerator CallSetInfo()
    {
        yield return new WaitForEndOfFrame();
        SetInfo();
    }
    public void SetInfo()
    {
        // The two flags pick which lobby buttons are visible; objLogo is shown exactly when
        // objDoThu is hidden.
        objDoThu.SetActive(AppConfig.GameConfig.isDoTh);
        objLogo.SetActive(!AppConfig.GameConfig.isDoTh);
        objBanh.SetActive(AppConfig.GameConfig.isNgaHa);
        txt_name.text = AppConfig.ClientConfig.UserInfo.UNAME;

        txt_vip.text = "V" + AppConfig.ClientConfig.UserInfo.LEVEL;
        SetTextNumMail();

        // All stars are hidden first so a lower level after a refresh leaves no leftover stars.
        for (int i = 0; i < img_star.Length; i++)
        {
            img_star[i].gameObject.SetActive(false);
        }
        slider_level.maxValue = 100;
        slider_level.value = AppConfig.ClientConfig.UserInfo.LEVEL_PERCENT;
        // Above level 10 every star uses the first sprite.
        if (AppConfig.ClientConfig.UserInfo.LEVEL > 10)
        {
            for (int i = 0; i < img_star.Length; i++)
            {
                img_star[i].sprite = stars[0];
                img_star[i].gameObject.SetActive(true);
            }
        }
        else if (AppConfig.ClientConfig.UserInfo.LEVEL > 0)
        {
            // Each two levels fill one star with the first sprite, and an odd level adds one star
            // with the second sprite; level 5 gives two full stars plus a second-sprite star at
            // index 2. The bounds check keeps that extra star inside the array.
            var maxStar = AppConfig.ClientConfig.UserInfo.LEVEL / 2;
            var numberYellowStar = AppConfig.ClientConfig.UserInfo.LEVEL % 2;
            for (var i = 0; i < img_star.Length; i++)
            {
                if (i < maxStar)
                {
                    img_star[i].sprite = stars[0];
                    img_star[i].gameObject.SetActive(true);
                }
            }
            if (numberYellowStar != 0 && maxStar < img_star.Length)
            {
                img_star[maxStar].sprite = stars[1];
                img_star[maxStar].gameObject.SetActive(true);
            }
        }
        
        // Only the silver balance is written here; goldTxt is not set by this method.
        chipTxt.text = MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
        UpdateAvata();
    }

    public void SetTextNumMail()
    {
        // The badge's parent object is toggled, so a count of zero hides the whole badge, not just
        // the number.
        if (AppConfig.GameConfig.NUM_MAIL > 0)
        {
            txt_num_mail.transform.parent.gameObject.SetActive(true);
            txt_num_mail.text = AppConfig.GameConfig.NUM_MAIL + "";
        }
        else
        {
            txt_num_mail.transform.parent.gameObject.SetActive(false);
        }
    }
  
    #region HANDLE UpdateInfoAfterNotiver

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void UpdateInfo(params object[] parameters)
    {
        SetInfo();
    }

    #endregion

    IEnumerator CallLoadGame()
    {
        yield return new WaitForEndOfFrame();
        PopupAndLoadingScript.instance.ShowLoading();
        // The ItemGame prefab is loaded from the "prefabs" bundle once and cached on
        // PopupAndLoadingScript; later lobby loads reuse the cached object.
        if(PopupAndLoadingScript.instance.objItemGame==null)
        {
            LoadAssetBundle.LoadPrefab("prefabs", "ItemGame", pref =>
            {
                PopupAndLoadingScript.instance.objItemGame = pref;
                StartCoroutine(LoadGame(pref));
            }); 
            Debug.LogError("=======null");
        }
        else
        {
            StartCoroutine(LoadGame(PopupAndLoadingScript.instance.objItemGame));
            Debug.LogError("!!!!!!!=======null");

        }
       
    }
    private IEnumerator LoadGame(GameObject pref)

    {
        
        yield return new WaitForEndOfFrame();
        // The keys are copied into a list before looping because the loop yields between tiles.
        var listKeys = new List<string>(AppConfig.GameConfig.GameIDWithIP.Keys);
        for (var i = 0; i < listKeys.Count; i++)
        {
            // A game is skipped when it is in DisableGame or is not one of the six listed IDs.
            if (AppConfig.GameConfig.DisableGame.Contains(listKeys[i]))
            {
                continue;
            }
            if (!(listKeys[i].Equals("8006") || listKeys[i].Equals("8005") || listKeys[i].Equals("8012")
                || listKeys[i].Equals("8013") || listKeys[i].Equals("8008") || listKeys[i].Equals("8004")))
            {
                continue;
            }
           
            // Each tile is explicitly activated because the prefab itself is deactivated after the
            // loop.
            var objGame = Instantiate(pref);
            objGame.SetActive(true);
            objGame.transform.SetParent(objListGame.transform);
            // Tiles start at scale 0 and grow to full size over 0.2 s, with 0.1 s between tiles
            // for a staggered entrance.
            objGame.transform.localScale=Vector3.zero;
            // The name is the key's index in the full key list, so skipped keys leave gaps in the
            // numbering.
            objGame.name = i + "";
            var id = listKeys[i];
            var ip = AppConfig.GameConfig.GameIDWithIP[listKeys[i]];
            objGame.GetComponent<ItemGame>().UpdateIcon(id, ip);
            objGame.transform.DOScale(1, 0.2f);
            yield return new WaitForSeconds(0.1f);
        }
        pref.SetActive(false);
       PopupAndLoadingScript.instance.HideLoading();
    }
    public void ClickItemGame(string id, string ip)
    {
        // The flag is not cleared on the online path here; it stays set until HandleLogin runs
        // after the server answers.
        if (!isClickingItemGame)
        {
            isClickingItemGame = true;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                PopupAndLoadingScript.instance.HideLoading();
                // The dialog's callback calls this method again, giving a retry once the user
                // confirms.
                PopupAndLoadingScript.instance.messageSytem.OnShow2(AppConfig.ClientConfig.Language.GetText("reconect_disconnect"), () => {

                    ClickItemGame(id,ip);
                });
                isClickingItemGame = false;
                countReconnect1 = 0;
                return;
            }
            var tid = id;
            var tip = ip;
            // Every game connects on port 5200 except ID "8027", which uses 1000.
            var port = 5200;
            if ((tid).Equals("8027"))
                port = 1000;

            Controller.OnHandleUIEvent("SendGameIdRequest", tid, tip, port);
            PopupAndLoadingScript.instance.ShowLoading();
        }
    }
  
  
    #region  logout
    /// <summary>
    /// logout.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    public void SendLogout(params object[] param)
    {
        // When disconnected, the method reconnects and calls itself again after 1 second through
        // IEWaitToSendLogout, up to 4 times.
        if (GameControl.instance.cubeia.isConnected())
        {
            Controller.OnHandleUIEvent("SendLogout");
        }
        else
        {
            if (countLogout < 4)
            {
                GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
                StartCoroutine(IEWaitToSendLogout());

                countLogout++;
            }
            else
            {
                StopCoroutine(IEWaitConnect());
                countLogout = 0;
                PopupAndLoadingScript.instance.HideLoading();
                if (PopupAndLoadingScript.instance.messageSytem != null)
                {
                    // After four failed attempts the counter resets, and confirming the dialog
                    // resumes through the login retry path (IEWaitConnect), not the logout path.
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("reconect_retry"), () =>
                    {
                        StartCoroutine(IEWaitConnect());
                    });
                }
            }
        }
    }

    /// <summary>
    /// Chờ gửi lại yêu cầu log out...
    /// </summary>
    /// <returns></returns>
    IEnumerator IEWaitToSendLogout()
    {
        yield return new WaitForSeconds(1.0f);
        SendLogout();
    }
    #endregion

    #region login
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    public void SendLoginRequest(params object[] param)
    {
        // The optional first parameter is a delay in seconds and must be a boxed int, or the cast
        // throws; no parameter means no delay.
        int time = param != null && param.Length > 0 ? (int)param[0] : 0;
        StartCoroutine(IeSendLogin(time));
    }

    IEnumerator IeSendLogin(float time)
    {
        
        yield return new WaitForSeconds(time);
        if (GameControl.instance.cubeia.isConnected())
        {
            Controller.OnHandleUIEvent("SendLoginRequest");

            PopupAndLoadingScript.instance.ShowLoading();
            StopCoroutine(IEWaitConnect());
            // A successful send resets the retry counter so a later disconnect gets four fresh
            // attempts.
            countReconnect1 = 0;
        }
        else
        {
            if (countReconnect1 < 4)
            {
                // Each failed check reconnects and schedules IEWaitConnect, which calls
                // SendLoginRequest with no delay 1 second later.
                GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
                StartCoroutine(IEWaitConnect());
                countReconnect1++;
            }
            else
            {
                StopCoroutine(IEWaitConnect());
                countReconnect1 = 0;
               PopupAndLoadingScript.instance.HideLoading();
                if (PopupAndLoadingScript.instance.messageSytem != null)
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("reconect_retry"), () =>
                    {
                        StartCoroutine(IEWaitConnect());
                    });
                }
                yield break;
            }
        }
    }
    IEnumerator IEWaitConnect()
    {
        yield return new WaitForSeconds(1.0f);
        // Called without parameters, so IeSendLogin runs with a zero delay.
        SendLoginRequest();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleLogin(params object[] parameters)
    {
        StartCoroutine(IeHandleLogin());
       
    }

    IEnumerator IeHandleLogin()
    {
        // The 1-second wait before re-enabling game taps keeps a quick second tap from sending
        // another game request right after login.
        yield return new WaitForSeconds(1f);
        isClickingItemGame = false;

    }
    #endregion
    public void LogoutRequest()
    {
        Controller.OnHandleUIEvent("LoadSceneLogin");
        PopupAndLoadingScript.instance.ShowLoading();
    }
    #region logout
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleLogoutResponse(params object[] parameters)
    {
        LoadAssetBundle.LoadScene("login", "login", null);
    }
    #endregion

    #region nhận tiền sau hoàn thành nhiệm vụ
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void UpdateMoney(params object[] parameters)
    {
        // The parameter must be a boxed long. Only positive amounts change the balance, but the
        // popup and label refresh run for any value.
        long moneyTotal = (long)parameters[0];
      
        if (moneyTotal > 0)
        {
            AppConfig.ClientConfig.UserInfo.CASH_SILVER += moneyTotal;
            if (BanhViewScript.instance != null)
            {
                BanhViewScript.instance.UpdateItemNhanGold();
            }
        }
        PopupAndLoadingScript.instance.messageSytem.OnShow(string.Format(AppConfig.ClientConfig.Language.GetText("popup_nhan_tien"), MoneyHelper.FormatMoneyNormal(moneyTotal)));
        UpdateUIMoney();
    }

    public void UpdateUIMoney()
    {
        chipTxt.text = MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
    }
    #endregion

    #region UpdateMoneyAfterChuyenGold
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void UpdateMoneyAfterChuyenGold(params object[] parameters)
    {
        // Only positive amounts are subtracted; zero or negative values leave the balance and
        // label unchanged.
        long moneyTru = (long)parameters[0];
        if (moneyTru > 0)
        {
            AppConfig.ClientConfig.UserInfo.CASH_SILVER -= moneyTru;
            chipTxt.text = MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
            if (BanhViewScript.instance != null)
            {
                BanhViewScript.instance.Reset();
            }
        }
    }
    #endregion

    #region Update name
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void UpdateName(params object[] parameters)
    {
        string name = (string)parameters[0];
        // The success popup and update only happen when the name really changed; the loading
        // overlay is hidden either way.
        if (!name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_doiten_thanhcong"));
            AppConfig.ClientConfig.UserInfo.UNAME = name;
            txt_name.text = AppConfig.ClientConfig.UserInfo.UNAME;
        }
        PopupAndLoadingScript.instance.HideLoading();
    }
    #endregion

    #region update avata

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void UpdateAvata(params object[] parameters)
    {
        // Same ID rule as in Update: a positive ID reads ListAvata[ID - 1], otherwise the Facebook
        // cache. A cached texture is shown at once; a missing one starts a download that Update
        // finishes.
        int avataID = int.Parse(AppConfig.ClientConfig.UserInfo.AVATAR_ID);
        if (avataID > 0)
        {
            if (AppConfig.GameConfig.ListAvata[avataID - 1] != null)
            {
                img_avata.texture = AppConfig.GameConfig.ListAvata[avataID - 1];
            }
            else
            {
                www = new WWW(Utils.buildAvatar(AppConfig.ClientConfig.UserInfo.AVATAR_ID));

            }
        }
        else
        {
            
            if (AppConfig.GameConfig.AvataFacebook != null)
            {
                img_avata.texture = AppConfig.GameConfig.AvataFacebook;
            }
            else
            {
                www = new WWW(Utils.buildFBAvatar(AppConfig.ClientConfig.UserInfo.FACEBOOK_ID));
               
            }
        }
    }

    /// <summary>
    /// Waits on the same www request instead of polling in Update. On error it shows the default
    /// texture and restarts itself, but with www now null the restarted run returns at once.
    /// </summary>
    IEnumerator YieldLoadAvatar(bool isfb, int index)
    {
        yield return new WaitForEndOfFrame();
       if(www!=null)
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
               www = null;
                LoadAssetBundle.LoadTexture(img_avata, "ui", "avata_normal_in_game");           
                StartCoroutine(YieldLoadAvatar(isfb, index));
            }
            else
            {
                if (www.isDone)
                {
                    var textureCircle = GameControl.instance.CalculateCircleTexture(www.texture, 180, 180, 90, 90, 90);
                    if (isfb)
                    {
                        AppConfig.GameConfig.AvataFacebook = textureCircle;
                    }
                    else
                    {
                        // Same ID-to-slot mapping as UpdateAvata: index n fills ListAvata[n - 1].
                        AppConfig.GameConfig.ListAvata[index - 1] = textureCircle;
                    }
                    img_avata.texture = textureCircle;
                    www.Dispose();
                    www = null;
                }
            }
        }
        
    }
    #endregion

    //HÀM XỬ LÝ CÁC BUTON VIEW LOBBY
    public void OnClickMenu()
    {
        LoadAssetBundle.LoadScene("setting", "setting", null);
    }
   
    public void ClickMail()
    {
        LoadAssetBundle.LoadScene("mail", "mail", null);
    }
    public void ClickBanh()
    {
       
        LoadAssetBundle.LoadScene("banh", "banh", () =>
        {
            // InitBanh is started only after the scene has loaded, when BanhViewScript.instance
            // has been set.
            StartCoroutine(BanhViewScript.instance.InitBanh());
        });
    }

    public void ClickVuaBai()
    {
        LoadAssetBundle.LoadScene("vuabai", "vuabai", null);
    }

    public void OnClickDoThu()
    {
        // Guarded by the same flag that shows the objDoThu button in SetInfo.
        if (!AppConfig.GameConfig.isDoTh)
        {
            return;
        }
        LoadAssetBundle.LoadScene("dothu", "dothu", null);
    }
    public void ClickNapThe()
    {
        LoadAssetBundle.LoadScene("poaymoenoto", "poaymoenoto", () =>
        {
        });
    }
    public void ClickGopY()
    {
        LoadAssetBundle.LoadScene("gopy", "gopy", null);
    }

    public void ClickCaNhan()
    {
        LoadAssetBundle.LoadScene("info_player", "info_player", null);
    }

    public void OnClickBanBe()
    {
        Application.OpenURL(AppConfig.LinkFixed.URL_FANPAGE);
    }

    #region JackPot
    public void OnClickHu()
    {
        PopupAndLoadingScript.instance.ShowLoading();
        // If the history scene is already loaded, the existing scene is shown again and loading
        // hides on completion; otherwise the data is requested and ShowHistoryJackpot opens the
        // scene when the reply arrives.
        if (SceneManager.GetSceneByName("history_hu").isLoaded)
        {
            LoadAssetBundle.LoadScene("history_hu", "history_hu", PopupAndLoadingScript.instance.HideLoading);
        }
        else
        {
            Controller.OnHandleUIEvent("SendJackPotRequest");
        }
    }
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowHistoryJackpot(params object[] para)
    {
        // The reply's first parameter must be an ItemJackPotData array; it is handed to the
        // history screen after its scene loads.
        ItemJackPotData[] items = (ItemJackPotData[])para[0];

        LoadAssetBundle.LoadScene("history_hu", "history_hu", () =>
        {
            PopupAndLoadingScript.instance.HideLoading();
            HistoryHuViewScript.instance.JackPotHistory(items);
        });
    }
    #endregion

    IEnumerator CallUpdateSoMailConLaiTrongNganHang()
    {
        yield return new WaitForEndOfFrame();
        UpdateSoMailConLaiTrongNganHang();
    }
    public void UpdateSoMailConLaiTrongNganHang()
    {

        // Only whether the count is positive matters here; the number itself is not displayed.
        var number = GameControl.instance.numberMailInBanh;

        if (number > 0)
        {
            objNumberMailBanh.SetActive(true);
        }
        else
        {
            objNumberMailBanh.SetActive(false);
        }

       
    }
}
