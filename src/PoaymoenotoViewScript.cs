/*
 * Runs a payment screen with three tabs: card top-up (Coarode), SoMoSo and in-app purchase
 * (InAPe). Start launches Init, which waits for LoadLinkConfig to download a JSON config into
 * DicCardItem, DicSoMoSoItem and ListIAP. Init then shows the tabs that are enabled, wires the
 * toggle listeners and opens the first enabled tab. Each listener passes a list to InitItem, which
 * loads the item prefab once and spawns the items over several frames. The click paths send a card
 * request, a SoMoSo message or a store purchase, and the response handlers refresh the balance
 * shown by UpdateInfo.
 */
using System.Collections;
using System.Collections.Generic;
using Sboy = Newtonsoft.Json;
using JC = Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CompleteProject;
using Styx;
using Us.Mobile.CoreBase;
using Us.Mobile.Utilites;
using Interface;

public class PoaymoenotoViewScript:BaseAppScript
{
	/// <summary>
	/// Set in Awake, so the most recently awakened screen is the one other code reaches through
	/// this field.
	/// </summary>
	public static PoaymoenotoViewScript instance;
    [SerializeField]
    private Text txt_name,chipTxt;
    [SerializeField]
    private RawImage img_avata;
    /// <summary>
    /// Only avatar loading uses this field; LoadLinkConfig and LoadLinkNapThe declare locals with
    /// the same name that hide it.
    /// </summary>
    private WWW www;
    private WWW wwwConfig;

    #region GAMEOBJECT
    [SerializeField]
    private GameObject obj_panel_inape,obj_panel_somoso,obj_panel_card;
    /// <summary>
    /// The prefab template is loaded on first use by InitItem and kept inactive, so only its
    /// activated copies appear.
    /// </summary>
    private GameObject obj_ItemPoaymoenoto=null;
    [SerializeField]
    private Transform tf_coarode,tf_somoso,tf_inape;
    [SerializeField]
    private Toggle tg_coarode_viel,tg_coarode_mbi,tg_coarode_vna,tg_somoso,tg_inape_gg,tg_inape_ios,tg_coarode;
    [SerializeField]
    private InputField ip_seri,ip_mathe;
    [SerializeField]
    private GameObject obj_select_net;
    #endregion


    private const string VIETTHEO = "VIETTEL";
	private const string MBPHON = "MOBIFONE";
	private const string VNPHON = "VINAPHONE";
    /// <summary>
    /// CurrentNetCoarode is set by the card network toggles and sent lowercased as %type%.
    /// CurrentNetSoMoSo selects which DicSoMoSoItem list SendSoMoSo reads.
    /// </summary>
    private string CurrentNetCoarode, CurrentNetSoMoSo;
    private long Cost = 0;
    /// <summary>
    /// Keys are the config's op strings in upper case, matched against VIETTHEO, MBPHON and VNPHON.
    /// A repeated op makes Dictionary.Add throw, which ends parsing in LoadLinkConfig's catch.
    /// </summary>
    private Dictionary<string, List<DataItemPoaymoenote>> DicCardItem = new Dictionary<string, List<DataItemPoaymoenote>>();
    private List<DataItemPoaymoenote> ListIAP = new List<DataItemPoaymoenote>();
    private Dictionary<string, List<DataItemPoaymoenote>> DicSoMoSoItem= new Dictionary<string, List<DataItemPoaymoenote>>();
    /// <summary>
    /// Holds only card items (callback 0), so they can be destroyed when another card network is
    /// picked. SoMoSo and IAP items are not tracked here.
    /// </summary>
    private List<GameObject> listObj = new List<GameObject>();
    /// <summary>
    /// SIM count read once in Init. Only a value of exactly 1 lets OnClickItemSomoso detect the
    /// network by itself.
    /// </summary>
    private int countSim = 0;

    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override IController CreateController()
    {
		return new PoaymoenotoController (this);
    }

    protected override void InitGameScriptInStart()
    {
        StartCoroutine(Init());
	}

    void OnEnable()
    {
        UpdateInfo();
    }

    /// <summary>
    /// On a download error it logs and stops, leaving all three collections empty; Init still goes
    /// on. A parse exception is logged, and entries added before it stay in place.
    /// </summary>
    IEnumerator LoadLinkConfig()
    {
        yield return new WaitForEndOfFrame();
        WWW www = new WWW(AppConfig.LinkFixed.URL_POAYMOENOTO_CONFIG);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Error " + www.error);
            yield break;
        }
        try
        {
            JC.JObject json = JC.JObject.Parse(www.text);
            Debug.LogError(json.ToString());
            // All three arrays are read before any loop runs, so a missing key aborts before any
            // dictionary is filled.
            JC.JArray jarray_cardItems = JC.JArray.Parse(json["card_items"].ToString());
            JC.JArray jarray_iap_items = JC.JArray.Parse(json["iap_items"].ToString());
            JC.JArray jarray_sms_items = JC.JArray.Parse(json["sms_items"].ToString());
            for (int i = 0; i < jarray_cardItems.Count; i++)
            {
                // Each card entry has an op and an items array. Every item needs old, new, value,
                // p, cost and ccost, and value and ccost must parse as numbers.
                string op = jarray_cardItems[i]["op"].ToString();
                JC.JArray jarray_items = JC.JArray.Parse(jarray_cardItems[i]["items"].ToString());
                List<DataItemPoaymoenote> listData = null;
                listData = new List<DataItemPoaymoenote>();
                for (int j = 0; j < jarray_items.Count; j++)
                {
                    DataItemPoaymoenote data = new DataItemPoaymoenote();
                    data.NameNet = op;
                    data.ChipOld = jarray_items[j]["old"].ToString();
                    data.ChipNew = jarray_items[j]["new"].ToString();
                    data.ChipNotFormat = long.Parse(jarray_items[j]["value"].ToString());
                    data.Bonus = jarray_items[j]["p"].ToString();
                    data.Cost = jarray_items[j]["cost"].ToString();
                    data.CCost = long.Parse(jarray_items[j]["ccost"].ToString());
                    listData.Add(data);
                }
                DicCardItem.Add(op.ToUpper(), listData);
            }
            for (int i = 0; i < jarray_sms_items.Count; i++)
            {
                // SoMoSo items carry the card fields plus add (the number to send to) and content
                // (the message template used by SendSoMoSo).
                string op = jarray_sms_items[i]["op"].ToString();
                JC.JArray jarray_items = JC.JArray.Parse(jarray_sms_items[i]["items"].ToString());
                List<DataItemPoaymoenote> listData = null;
                listData = new List<DataItemPoaymoenote>();
                for (int j = 0; j < jarray_items.Count; j++)
                {
                    DataItemPoaymoenote data = new DataItemPoaymoenote();
                    data.NameNet = op;
                    data.ChipOld = jarray_items[j]["old"].ToString();
                    data.ChipNew = jarray_items[j]["new"].ToString();
                    data.ChipNotFormat = long.Parse(jarray_items[j]["value"].ToString());
                    data.Bonus = jarray_items[j]["p"].ToString();
                    data.Cost = jarray_items[j]["cost"].ToString();
                    data.CCost = long.Parse(jarray_items[j]["ccost"].ToString());
                    data.NumberSoMoSo = jarray_items[j]["add"].ToString();
                    data.ContentSoMoSo = jarray_items[j]["content"].ToString();
                    listData.Add(data);
                }
                DicSoMoSoItem.Add(op.ToUpper(), listData);
            }

            List<string> ListIAPID = new List<string>();
            for (int i = 0; i < jarray_iap_items.Count; i++)
            {
                DataItemPoaymoenote data = new DataItemPoaymoenote();
                data.itemId = jarray_iap_items[i]["itemid"].ToString();
                data.Cost = jarray_iap_items[i]["USD"].ToString();
                data.ChipNew = jarray_iap_items[i]["Chip"].ToString();
                data.ChipOld = jarray_iap_items[i]["oldChip"].ToString();
                data.Bonus = jarray_iap_items[i]["plus"].ToString();
                data.ChipNotFormat = long.Parse(jarray_iap_items[i]["value"].ToString());
                data.amount = int.Parse(jarray_iap_items[i]["amount"].ToString());
                data.CCost = int.Parse(jarray_iap_items[i]["ccost"].ToString());
                ListIAP.Add(data);
                ListIAPID.Add(data.itemId);
            }
            // The store is initialized only when at least one IAP id was read.
            if (ListIAPID.Count > 0)
            {
                MuaHang.instance.Initialize(ListIAPID);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }
    
    /// <summary>
    /// Shows the loading overlay until the config is parsed and the UI is wired. The iOS toggle is
    /// always hidden.
    /// </summary>
    IEnumerator Init()
    {
        PopupAndLoadingScript.instance.ShowLoading();
        yield return StartCoroutine(LoadLinkConfig());
        yield return new WaitForEndOfFrame();
        
        tg_somoso.gameObject.SetActive(AppConfig.GameConfig.isSoMoSo);
        tg_coarode.gameObject.SetActive(AppConfig.GameConfig.isCoarode);
        tg_inape_gg.gameObject.SetActive(AppConfig.GameConfig.isInAPe);
        tg_inape_ios.gameObject.SetActive(false);
        tg_inape_gg.onValueChanged.AddListener(OnValueChange_InitInAPe);

		// Read before any SoMoSo item can be clicked.
		countSim = AndroidUtils.GetSimReady(); 
        
		tg_coarode_viel.onValueChanged.AddListener(OnValueChangeCoarode_Viel);
        tg_coarode_mbi.onValueChanged.AddListener(OnValueChangeCoarode_Mbi);
        tg_coarode_vna.onValueChanged.AddListener(OnValueChangeCoarode_Vna);
        
		tg_somoso.onValueChanged.AddListener(OnValueChange_InitSoMoSo);
        // Only one tab opens, chosen in the order Coarode, then SoMoSo, then InAPe, by the config
        // flags.
        if (AppConfig.GameConfig.isCoarode)
        {
            OpenCardDefault();
        }
        else if (AppConfig.GameConfig.isSoMoSo)
        {
            OpenSomosoDefault();
        }
        else if (AppConfig.GameConfig.isInAPe)
        {
            // Turning the toggle on fires OnValueChange_InitInAPe, which was registered earlier in
            // Init, and that builds the IAP list.
            tg_inape_gg.isOn = true;
            obj_panel_inape.SetActive(true);
        }
        PopupAndLoadingScript.instance.HideLoading();
    }

    /// <summary>
    /// Calls the VIETTHEO handler directly, without touching tg_coarode_viel, so the VIETTHEO card
    /// list is built whatever that toggle's current state is.
    /// </summary>
    public void OpenCardDefault()
    {
        tg_coarode.isOn = true;
        obj_panel_card.SetActive(true);
        OnValueChangeCoarode_Viel(true);
    }
    
    public void OpenSomosoDefault()
    {
        // Turning the tab on builds the list through its listener; a tab already on fires nothing.
        if (tg_somoso.isOn) OnValueChange_InitSoMoSo(true);
        tg_somoso.isOn = true;
        obj_panel_somoso.SetActive(true);
    }

    public void SetOpenSelectNet()
    {
        obj_select_net.SetActive(true);
    }
    /// <summary>
    /// Runs on every OnEnable, so the name, balance and avatar refresh each time the screen
    /// reopens.
    /// </summary>
    public void UpdateInfo()
    {
        txt_name.text = AppConfig.ClientConfig.UserInfo.UNAME;
        // A balance longer than 9 characters uses the relative format. For example, 1234567890 (10
        // characters) is shown relatively, while 999999999 is shown in full.
        if (AppConfig.ClientConfig.UserInfo.CASH_SILVER.ToString().Length > 9)
        {
            chipTxt.text = MoneyHelper.FormatRelativelyWithoutUnit(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
        }
        else
        {
            chipTxt.text = MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
        }
        // AVATAR_ID 0 means the Facebook avatar. Any other value n uses slot n-1 of the ListAvata
        // cache. A non-numeric id makes int.Parse throw.
        int a = int.Parse(AppConfig.ClientConfig.UserInfo.AVATAR_ID);
        if (a != 0)
        {
            if (AppConfig.GameConfig.ListAvata[a - 1] != null)
            {
                img_avata.texture = AppConfig.GameConfig.ListAvata[a - 1];
            }
            else
            {
                www = new WWW(Utils.buildAvatar(AppConfig.ClientConfig.UserInfo.AVATAR_ID));
                StartCoroutine(YieldLoadAvatar(false, a));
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
                StartCoroutine(YieldLoadAvatar(true, 0));
            }
        }
    }

    /// <summary>
    /// Waits one frame, then waits on the shared www field. On success it crops the texture to a
    /// circle, caches it in the Facebook slot or in ListAvata[index-1] so later UpdateInfo calls
    /// skip the download, and shows it.
    /// </summary>
    IEnumerator YieldLoadAvatar(bool isfb, int index)
    {
        yield return new WaitForEndOfFrame();
        if (www != null)
        {
            yield return www;
            // On error it disposes the request, clears the field and shows the default texture.
            // The restarted coroutine then finds www null and ends.
            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                www = null;
                LoadAssetBundle.LoadTexture(img_avata, "ui", "avata_normal_in_game", null, null);
                StartCoroutine(YieldLoadAvatar(isfb, index));
                yield break;
            }
            if (www.isDone)
            {
                Texture2D a = GameControl.instance.CalculateCircleTexture(www.texture, 180, 180, 90f, 90f, 90f);
                if (isfb)
                {
                    AppConfig.GameConfig.AvataFacebook = a;
                }
                else
                {
                    AppConfig.GameConfig.ListAvata[index - 1] = a;
                }
                img_avata.texture = a;
                www.Dispose();
                www = null;
            }
        }
    }

    //level. Tạo Item Napthe đặt vào vị trí origin trong panel và set data đầu vào cho từng item. Gom chung cả Inape và Napthe
    void InitItem(List<DataItemPoaymoenote> list, Transform parent, int callback=0)
    {
        if (obj_ItemPoaymoenoto == null)
        {
            LoadAssetBundle.LoadPrefab("prefabs","ItemNapThe",(GameObject objPre)=>{
                obj_ItemPoaymoenoto = objPre;
                obj_ItemPoaymoenoto.SetActive(false);
                StartCoroutine(InstantiateItemPayment(list, parent,callback));
            },null);
        }
        else
        {
            StartCoroutine(InstantiateItemPayment(list, parent, callback));
        }
    }
    /// <summary>
    /// callback 0 means card items: earlier card items are destroyed first. 1 means SoMoSo and 2
    /// means IAP; these get click listeners and are not tracked.
    /// </summary>
    IEnumerator InstantiateItemPayment(List<DataItemPoaymoenote> list,Transform parent, int callback=0)
    {
        yield return new WaitForEndOfFrame();
        if (callback == 0)
        {
            for (int i = 0; i < listObj.Count; i++)
            {
                Destroy(listObj[i]);
            }
            listObj.Clear();
        }
        // Players below level 4 see the list in config order; others see it reversed.
        if (AppConfig.ClientConfig.UserInfo.LEVEL < 4)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject item = Instantiate(obj_ItemPoaymoenoto);
                item.SetActive(true);
                item.transform.SetParent(parent);
                item.transform.localScale = Vector3.zero;
                item.GetComponent<ItemTheNap>().dataPayment = list[i];
                item.GetComponent<ItemTheNap>().SetUI();
                // Card items get no click listener here; a card is submitted through
                // OnClickNapThe.
                if (callback == 1)
                {
                    item.GetComponent<UIButton>()._onClick.AddListener(() =>
                    {
                        OnClickItemSomoso(item);
                    });
                }
                else if (callback == 2)
                {
                    item.GetComponent<UIButton>()._onClick.AddListener(() =>
                    {
                        OnClickItemIAP(item);
                    });
                }
                else
                {
                    listObj.Add(item);
                }
                // Items grow from zero scale over 0.2s and start 0.1s apart. With 5 items, the
                // last one starts at 0.4s and is fully grown at 0.6s.
                item.transform.DOScale(1, 0.2f);
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                GameObject item = Instantiate(obj_ItemPoaymoenoto);
                item.SetActive(true);
                item.transform.SetParent(parent);
                item.transform.localScale = Vector3.zero;
                item.GetComponent<ItemTheNap>().dataPayment = list[i];
                item.GetComponent<ItemTheNap>().SetUI();
                if (callback == 1)
                {
                    item.GetComponent<UIButton>()._onClick.AddListener(() =>
                    {
                        OnClickItemSomoso(item);
                    });
                }
                else if (callback == 2)
                {
                    item.GetComponent<UIButton>()._onClick.AddListener(() =>
                    {
                        OnClickItemIAP(item);
                    });
                }
                else
                {
                    listObj.Add(item);
                }
                item.transform.DOScale(1, 0.2f);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Builds only once, while tf_somoso has no children, and always from the VNPHON list. The real
    /// network is resolved on click by matching the item's Cost.
    /// </summary>
    void OnValueChange_InitSoMoSo(bool value)
    {
        if (value)
        {
            if (tf_somoso.childCount <= 0)
            {
                if (DicSoMoSoItem.ContainsKey(VNPHON))
                {
                    InitItem(DicSoMoSoItem[VNPHON], tf_somoso, 1);
                }
            }
        }
    }
    /// <summary>
    /// Builds the IAP list only while tf_inape is empty, so toggling again adds no duplicates.
    /// </summary>
    void OnValueChange_InitInAPe(bool value)
    {
        if (value)
        {
            if (tf_inape.childCount <= 0)
            {
                InitItem(ListIAP, tf_inape, 2);
            }
        }
    }
    
    /// <summary>
    /// Each card network toggle rebuilds the card list with callback 0, which replaces the items of
    /// the network shown before.
    /// </summary>
    void OnValueChangeCoarode_Viel(bool value)
    {
        if (value)
        {
            CurrentNetCoarode = VIETTHEO;
            if (DicCardItem.ContainsKey(CurrentNetCoarode))
            {
                InitItem(DicCardItem[CurrentNetCoarode], tf_coarode);
            }
        }
    }
    void OnValueChangeCoarode_Mbi(bool value)
    {
        if (value)
        {
            CurrentNetCoarode = MBPHON;
            if (DicCardItem.ContainsKey(CurrentNetCoarode))
            {
                InitItem(DicCardItem[CurrentNetCoarode], tf_coarode);
            }
        }
    }
    void OnValueChangeCoarode_Vna(bool value)
    {
        if (value)
        {
            CurrentNetCoarode = VNPHON;
            if (DicCardItem.ContainsKey(CurrentNetCoarode))
            {
                InitItem(DicCardItem[CurrentNetCoarode], tf_coarode);
            }
        }
    }

    /// <summary>
    /// Refreshes the lobby and room balances only if those screens exist, then this screen.
    /// </summary>
    public void HandleUAGResponse()
    {
        if (LobbyViewScript.instance != null)
        {
            LobbyViewScript.instance.UpdateUIMoney();
        }
        if (RoomViewScripts.instance != null)
        {
            RoomViewScripts.instance.UpdateUIMoney();
        }
        UpdateInfo();
    }
    /// <summary>
    /// param[0] is the chip amount as a string and is added to CASH_SILVER; param[1] is the message
    /// shown to the user. Both must be strings or the casts throw.
    /// </summary>
    public void HandleIAPResponse(params object[] param)
    {
        string goldAdd = (string)param[0];
        string msg = (string)param[1];
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += long.Parse(goldAdd);
        if (LobbyViewScript.instance != null)
        {
            LobbyViewScript.instance.SetInfo();
        }
        if (RoomViewScripts.instance != null)
        {
            RoomViewScripts.instance.setInfo();
        }
        UpdateInfo();
        PopupAndLoadingScript.instance.messageSytem.OnShow(msg);
    }

    /// <summary>
    /// Parameters come in the order: chip amount, transaction id, message.
    /// </summary>
    public void HandleIapIosResponse(params object[] param)
    {
        string goldAdd = (string)param[0];
        string tranId = (string)param[1];
        string msg = (string)param[2];
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += long.Parse(goldAdd);
        if (LobbyViewScript.instance != null)
        {
            LobbyViewScript.instance.UpdateUIMoney();
        }
        if (RoomViewScripts.instance != null)
        {
            RoomViewScripts.instance.UpdateUIMoney();
        }
        UpdateInfo();
        PopupAndLoadingScript.instance.messageSytem.OnShow(msg);
    }

	/// <summary>
	/// Both fields are trimmed and must be non-empty. The template's %name%, %pin%, %serial% and
	/// %type% placeholders are then replaced one after another.
	/// </summary>
	public void OnClickNapThe()
	{
		string strseri = ip_seri.text.Trim();
        string strmathe = ip_mathe.text.Trim();
        if (string.IsNullOrEmpty(strseri) || string.IsNullOrEmpty(strmathe))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("error_seri_code"));
            return;
        }
        string linkNt = AppConfig.LinkFixed.URL_POAYMOENOTO_COARODE;
        linkNt = linkNt.Replace("%name%", AppConfig.ClientConfig.UserInfo.UNAME);
        linkNt = linkNt.Replace("%pin%", strmathe);
        linkNt = linkNt.Replace("%serial%", strseri);
        linkNt = linkNt.Replace("%type%", CurrentNetCoarode.ToLower());
        StartCoroutine(LoadLinkNapThe(linkNt));
	}

    IEnumerator LoadLinkNapThe(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            if (PopupAndLoadingScript.instance.messageSytem != null)
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(www.error);
            }
            yield break;
        }
        string config = www.text;
        Debug.LogError("config " + config);
        // A body containing "msg" is parsed as JSON with msg and status. Status "03" shows the
        // localized failure text; any other status shows msg as sent.
        if (config.Contains("msg"))
        {
            JC.JObject obj = JC.JObject.Parse(config);
            // THÔNG BÁO LỖI
            string msg = obj["msg"].ToString();
            string status = obj["status"].ToString();
            if (status.Equals("03"))
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("nap_the_that_bai"));
            }
            else
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(msg);
            }
        }
        // Success happens only when the whole body is exactly "00". A JSON body can never equal
        // that, so the two branches never both run.
        switch (config)
        {
            // THÔNG BÁO THÀNH CÔNG
            case "00":
                SendUAG();
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("nap_the_thanh_cong"));
                ip_seri.text = string.Empty;
                ip_mathe.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// The clicked item. Its Cost is looked up again in the list of the network chosen later.
    /// </summary>
    DataItemPoaymoenote item_somoso_current = null;
    /// <summary>
    /// With one SIM, the operator name is uppercased and checked for VIETTHEO, MBPHON and VNPHON,
    /// in that order. An unknown name, or any other SIM count, opens the network picker instead;
    /// the OnClickSendSoMoSo_* methods then set the network and send.
    /// </summary>
    void OnClickItemSomoso(GameObject item)
    {
        item_somoso_current = null;
        item_somoso_current = item.GetComponent<ItemTheNap>().dataPayment;
		if (countSim == 1)
		{
			string name = string.Empty;
			name = AndroidUtils.GetNetworkOperatorName_SIM ().ToUpper();
			if (name.Contains (VIETTHEO))
			{
				name = VIETTHEO;
			}
			else if (name.Contains (MBPHON))
			{
				name = MBPHON;
			}
			else if (name.Contains (VNPHON))
			{
				name = VNPHON;
			} 
			else 
			{
				obj_select_net.SetActive (true);	
				return;
			}

			CurrentNetSoMoSo = name;
			SendSoMoSo ();
		}
		else
		{
			obj_select_net.SetActive (true);
		}
    }
    private string NumberSoMoSo = string.Empty;
    /// <summary>
    /// Requires CurrentNetSoMoSo to be a key, which SendSoMoSo checks. It returns the first item
    /// whose Cost string equals the clicked item's, or null.
    /// </summary>
    DataItemPoaymoenote GetItemSoMoSoByCost()
    {
        List<DataItemPoaymoenote> list = DicSoMoSoItem[CurrentNetSoMoSo];
        for (int i = 0; i < list.Count; i++)
        {
            if (item_somoso_current.Cost == list[i].Cost)
            {
                return list[i];
            }
        }
        return null;
    }
	public void OnClickSendSoMoSo_Viel()
	{
		CurrentNetSoMoSo = VIETTHEO;
		SendSoMoSo ();
	}
	public void OnClickSendSoMoSo_Mbi()
	{
		CurrentNetSoMoSo = MBPHON;
		SendSoMoSo ();
	}
	public void OnClickSendSoMoSo_Vna()
	{
		CurrentNetSoMoSo = VNPHON;
		SendSoMoSo ();
	}

	/// <summary>
	/// If no network list or matching item is found, it returns and the picker stays open.
	/// Otherwise %user% becomes the user name and %type% becomes "0" before sending.
	/// </summary>
	private void SendSoMoSo()
	{
        DataItemPoaymoenote data = DicSoMoSoItem.ContainsKey(CurrentNetSoMoSo) ? GetItemSoMoSoByCost() : null;
        if (data == null)
        {
            return;
        }
        string Number = data.NumberSoMoSo;
        string Content = data.ContentSoMoSo;
        Debug.LogError(string.Empty + Content);
        Content = Content.Replace("%user%", AppConfig.ClientConfig.UserInfo.UNAME);
        Content = Content.Replace("%type%", "0");
        AndroidUtils.SendSoMoSo(Number, Content);
        obj_select_net.SetActive(false);
    }
    /// <summary>
    /// The loading overlay shown here is not hidden in this method.
    /// </summary>
    private void OnClickItemIAP(GameObject item)
    {
        PopupAndLoadingScript.instance.ShowLoading();
        string itemId=item.GetComponent<ItemTheNap>().dataPayment.itemId;
        MuaHang.instance.BuyProductID(itemId);
    }
    /// <summary>
    /// Routes the "SendUAGRequest" event through the controller.
    /// </summary>
    private void SendUAG()
    {
        Controller.OnHandleUIEvent("SendUAGRequest");
    }
    /// <summary>
    /// pauseStatus false means the app has resumed, and a UAG request is sent each time that
    /// happens.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            SendUAG();
        }
    }

	/// <summary>
	/// Only hides the screen; OnEnable refreshes it when shown again.
	/// </summary>
	public void ClickBack()
	{
		this.gameObject.SetActive (false);
	}
}
