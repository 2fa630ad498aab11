/*
 * Drives a three-tab panel that sends named UI events through the controller made in
 * CreateController and gets replies through public methods such as ReceiveGoldResponse and
 * KetBacResponse. Each tab builds its rows from prefabs loaded with LoadAssetBundle.LoadPrefab.
 * The receive tab rebuilds its list on each reply, the send tab builds its value buttons once, and
 * the Ket Bac tab builds twelve slots once and then refills their counts from replies. Start wires
 * the toggles, and InitBanh opens the receive tab the first time it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Us.Mobile.CoreBase;

public class BanhViewScript : BaseAppScript
{
    /// <summary>
    /// Set in InitGameScriptInAwake, so it points at the view that woke most recently.
    /// </summary>
    public static BanhViewScript instance;

    [SerializeField]
    Toggle tg_nhangold, tg_chuyengold, tg_ketbac;
    [SerializeField]
    Transform tf_parent_nhan_gold, tf_parent_value_gold;
    [SerializeField]
    GameObject btn_chuyen_vang, btn_ket_bac, obj_msg;
    [HideInInspector]
    public int idNhanGold;
    [SerializeField]
    Text txt_chip;
    [SerializeField]
    Text txt_msg_using_tool;

    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }
    protected override Interface.IController CreateController()
    {
        return new BanhController(this);
    }
    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        // Each handler is called on both the on and the off change, and each one ignores false, so
        // work happens only when a tab is switched on.
        tg_nhangold.onValueChanged.AddListener(OnClickReceiveGold);
        tg_chuyengold.onValueChanged.AddListener(OnClickTabSendGold);
        tg_ketbac.onValueChanged.AddListener(OnClickTabKetBac);
        // The language text is a format template, and the minimum VIP level from the config fills
        // its first placeholder.
        txt_msg_using_tool.text = string.Format(AppConfig.ClientConfig.Language.GetText("banh_vip_min_su_dung"), AppConfig.BanhConfig.vipmin);
    }

    /// <summary>
    /// Guards InitBanh so that the receive tab is opened and the withdraw panel hidden only on the
    /// first call.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Must be run with StartCoroutine, because calling it directly only creates the iterator and
    /// runs none of its body.
    /// </summary>
    public IEnumerator InitBanh()
    {
        yield return new WaitForEndOfFrame();
        if (!isInit)
        {
            isInit = true;
            OnClickReceiveGold(true);
            panelRut.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs each time the panel is shown. It refreshes the cash label from CASH_SILVER and gates
    /// the send and Ket Bac tabs on LEVEL. Below vipmin both toggles are disabled and
    /// btn_chuyen_vang and btn_ket_bac are shown; at or above it the reverse happens. With vipmin
    /// 3, LEVEL 2 locks both tabs and LEVEL 3 unlocks them.
    /// </summary>
    private void OnEnable()
    {
        txt_chip.text = Us.Mobile.Utilites.MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);

        if(AppConfig.ClientConfig.UserInfo.LEVEL < AppConfig.BanhConfig.vipmin)
        {
            tg_chuyengold.enabled = false;
            btn_chuyen_vang.SetActive(true);

            tg_ketbac.enabled = false;
            btn_ket_bac.SetActive(true);
        }
        else
        {
            btn_chuyen_vang.SetActive(false);
            tg_chuyengold.enabled = true;

            tg_ketbac.enabled = true;
            btn_ket_bac.SetActive(false);
        }
    }

    /// <summary>
    /// Size of the list from the last reply that was drawn. It lets an empty reply that follows a
    /// non-empty one still run the rebuild and clear the old rows.
    /// </summary>
    int countNhanGold;
    #region ================  Click Nhan Gold  =======================
    /// <summary>
    /// Toggle handler for the receive tab, also called by InitBanh with true. It hides obj_msg and
    /// asks for the list.
    /// </summary>
    private void OnClickReceiveGold(bool value)
    {
        if (value)
        {
            obj_msg.SetActive(false);
            SendReceiveGoldRequest();
        }
    }
    
    /// <summary>
    /// The loading popup shown here is hidden by ReceiveGoldResponse on both of its paths: at once
    /// for an empty reply, or after the rows are built.
    /// </summary>
    public void SendReceiveGoldRequest()
    {
        PopupAndLoadingScript.instance.ShowLoading();
        Controller.OnHandleUIEvent("SendReceiveGoldRequest");
    }
    /// <summary>
    /// Expects param[0] to be a List&lt;ItemReceiveGoldData&gt;; the cast throws for any other
    /// type.
    /// </summary>
    public void ReceiveGoldResponse(params object[] param)
    {
        List<ItemReceiveGoldData> listReceiveGoldData = (List<ItemReceiveGoldData>)param[0];
        // The list is rebuilt on every reply unless it was empty and stays empty; that reply only
        // hides the loading popup.
        if(listReceiveGoldData.Count == 0 && countNhanGold == 0)
        {
            PopupAndLoadingScript.instance.HideLoading();
            return;
        }

        // Kept so that the next empty reply still goes through the rebuild and removes these rows.
        countNhanGold = listReceiveGoldData.Count;

        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs and every old row is removed.
        for (int i = 0; i < tf_parent_nhan_gold.childCount; i++)
        {
            var child = tf_parent_nhan_gold.GetChild(i).gameObject;
            Destroy(child);
        }
        // Rows are created inside the load callback, so they appear only once the prefab arrives,
        // and the loading popup stays up until then.
        LoadAssetBundle.LoadPrefab("prefabs", "ItemReceiveGold", (objPre) =>
        {
            for (int i = 0; i < listReceiveGoldData.Count; i++)
            {
                GameObject obj = Instantiate(objPre);
                obj.transform.SetParent(tf_parent_nhan_gold);
                // Each row starts at scale zero and grows to full size over 0.2 s, with its start
                // delayed by 0.1 s per index. Row 3 starts at 0.3 s and reaches full size at 0.5
                // s.
                obj.transform.localScale = Vector3.zero;
                obj.transform.DOScale(1, 0.2f).SetDelay(i * 0.1f);
                var it = obj.GetComponent<ItemReceiveGold>();
                it.item = listReceiveGoldData[i];
                it.SetUI();
                // it is declared inside the loop, so each lambda captures its own row, and each
                // row's callbacks act on that row.
                it.SetCallBackNhanGold(() =>
                {
                    OnClickNhanGold(it);
                });
                it.GetComponent<UIButton>()._onClick.AddListener(() => // Đọc Thư
                {
                    OnClickReadItem(it);
                });
            }
            PopupAndLoadingScript.instance.HideLoading();
            // Only the clones are kept; the loaded prefab object is destroyed once they have been
            // made.
            Destroy(objPre);
        }, null);
    }

    /// <summary>
    /// Rows whose receive request has been sent. They wait here until UpdateItemNhanGold shrinks
    /// and destroys them.
    /// </summary>
    List<ItemReceiveGold> itemNhanVang = new List<ItemReceiveGold>();
    public void OnClickNhanGold(ItemReceiveGold item) // Nhận Vàng
    {
        Controller.OnHandleUIEvent("ReceiveGoldRequest", item.item);
        itemNhanVang.Add(item);
    }

    /// <summary>
    /// Sends the read request and then loads the read_mail scene. The callback hands this row to
    /// ReadMailViewScript.instance, so that instance has to exist once the load completes.
    /// </summary>
    public void OnClickReadItem(ItemReceiveGold item) // Mở Thư
    {
        Controller.OnHandleUIEvent("ReadReceiveGoldRequest", item.item);
        LoadAssetBundle.LoadScene("read_mail", "read_mail", () =>
        {
            ReadMailViewScript.instance.itemReceiveGold = item;
            ReadMailViewScript.instance.SetUI(true);
        }, 0.01f);
    }

    /// <summary>
    /// Removes every queued row with a shrink tween, then refreshes the remaining-mail counters in
    /// the lobby and room views and this view's cash label.
    /// </summary>
    public void UpdateItemNhanGold()
    {
        for (int i = 0; i < itemNhanVang.Count; i++)
        {
            ItemReceiveGold it = itemNhanVang[i];
            // The OnComplete lambda captures the loop-local it, so each completion detaches and
            // destroys its own row even though the list entry is already gone.
            it.transform.DOScale(0, 0.2f).OnComplete(() =>
            {
                it.transform.SetParent(null);
                Destroy(it.gameObject);
            });
            // The index steps back after each removal so every queued entry is handled.
            itemNhanVang.RemoveAt(i);
            i--;
            int count = tf_parent_nhan_gold.childCount;
            if (count <= 0) GameControl.instance.numberMailInBanh = 0;

            // Each scene that is loaded has its view refresh its remaining-mail count, and both
            // refresh when both scenes are loaded.
            if (SceneManager.GetSceneByName("lobby").isLoaded)
            {
                LobbyViewScript.instance.UpdateSoMailConLaiTrongNganHang();
            }
            if (SceneManager.GetSceneByName("room").isLoaded)
            {
                RoomViewScripts.instance.UpdateSoMailConLaiTrongNganHang();
            }
        }

        txt_chip.text = Us.Mobile.Utilites.MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER); // cap nhat so tien
    }
    
    #endregion

    #region =========== Chuyen Gold ==============
    /// <summary>
    /// Value buttons built once by InitGold. OnClickValueGold walks this list so that at most one
    /// button stays checked.
    /// </summary>
    List<ItemValueGold> ListValueGold = new List<ItemValueGold>();
    /// <summary>
    /// Set before the first InitGold call, so the value buttons are built only once per view.
    /// </summary>
    bool isInitChuyenGold;
    [SerializeField]
    UnityEngine.UI.InputField ip_name;
    [SerializeField]
    Text txt_rate;
    /// <summary>
    /// The chosen amount. A value of 0 means nothing is chosen, and OnClickChuyen then refuses to
    /// send. It goes back to 0 whenever the send tab is opened or Reset runs.
    /// </summary>
    public long valueGold;
    private void InitGold() // Chuyen Gold
    {
        // The user's LEVEL indexes the fee list and is clamped to the last entry. With four fees,
        // LEVEL 2 uses ListFee[2] and LEVEL 9 uses ListFee[3].
        int index = AppConfig.ClientConfig.UserInfo.LEVEL;
        if(index > AppConfig.BanhConfig.ListFee.Count - 1)
        {
            index = AppConfig.BanhConfig.ListFee.Count - 1;
        }
        txt_rate.text = string.Format(AppConfig.ClientConfig.Language.GetText("banh_phi_chuyen_gold"), AppConfig.BanhConfig.ListFee[index]);
        LoadAssetBundle.LoadPrefab("prefabs", "ItemValueGold", (objPre) =>
        {
            for (int i = 0; i < AppConfig.BanhConfig.ListValueGold.Count; i++)
            {
                GameObject obj = Instantiate(objPre);
                obj.transform.SetParent(tf_parent_value_gold);
                obj.transform.localScale = Vector3.one;

                // One button per configured amount, in config order; each button gets its amount
                // through SetInfo.
                obj.GetComponent<ItemValueGold>().SetInfo(AppConfig.BanhConfig.ListValueGold[i]);
                ListValueGold.Add(obj.GetComponent<ItemValueGold>());

                // obj is declared inside the loop, so each listener passes its own button.
                obj.GetComponent<UIButton>()._onClick.AddListener(() =>
                {
                    OnClickValueGold(obj);
                });
            }
            Destroy(objPre);
        }, null);
    }
    /// <summary>
    /// Clears every check mark before checking the pressed button, then copies its ValueGold into
    /// valueGold for OnClickChuyen to use.
    /// </summary>
    void OnClickValueGold(GameObject obj) // tung gia tri
    {
        for (int i = 0; i < ListValueGold.Count; i++)
        {
            ListValueGold[i].SetCheck(false);
        }
        var it = obj.GetComponent<ItemValueGold>();
        valueGold = it.ValueGold;
        it.SetCheck(true);
    }
    private void OnClickTabSendGold(bool value) // Tab chuyen gold
    {
        if (value)
        {
            if (!isInitChuyenGold)
            {
                isInitChuyenGold = true;
                InitGold();
            }
            // Every opening of the tab clears the chosen amount and the recipient name.
            valueGold = 0;
            ip_name.text = string.Empty;
        }
    }
    #endregion
    /// <summary>
    /// Checks in order that an amount is chosen, that the trimmed name is not empty, and that the
    /// name differs from the user's own UNAME in a case-sensitive comparison. The first failed
    /// check shows its message and stops. Only after all three pass is SendGoldRequest sent with
    /// the amount and the name.
    /// </summary>
    public void OnClickChuyen() // tab chuyen
    {
        if(valueGold <=0)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("banh_chua_chon_tien"));
            return;
        }
        string name = ip_name.text.Trim();
        if (string.IsNullOrEmpty(name))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("banh_chua_nhap_ten_nn"));
            return;
        }
        if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("banh_me_send_gold_for_me"));
            return;
        }
        Controller.OnHandleUIEvent("SendGoldRequest", valueGold, name);
    }
    #region ================  Ket Bac  =======================
    bool isInitKetBac;
    /// <summary>
    /// Six amounts shared by both rows of slots: slot i and slot i+6 use the same amount.
    /// </summary>
    int[] ValueMoney = new int[]{ 50_000, 200_000, 500_000, 1000_000, 2000_000, 5000_000 };
    /// <summary>
    /// Holds twelve slots once InitKetBac has run. Indices 0 to 5 sit under tf_parent_rut and 6 to
    /// 11 under tf_parent_dut.
    /// </summary>
    List<ItemSafeGold> ListItemSafeGold = new List<ItemSafeGold>();

    [SerializeField]
    Transform tf_parent_rut, tf_parent_dut;
    private void InitKetBac()
    {
        LoadAssetBundle.LoadPrefab("prefabs", "ItemSafeGold", (objPre) =>
        {
            for (int i = 0; i < 12; i++)
            {
                GameObject obj = Instantiate(objPre);
                if(i< 6)
                {
                    obj.transform.SetParent(tf_parent_rut);
                }
                else
                {
                    obj.transform.SetParent(tf_parent_dut);
                }
                obj.transform.localScale = Vector3.one;
                var item = obj.GetComponent<ItemSafeGold>();
                ListItemSafeGold.Add(item);
            }
            Destroy(objPre);

            // The slot info is filled only after all twelve slots exist, and the coroutine sets
            // isLoadDone when it finishes.
            StartCoroutine(InitInfoKet());
        }, null);
        
    }

    /// <summary>
    /// Fills one slot every 0.05 s, so the twelfth is set about 0.55 s after the first. Slot i gets
    /// ValueMoney[i] below 6 and ValueMoney[i-6] from 6 on, a count of 0, a flag that is true for
    /// the first six, and its own index. For example, slot 8 gets 500_000 and false. isLoadDone is
    /// set after the last wait, which releases WaitShow.
    /// </summary>
    IEnumerator InitInfoKet()
    {
        for (int i = 0; i < ListItemSafeGold.Count; i++)
        {
            var ite = ListItemSafeGold[i];
            ite.SetInfo(ValueMoney[i<6?i:i-6], 0, i < 6 ? true : false, i);
            yield return new WaitForSeconds(0.05f);
            if(i == ListItemSafeGold.Count - 1)
            {
                isLoadDone = true;
            }
        }
    }
    /// <summary>
    /// Builds the slots on the first opening only; later openings do nothing here.
    /// </summary>
    private void OnClickTabKetBac(bool value) // Ket bac
    {
        if (value)
        {
            if (!isInitKetBac)
            {
                isInitKetBac = true;
                InitKetBac();
            }
        }
    }

    [SerializeField]
    PanelRut panelRut;
    /// <summary>
    /// panelRut.SetInfo resets its slider and count before the panel becomes active.
    /// </summary>
    public void ShowRut(long money, int sum, int[] id)
    {
        panelRut.SetInfo(money, sum, id);
        panelRut.gameObject.SetActive(true);
    }
    #endregion
    const int COUNT = 6;
    /// <summary>
    /// Becomes true once InitInfoKet has filled the last slot; WaitShow waits on it.
    /// </summary>
    bool isLoadDone;
    /// <summary>
    /// Gives the id to the first slot, in list order, whose money is at least the given amount,
    /// then stops. An amount larger than every slot's money is counted nowhere.
    /// </summary>
    void UpdateItemKetBac(long money, int id)
    {
        for (int i = 0; i < ListItemSafeGold.Count; i++)
        {
            var item = ListItemSafeGold[i];
            if(money <= item.money)
            {
                item.AddCountID(id);
                break;
            }
        }
    }
    [SerializeField]
    Text txt_sum_ket;
    /// <summary>
    /// Copy of the latest Ket Bac reply. It is a separate list from the local of the same name in
    /// ReceiveGoldResponse.
    /// </summary>
    List<ItemReceiveGoldData> listReceiveGoldData = new List<ItemReceiveGoldData>();
    /// <summary>
    /// Sets every slot count to zero before refilling, so each reply replaces the earlier totals
    /// instead of adding to them. The reply is copied into the field because WaitShow reads it
    /// later.
    /// </summary>
    public void KetBacResponse(params object[] param) // Ket bac
    {
        PopupAndLoadingScript.instance.HideLoading();

        for (int i = 0; i < ListItemSafeGold.Count; i++)
        {
            ListItemSafeGold[i].SetCount(0);
        }
        listReceiveGoldData.Clear();
        listReceiveGoldData.AddRange((List<ItemReceiveGoldData>)param[0]);
        if (waitShow != null) StopCoroutine(waitShow);
        waitShow = StartCoroutine(WaitShow());
    }
    Coroutine waitShow;
    IEnumerator WaitShow()
    {
        // A reply that arrives before the slots are built waits here instead of writing to slots
        // that do not exist yet; a newer reply stops the older wait.
        yield return new WaitUntil(()=> { return (isLoadDone == true); });

        // Adds up the amounts while placing the ids into slots. Entries of 50_000 and 200_000 give
        // a total of 250_000 on the label.
        long sumM = 0;
        for (int i = 0; i < listReceiveGoldData.Count; i++)
        {
            var item = listReceiveGoldData[i];
            UpdateItemKetBac(item.tien, item.id);
            sumM += item.tien;
        }

        txt_sum_ket.text = "Tổng " + Us.Mobile.Utilites.MoneyHelper.FormatMoneyNormal(sumM);

        // gui ve da co
        SendUAG();
    }

    /// <summary>
    /// Clears the send tab by emptying the name, resetting the amount and unchecking every button,
    /// skipping null entries, then refreshes the cash label.
    /// </summary>
    public void Reset()
    {
        if(ip_name != null) ip_name.text = string.Empty;
        valueGold = 0;
        for (int i = 0; i < ListValueGold.Count; i++)
        {
            if (ListValueGold[i] != null)
                ListValueGold[i].SetCheck(false);
        }
        txt_chip.text = Us.Mobile.Utilites.MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
    }
    /// <summary>
    /// Hides the panel; OnEnable runs the level check again the next time it is shown.
    /// </summary>
    public void ClickBack()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Refreshes the money display in whichever of the lobby and room views exists, and then this
    /// view's own label.
    /// </summary>
    public void UpdateInfo()
    {
        if(LobbyViewScript.instance != null)
        {
            LobbyViewScript.instance.UpdateUIMoney();
        }
        if (RoomViewScripts.instance != null)
        {
            RoomViewScripts.instance.UpdateUIMoney();
        }

        txt_chip.text = Us.Mobile.Utilites.MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
    }

    /// <summary>
    /// Called at the end of WaitShow, after the slot counts and the total have been applied.
    /// </summary>
    public void SendUAG()
    {
        Controller.OnHandleUIEvent("SendUAGRequest");
    }

    /// <summary>
    /// Both checks report whether that tab's toggle is currently on.
    /// </summary>
    public bool IsKetBac()
    {
        return tg_ketbac.isOn;
    }
    public bool IsChuyenGold()
    {
        return tg_chuyengold.isOn;
    }
}
