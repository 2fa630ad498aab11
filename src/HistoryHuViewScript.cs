/*
 * Shows the jackpot history panel, which switches between a scrollable ranking list and a web view
 * loaded from AppConfig.LinkFixed.URL_GT_HU. JackPotHistory is reached through the static instance
 * set in Awake. It replaces the stored items, loads the ItemJackpot prefab from an asset bundle
 * and lets MyScrollView create rows that UpdateInfo fills by index. The toggle handler, OnEnable
 * and OnDisable keep the web view's visibility in step with the toggle and the panel.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using DG.Tweening;
using UnityEngine.UI;
using Us.Mobile.Utilites;

public class HistoryHuViewScript : BaseAppScript
{
    #region Declaration
    public static HistoryHuViewScript instance;
    [SerializeField] MyScrollView myScrollView;
    [SerializeField] GameObject Header_Rank;

    [SerializeField] UniWebView uniWebView;
    [SerializeField] Toggle tg_gioi_thieu;

    List<ItemJackPotData> ListItems = new List<ItemJackPotData>();
    #endregion

    #region Methodes
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override Interface.IController CreateController()
    {
        return new HistoryHuController(this);

    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        tg_gioi_thieu.onValueChanged.AddListener(OnClickGioiThieu);
        uniWebView.url = AppConfig.LinkFixed.URL_GT_HU;
        uniWebView.Load();
    }

    void OnDisable()
    {
        uniWebView.Hide();
    }

    void OnEnable()
    {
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

    /// <summary>
    /// Clearing before AddRange makes each call replace the list. The scroll view is refilled with
    /// the new count only after the prefab finishes loading.
    /// </summary>
    public void JackPotHistory(ItemJackPotData[] items)
    {
        ListItems.Clear();
        ListItems.AddRange(items);
        listAvata = new Texture2D[ListItems.Count];

        LoadAssetBundle.LoadPrefab("prefabs", "ItemJackpot", (GameObject objPre) =>
        {
            myScrollView.OnStartFillItem(objPre, ListItems.Count);
            myScrollView.UpdateInfo = UpdateInfo;
        });
    }

    Texture2D[] listAvata;
    int indexAva;
    bool isLoadAva = false;
    WWW www;
    /// <summary>
    /// MyScrollView calls this with a row and its index, which must lie within ListItems. Each
    /// filled row tweens its scale to 1 over 0.2 seconds.
    /// </summary>
    void UpdateInfo(GameObject obj, int index)
    {
        if (obj != null)
        {
            ItemHistoryJackpotUI machineUI = obj.GetComponent<ItemHistoryJackpotUI>();
            machineUI.item = ListItems[index];
            machineUI.SetUI();
            obj.transform.DOScale(1, 0.2f);
        }
    }

    /// <summary>
    /// Toggle on shows the web view and hides the ranking header and list; toggle off does the
    /// reverse.
    /// </summary>
    void OnClickGioiThieu(bool value)
    {
        uniWebView.gameObject.SetActive(value);
        if (value)
        {
            uniWebView.Show();
        }
        else
        {
            uniWebView.Hide();
        }
        Header_Rank.SetActive(!value);
        myScrollView.gameObject.SetActive(!value);
    }
    #endregion
}
