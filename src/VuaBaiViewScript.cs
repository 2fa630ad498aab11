/*
 * Drives a ranking screen that has one toggle tab per leaderboard plus an introduction tab showing
 * a web page. Init names each tab toggle after its index and opens tab 0. OnClickTab clears the
 * rows and starts LoadRank, which downloads that tab's JSON list, builds ItemRankData entries and
 * adds one ItemRank prefab row per entry. Update then walks the current tab's entries one at a
 * time, taking each avatar from the shared ListAvata cache or downloading it, and stores each
 * finished texture in texture_avatas. A request counter lets stale LoadRank results drop out when
 * tabs are switched quickly.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using Us.Mobile.CoreBase;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class VuaBaiViewScript : BaseAppScript {
    #region view:
    /// <summary>
    /// Set in InitGameScriptInAwake to the most recently awakened instance.
    /// </summary>
    public static VuaBaiViewScript instance;
    [SerializeField]
    private Toggle[] tg_tab;
    [SerializeField]
    private Toggle tg_gioi_thieu;
    [SerializeField]
    private Transform tfParent;
    [SerializeField]
    private GameObject Header_Rank;
    [SerializeField]
    private UniWebView uniWebView;
    #endregion

    #region Params:

    /// <summary>
    /// One flag per tab, set to true when that tab is opened.
    /// </summary>
    bool[] tab_load;
    /// <summary>
    /// Avatar textures per tab, indexed like tg_tab. Textures are added in the order avatars
    /// finish, and an entry whose download fails adds none.
    /// </summary>
    public List<List<Texture2D>> texture_avatas = new List<List<Texture2D>>();
    /// <summary>
    /// Rank entries per tab, parsed from the server. Update uses listRank[index] as its avatar work
    /// queue.
    /// </summary>
    List<List<ItemRankData>> listRank = new List<List<ItemRankData>>();
    /// <summary>
    /// The one avatar download in progress, or null when none is running.
    /// </summary>
    private WWW www1;
    /// <summary>
    /// Position in listRank[index] of the next entry that needs an avatar.
    /// </summary>
    private int indexItem;
    /// <summary>
    /// True while item1's avatar is being fetched, so Update starts only one at a time.
    /// </summary>
    private bool isLoadingAvatar;
    private ItemRankData item1;
    #endregion

    #region function:
    /// <summary>
    /// The ItemRank prefab, loaded once through LoadAssetBundle and reused for every later row.
    /// </summary>
    private GameObject objPreRank;
    /// <summary>
    /// The selected tab, parsed from the toggle's name.
    /// </summary>
    private int index;
    /// <summary>
    /// Incremented by each LoadRank call. A response whose captured value no longer matches this
    /// counter is discarded.
    /// </summary>
    private int rankRequest;

    protected override void InitGameScriptInAwake()
    {		
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override Interface.IController CreateController() {
        return new VuaBaiController(this); 
    }
    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        InitVuabai();
    }

    /// <summary>
    /// The web view is hidden when this view is deactivated, for example by ClickBack, so the page
    /// does not stay on screen.
    /// </summary>
    void OnDisable()
    {
        uniWebView.Hide();
    }

    void OnEnable()
    {                        
        // Shows the web view again only if the intro tab was left on.
        if (tg_gioi_thieu != null)
        {
            if (tg_gioi_thieu.isOn)
            {
                uniWebView.Show();
            }
            else
            {
                uniWebView.Hide();
            }
        }
    }

    public void InitVuabai()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Waits one frame before wiring the tabs. The per-tab lists are created here, so
        // OnClickTab and Update depend on this coroutine having run.
        yield return new WaitForEndOfFrame();

        for (int index_i = 0; index_i < tg_tab.Length; index_i++) {
            List<ItemRankData> list_rank_data = new List<ItemRankData> ();
			listRank.Add(list_rank_data);
			List<Texture2D> list_textture = new List<Texture2D>();
			texture_avatas.Add (list_textture);
		}
		tab_load = new bool[tg_tab.Length];
        for (int index_i = 0; index_i < tg_tab.Length; index_i++) {
			Toggle itemToggle = tg_tab [index_i];
			tab_load [index_i] = false;
            // The toggle's name becomes its tab index, which OnClickTab reads back with int.Parse.
            itemToggle.name = index_i + "";
            // Each listener captures its own loop's itemToggle and fires when the toggle turns on
            // or off.
            itemToggle.onValueChanged.AddListener(delegate(bool ison)
            {
                OnClickTab(itemToggle);
            });
		}

        tg_gioi_thieu.onValueChanged.AddListener(OnClickGioiThieu);

        yield return new WaitForEndOfFrame();

        // Opens tab 0 directly, because no listener fires unless a toggle's value changes.
        OnClickTab(tg_tab[0]);

        uniWebView.url = AppConfig.LinkFixed.URL_GT_VUA_BAI;
        uniWebView.Load();
    }

    void OnClickTab(Toggle obj) {
        // Only a toggle turning on reloads the list; a toggle turning off skips straight to
        // closing the intro.
        if (obj.isOn)
        {
            for (int i = 0; i < tfParent.childCount; i++)
            {
                Destroy(tfParent.GetChild(i).gameObject);
            }
            PopupAndLoadingScript.instance.ShowLoading();
            index = int.Parse(obj.name);
            listRank[index].Clear();
            texture_avatas[index].Clear();
            indexItem = 0;
            item1 = null;
            // Drops any avatar download left over from the previous tab and resets the Update
            // queue, so it restarts at entry 0 of the new list.
            if (www1 != null)
            {
                www1.Dispose();
                www1 = null;
            }
            isLoadingAvatar = false;
            StartCoroutine(LoadRank());
            tab_load[index] = true;
        }
        // Runs whether the toggle turned on or off, so choosing any tab leaves the intro page.
        tg_gioi_thieu.isOn = false;
    }

    void OnClickGioiThieu(bool value){
        uniWebView.gameObject.SetActive(value);
        if (value)
        {
            uniWebView.Show();
        }
        else
        {
            uniWebView.Hide();
        }
        // The intro and the ranking list exclude each other: showing the web view hides the header
        // and the list's parent container.
        Header_Rank.SetActive(!value);
        tfParent.parent.gameObject.SetActive(!value);
    }

    void Update()
    {
        // Starts the next avatar only when the current tab has entries beyond indexItem and no
        // avatar is in progress.
        if (listRank.Count > 0 && listRank[index].Count > indexItem)
        {
            if (!isLoadingAvatar)
            {
                isLoadingAvatar = true;
				item1 = listRank[index][indexItem];
				// An Avata_Id of 0 or less means a Facebook picture. Otherwise Avata_Id-1 indexes
				// the shared ListAvata cache; for example, Avata_Id 3 uses slot 2.
				if(item1.Avata_Id<=0){
					www1 = new WWW(Utils.buildFBAvatar(item1.Facebook_Id));
				}
				else if(AppConfig.GameConfig.ListAvata[item1.Avata_Id-1]!=null){
					// On a cache hit the texture is used at once, and the queue moves on within
					// the same frame.
					texture_avatas [item1.IndexTab].Add (AppConfig.GameConfig.ListAvata[item1.Avata_Id-1]);
					item1.IsLoaded = true;
					www1 = null;
					indexItem++;
					isLoadingAvatar = false;
				}
				else
	                www1 = new WWW(Utils.buildAvatar(item1.Avata_Id+""));
            }
        } 
        if (www1!=null) {
            // A failed download skips the entry: indexItem moves on, no texture is added and
            // IsLoaded stays false.
            if (!string.IsNullOrEmpty(www1.error)) {
                www1.Dispose();
                www1 = null;
                indexItem++;
                isLoadingAvatar = false;
            } else {
                if (www1.isDone)
                {
                    // The downloaded image goes through CalculateCircleTexture before it is
                    // stored.
                    Texture2D t = GameControl.instance.CalculateCircleTexture(www1.texture, 180, 180, 90, 90, 90);               
                    if(item1!=null){
                        texture_avatas [item1.IndexTab].Add (t);
						// Server avatars are written back to ListAvata, so later entries with the
						// same id hit the cache. Facebook pictures are not cached.
						if(item1.Avata_Id>0)
							AppConfig.GameConfig.ListAvata[item1.Avata_Id-1]=t;
                        item1.IsLoaded = true;
                        www1.Dispose();
                        www1 = null;
                        indexItem++;
                        isLoadingAvatar = false;
                    }
                }
            }
        }
    }

    IEnumerator LoadRank()
    {
        // Captures this call's ticket. A mismatch after the download, or inside the prefab
        // callback, means a newer tab click has replaced this request.
        int request = ++rankRequest;
        WWW www = new WWW(AppConfig.LinkFixed.url_dungsi[index]);
        yield return www;
        if (request != rankRequest)
        {
            yield break;
        }
        JArray ArrData = null;
        // A response that cannot be parsed, or an empty one, leaves ArrData null or empty. The
        // method then only hides the loading indicator, and the list stays empty.
        try
        {
            ArrData = JArray.Parse(www.text.Trim());
        }
        catch (Exception)
        {
        }
        if (ArrData == null || ArrData.Count <= 0)
        {
            PopupAndLoadingScript.instance.HideLoading();
            yield break;   
        }
        if (objPreRank == null)
        {
            // On the first load, the rows are built inside the prefab callback. The callback
            // checks the ticket again because a newer request may have started in the meantime.
            LoadAssetBundle.LoadPrefab("prefabs", "ItemRank", delegate(GameObject objPre)
            {
                objPreRank = objPre;
                if (request != rankRequest)
                {
                    return;
                }
                for (int i = 0; i < ArrData.Count; i++)
                {
                    ItemRankData item = new ItemRankData();
                    // Rank follows array order, so the server's first element is rank 1. IndexTab
                    // records the tab, so Update files the avatar under the right list.
                    item.Rank = i+1;
                    item.Name = ArrData[i]["N"].ToString();
                    item.Score = int.Parse(ArrData[i]["A"].ToString());
                    item.Avata_Id = int.Parse(ArrData[i]["Av"].ToString());
                    item.Facebook_Id = ArrData[i]["Faid"].ToString();
                    item.IsInGame = false;
                    item.IsLoaded = false;
                    item.IndexTab = index;
                    listRank[index].Add(item);
                }
                for (int i = 0; i < listRank[index].Count; i++)
                {
                    GameObject itemGO = Instantiate(objPreRank);
                    itemGO.transform.SetParent(tfParent);
                    itemGO.transform.localPosition = Vector3.zero;
                    itemGO.transform.localScale = Vector3.one;
                    itemGO.GetComponent<ItemRankUI>().SetInfo(listRank[index][i]);
                }


            }, null);
        }
        else
        {
            // The same parsing as in the callback, run directly once the prefab is cached.
            for (int i = 0; i < ArrData.Count; i++)
            {
                ItemRankData item = new ItemRankData();
                item.Rank = i+1;
                item.Name = ArrData[i]["N"].ToString();
                item.Score = int.Parse(ArrData[i]["A"].ToString());
                item.Avata_Id = int.Parse(ArrData[i]["Av"].ToString());
                item.Facebook_Id = ArrData[i]["Faid"].ToString();
                item.IsInGame = false;
                item.IsLoaded = false;
                item.IndexTab = index;
                listRank[index].Add(item);
            }
            for (int i = 0; i < listRank[index].Count; i++)
            {
                GameObject itemGO = Instantiate(objPreRank);
                itemGO.transform.SetParent(tfParent);
                itemGO.transform.localPosition = Vector3.zero;
                itemGO.transform.localScale = Vector3.one;
                itemGO.GetComponent<ItemRankUI>().SetInfo(listRank[index][i]);
            }
        }       
       

        // Reached after both branches, including right after LoadPrefab is called.
        PopupAndLoadingScript.instance.HideLoading();
        yield return null;
    }

    /// <summary>
    /// Rebinds a recycled row to entry i of the current tab and scales it to full size over 0.1 s.
    /// </summary>
    void UpdateItemForScroll(GameObject obj, int i)
    {
        obj.name = i + "";
        ItemRankUI item = obj.GetComponent<ItemRankUI>();
        item.SetInfo(listRank[index][i]);
        item.transform.transform.DOScale(1f, 0.1f);
    }

    /// <summary>
    /// After 0.3 s, tweens each row's scale to value over 0.4 s, starting one row every 0.1 s. Null
    /// rows are skipped but still take their 0.1 s slot.
    /// </summary>
    private IEnumerator ScaleTable(float value, List<ItemRankUI> list)
    {               
        yield return new WaitForSeconds(0.3f);
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].transform.DOScale(value, 0.4f);
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public void ClickBack()
    {
        // Deactivating the view triggers OnDisable, which hides the web view.
        gameObject.SetActive(false);
    }

    #endregion
}
