/*
 * Shows ranking lists in tabs, one list per toggle in tg_tab. Opening a tab downloads a JSON array
 * from that tab's URL plus the current game id, turns each element into an ItemRankData, and adds
 * one ItemRank row per entry under tfParent. Update loads avatars separately, one entry at a time,
 * into the texture list of the entry's tab. Pictures already in the shared ListAvata array are
 * reused, and downloaded ones with a positive id are stored back into it. A request counter drops
 * replies from tab clicks that a later click has replaced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Us.Mobile.CoreBase;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine.Events;
using DG.Tweening;

public class CaoThuViewScript : BaseAppScript
{
    public static CaoThuViewScript instance;
    [SerializeField]
    Toggle[] tg_tab;
    [SerializeField]
    MyScrollView my_scroll_view;
    [SerializeField]
    Transform tfParent;

    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }
    protected override Interface.IController CreateController()
    {
        return new CaoThuController(this);
    }
    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        StartCoroutine(Init());
    }

    /// <summary>
    /// One texture list per tab, indexed by ItemRankData.IndexTab and filled in the order in which
    /// Update finishes avatars.
    /// </summary>
    public List<List<Texture2D>> texture_avatas = new List<List<Texture2D>>();
    List<List<ItemRankData>> listRank = new List<List<ItemRankData>>();
    /// <summary>
    /// Creates the per-tab lists before any listener is added, names each toggle after its index,
    /// and one frame later opens tab 0.
    /// </summary>
    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < tg_tab.Length; i++)
        {
            var list1 = new List<ItemRankData>();
            listRank.Add(list1);

            var texsRank1 = new List<Texture2D>();
            texture_avatas.Add(texsRank1);
        }

        tab_load = new bool[tg_tab.Length];
        for (int i = 0; i < tg_tab.Length; i++)
        {
            var tg = tg_tab[i];
            tab_load[i] = false;
            // The name becomes the index as text, for example "2" for the third toggle, and
            // OnClickTab turns it back into a number with int.Parse.
            tg.name = i +string.Empty;
            tg.onValueChanged.AddListener((bool a) => {
                // tg is declared inside the loop, so each listener passes its own toggle.
                OnClickTab(tg);
            });
        }
        yield return new WaitForEndOfFrame();
        // OnClickTab does something here only if tg_tab[0] is already on.
        OnClickTab(tg_tab[0]);
    }

    bool[] tab_load;
    // Click Tab
    private void OnClickTab(Toggle obj)
    {
        if(obj.isOn)
        {
            index = int.Parse(obj.name);
            // The new tab's rank list and its avatar texture list are both cleared on every reload.
            listRank[index].Clear();
            texture_avatas[index].Clear();
            indexItem = 0;
            item1 = null;
            // Disposing and nulling the pending download stops Update from storing its texture
            // under the previous tab.
            if(www1 != null)
            {
                www1.Dispose();
                www1 = null;
            }
            isLoadingAvatar = false;
            my_scroll_view.ClearCells();
            PopupAndLoadingScript.instance.ShowLoading();
            StartCoroutine(LoadRank());
            tab_load[index] = true;
        }
    }


    /// <summary>
    /// Position in listRank[index] of the next entry whose avatar Update will load.
    /// </summary>
    int indexItem;
    WWW www1;
    /// <summary>
    /// True from the moment an entry is picked until its texture is stored or its download fails;
    /// while true, Update picks no other entry.
    /// </summary>
    bool isLoadingAvatar;
    ItemRankData item1;
    /// <summary>
    /// Loads avatars one at a time. When idle and an entry remains, Update picks it and either
    /// takes ListAvata[Avata_Id - 1] directly or starts a download: Utils.buildFBAvatar with
    /// Facebook_Id when Avata_Id is zero or less, and Utils.buildAvatar otherwise. Later frames
    /// poll the download. For example, Avata_Id 5 with ListAvata[4] already set finishes in the
    /// same frame.
    /// </summary>
    private void Update()
    {
        if (listRank.Count > 0 && listRank[index].Count > indexItem)
        {
            if (!isLoadingAvatar)
            {
                isLoadingAvatar = true;
                item1 = listRank[index][indexItem];
                if (item1.Avata_Id <= 0)
                {
                    www1 = new UnityEngine.WWW(Utils.buildFBAvatar(item1.Facebook_Id));
                }
                else
                {
                    if (AppConfig.GameConfig.ListAvata[item1.Avata_Id - 1] != null)
                    {
                        texture_avatas[item1.IndexTab].Add(AppConfig.GameConfig.ListAvata[item1.Avata_Id - 1]);
                        item1.IsLoaded = true;
                        www1 = null;
                        indexItem++;
                        isLoadingAvatar = false;
                    }
                    else
                    {
                        www1 = new UnityEngine.WWW(Utils.buildAvatar(item1.Avata_Id + string.Empty));
                    }
                }
            }
        }

        if (www1 != null)
        {
            // A failed download adds no texture and frees the loader to move on to the next entry.
            if (www1.error != null && www1.error != "")
            {
                www1.Dispose();
                www1 = null;
                indexItem++;
                isLoadingAvatar = false;
            }
            else if (www1.isDone)
            {
                Texture2D tempAvatar = GameControl.instance.CalculateCircleTexture(www1.texture, 180, 180, 180 / 2f, 180 / 2f, 180 / 2f);
                if (item1 != null)
                {
                    texture_avatas[item1.IndexTab].Add(tempAvatar);
                    // Only positive ids are cached, at Avata_Id - 1, so the next entry with the
                    // same id skips the download.
                    if (item1.Avata_Id > 0)
                    {
                        AppConfig.GameConfig.ListAvata[item1.Avata_Id - 1] = tempAvatar;
                    }
                    item1.IsLoaded = true;
                    www1 = null;
                    indexItem++;
                    isLoadingAvatar = false;
                }
            }
        }
    }

    /// <summary>
    /// Kept from the first LoadPrefab callback; once it is set, LoadRank instantiates rows from it
    /// without loading again.
    /// </summary>
    GameObject objPreRank;
    int index;
    /// <summary>
    /// Incremented by each LoadRank run; a run whose saved number no longer matches has been
    /// replaced by a later tab click.
    /// </summary>
    int rankRequest;
    IEnumerator LoadRank()
    {
        // Clicking tab 1 and then tab 2 quickly gives requests 1 and 2. When request 1's download
        // returns, rankRequest is already 2, so that run stops without touching any list.
        int request = ++rankRequest;
        // The tab index selects the entry in url_caothu, so that array needs at least as many
        // entries as there are tabs.
        string linkCT = AppConfig.LinkFixed.url_caothu[index] + AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID;
        WWW www = new WWW(linkCT);
        yield return www;
        if (request != rankRequest)
        {
            yield break;
        }
        JArray ArrData = null;
        // A body that is not a JSON array leaves ArrData null and is handled like an empty list.
        try
        {
            ArrData = JArray.Parse(www.text.Trim());
            Debug.LogError("-=-=-=-=-=    " + ArrData.ToString());
        }
        catch (Exception)
        {
        }
        // An empty or unreadable reply only hides the loading popup; the scroll view was already
        // cleared in OnClickTab.
        if (ArrData == null || ArrData.Count <= 0)
        {
            PopupAndLoadingScript.instance.HideLoading();
            yield break;
        }


        // Both branches build the same entries and rows; this one does it later, inside the prefab
        // load callback.
        if (objPreRank == null)
        {
            LoadAssetBundle.LoadPrefab("prefabs", "ItemRank", (objPre) =>
            {
                objPreRank = objPre;
                // The prefab is kept even when this run is stale, so the next tab does not load it
                // again.
                if (request != rankRequest)
                {
                    return;
                }

                for (int i = 0; i < ArrData.Count; i++)
                {
                    ItemRankData it = new ItemRankData();
                    it.Rank = i + 1;
                    // N gives the name, M the score (or A when M is absent), Av the avatar id, and
                    // Faid the Facebook id. Without Faid, a Url containing "fb." is used with its
                    // first two characters dropped. int.Parse throws on a score or avatar id that
                    // is not a number.
                    it.Name = ArrData[i]["N"].ToString();
                    if (ArrData[i]["M"] != null)
                    {
                        it.Score = int.Parse(ArrData[i]["M"].ToString());
                    }
                    else
                    {
                        it.Score = int.Parse(ArrData[i]["A"].ToString());
                    }
                    if (ArrData[i]["Av"] != null)
                    {
                        it.Avata_Id = int.Parse(ArrData[i]["Av"].ToString());
                    }
                    else
                    {
                        // Without Av, a random avatar id is drawn, so that entry's picture can
                        // change between loads.
                        it.Avata_Id = UnityEngine.Random.Range(1, 30);
                    }

                    if (ArrData[i]["Faid"] != null)
                    {
                        it.Facebook_Id = ArrData[i]["Faid"].ToString();
                    }
                    else if (ArrData[i]["Url"] != null)
                    {
                        string tempFaid = ArrData[i]["Url"].ToString();
                        if (tempFaid.Contains("fb."))
                        {
                            it.Facebook_Id = tempFaid.Substring(2);
                        }
                    }

                    it.IsInGame = true;
                    it.IsLoaded = false;
                    // IndexTab tells Update which tab's texture list receives this entry's avatar.
                    it.IndexTab = index;

                    listRank[index].Add(it);
                }

                for (int i = 0; i < listRank[index].Count; i++)
                {
                    var obj = Instantiate(objPreRank);
                    obj.transform.SetParent(tfParent);
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    obj.GetComponent<ItemRankUI>().SetInfo(listRank[index][i]);
                }
            }, null);
        }
        else
        {
            for (int i = 0; i < ArrData.Count; i++)
            {
                ItemRankData it = new ItemRankData();

                it.Rank = i + 1;
                it.Name = ArrData[i]["N"].ToString();

                if (ArrData[i]["M"] != null)
                {
                    it.Score = int.Parse(ArrData[i]["M"].ToString());
                }
                else
                {
                    it.Score = int.Parse(ArrData[i]["A"].ToString());
                }

                if (ArrData[i]["Av"] != null)
                {
                    it.Avata_Id = int.Parse(ArrData[i]["Av"].ToString());
                }
                else
                {
                    it.Avata_Id = UnityEngine.Random.Range(1, AppConfig.GameConfig.NUM_AVATA);
                }

                if (ArrData[i]["Faid"] != null)
                {
                    it.Facebook_Id = ArrData[i]["Faid"].ToString();
                }
                else if (ArrData[i]["Url"] != null)
                {
                    string tempFaid = ArrData[i]["Url"].ToString();
                    if (tempFaid.Contains("fb."))
                    {
                        it.Facebook_Id = tempFaid.Substring(2);
                    }
                }

                it.IsInGame = true;
                it.IsLoaded = false;
                it.IndexTab = index;
                listRank[index].Add(it);
            }

            for (int i = 0; i < listRank[index].Count; i++)
            {
                var obj = Instantiate(objPreRank);
                obj.transform.SetParent(tfParent);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<ItemRankUI>().SetInfo(listRank[index][i]);
            }
        }

        PopupAndLoadingScript.instance.HideLoading();
        yield return null;
    }

    private void UpdateItemForScroll(GameObject obj, int i)
    {
        obj.name = i + string.Empty;
        var ita = obj.GetComponent<ItemRankUI>();
        ita.SetInfo(listRank[index][i]);
        ita.transform.transform.DOScale(1, 0.1f);
    }
    /// <summary>
    /// Hides the view; Update stops while it is inactive, so a pending avatar load resumes only
    /// when the view is shown again.
    /// </summary>
    public void ClickBack()
    {
        this.gameObject.SetActive(false);
    }
}
