/*
 * Draws a card-game table and keeps it in step with the incoming updates. Methods marked with the
 * HandleUpdateEvent attribute each receive a params array, and they seat, unseat, deal, bet and
 * settle players. Every seat is a PlayersViewScript in listPlayersView, and the handlers find
 * seats by display name through GetPlayerViewWithName. The isPlaying flag links the coroutines:
 * departures, late joins, leaving the table and money credits all wait until KetThucGameHieuUng
 * clears it at the end of a hand. Button clicks send string-keyed requests through
 * Controller.OnHandleUIEvent, and Controller is started only by WaitInit, one frame after Start.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Us.Mobile.Utilites;
using Slider = UnityEngine.UI.Slider;
using Interface;
using System;
using DG.Tweening;
using View;
public class XiToView : BaseAppScript
{
    /// <summary>
    /// Set in InitGameScriptInAwake, so it points at the most recently awakened view, and other
    /// scripts can reach the live table through it.
    /// </summary>
    public static XiToView instance;
    [SerializeField]
    private Text idTableTxt;
    [SerializeField]
    private Text muccuocTxt;
    [SerializeField]
    private GameObject objTheo;
    [SerializeField]
    private GameObject objTo;
    [SerializeField]
    private GameObject objBoLuot;
    [SerializeField]
    private GameObject objCardTable;
    [SerializeField]
    private GameObject objPanelPlayers;
    [SerializeField]
    private GameObject objBatDau;
    [SerializeField]
    private GameObject objSanSang;
    /// <summary>
    /// Used here only on reconnect, to rebuild the cards lying on the table.
    /// </summary>
    [SerializeField]
    private CardTableManager cardTableManager;
    [SerializeField]
    private GameObject bg_change_scene;
    /// <summary>
    /// Seat anchors passed to GameControl.XepChoNgoi each time the seats are rearranged.
    /// </summary>
    [SerializeField]
    private Transform[] tf_pos_player;

    /// <summary>
    /// Seat list, capped at nUser entries. A seat's index here is the index passed to ChiaBaiXiTo
    /// when dealing, and every handler looks seats up by name in this list.
    /// </summary>
    public List<PlayersViewScript> listPlayersView = new List<PlayersViewScript>();
    public Transform[] tf_pos_arraychip;
    /// <summary>
    /// Every player object instantiated by the join handlers is appended here.
    /// </summary>
    private List<GameObject> players = new List<GameObject>();
    /// <summary>
    /// DisableBetPanelPlayer destroys each card object in this list and then empties it.
    /// </summary>
    private List<Card> listCardTrenBan = new List<Card>();
    [SerializeField]
    private List<Card> cardTrenBan = new List<Card>();
    /// <summary>
    /// Seats queued by LeaveTable. IEThoatBan drains the queue, removing each view from
    /// listPlayersView and shrinking it away.
    /// </summary>
    private List<PlayersViewScript> listThangThoatBan = new List<PlayersViewScript>();
    [SerializeField]
    private Text typeCardTxt;
    bool isCuocAll = false;
    [SerializeField]
    private Text totalAGTxt;
    /// <summary>
    /// Gate for ClickBatDau. KetThucGameRoiGameMoiThoi closes it, and DisplayButtonAfterFinish,
    /// DisableBetPanelPlayer, SetActiveCardHand, DelayChuyenChuBan and the normal-join seating
    /// callback reopen it.
    /// </summary>
    private bool batDauGameDuocChua = true;

    [SerializeField]
    private Transform centerTable;

    [SerializeField]
    private Text message;
    [SerializeField]
    private Text betSliderText;
    [SerializeField]
    private Text theoTxt;
    [SerializeField]
    private GameObject messagePanel;
    [SerializeField]
    private Slider betSlider;
    [SerializeField]
    private GameObject betPanel;
    private bool vaobanxongchua = false;

    [SerializeField]
    private Text[] moneyBetTexts;
    [SerializeField]
    private Text currAgBetText;
    [SerializeField]
    private Text betHientaiText;
    [SerializeField]
    private Transform dealerPos;
    [SerializeField]
    private Text timeCountDownTxt;
    /// <summary>
    /// The local user's seat, assigned when a seat whose name matches UNAME is built by the normal
    /// or mid-hand join. HandleNguoiChoiKhacVaoBan and DisplayButtonAfterFinish read isMaster from
    /// it, so they rely on that assignment having happened first.
    /// </summary>
    private PlayersViewScript plMe;
    /// <summary>
    /// Makes ChooseCardClick send at most one card choice per hand. HandleChiaBai resets it.
    /// </summary>
    private bool dachonbai = false;
    /// <summary>
    /// True from a deal or a reconnect until the end-of-hand coroutine finishes, or until the local
    /// user leaves. Several coroutines WaitUntil it turns false.
    /// </summary>
    private bool isPlaying = false;
    /// <summary>
    /// Pot size as last reported by HandleDatCuoc, which stores only positive values.
    /// HandleLatBaiLen throws this amount toward the dealer, and KetThucGameHieuUng takes it and
    /// resets it to zero.
    /// </summary>
    private int totalAg = 0;
    /// <summary>
    /// Bet level a player must match. It is set to the table bet on each deal and raised whenever a
    /// reported bet exceeds it.
    /// </summary>
    private int mucCuocHientai = 0;
    /// <summary>
    /// True after joining a table whose hand is already running. While set, Back allows leaving and
    /// IEThoatBan does not wait for the hand to end.
    /// </summary>
    private bool isDangXem = false;
    /// <summary>
    /// Seat count taken at the deal. At hand end it is compared with soNguoiChoiDaUp.
    /// </summary>
    private int soNguoiChoiHienTai = 0;
    /// <summary>
    /// Counts players shown with UP_BAI status during the current hand.
    /// </summary>
    private int soNguoiChoiDaUp = 0;
    /// <summary>
    /// Name of the player in the latest HandleDatCuoc update. Cleared on each deal.
    /// </summary>
    private string CaiDuaMaVuaDanh = string.Empty;
    [SerializeField]
    private Image objItemChatAction;

    /// <summary>
    /// The local user's cards as received on reconnect. They are fed to AutoChooseCard.ChooseCard
    /// to preselect a card.
    /// </summary>
    private List<int> listBaiCuaMinh = new List<int>();
    /// <summary>
    /// Maximum number of seats. Views beyond this are destroyed instead of seated.
    /// </summary>
    private int nUser = 5;

    /// <summary>
    /// Set by HandleSetDealer to stop the DisplayCountDown loop early.
    /// </summary>
    private bool tatCaDaChonbai = false;
    /// <summary>
    /// Ensures the room scene is loaded at most once when leaving.
    /// </summary>
    private bool IsThoatBan = false;
    /// <summary>
    /// Reconnect attempts made by WaitConnectToLeaveTable. It allows four before asking the user.
    /// </summary>
    private int countWaitToLeaveTable = 0;
    /// <summary>
    /// Sets the static instance after the base Awake work.
    /// </summary>
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }
    /// <summary>
    /// Supplies an XiToController bound to this view.
    /// </summary>
    protected override IController CreateController()
    {
        return new XiToController(this);
    }
    static Dictionary<string, int> ahu;
    /// <summary>
    /// Clears the message panel, then starts the delayed init and the two-second reseat. It also
    /// empties the chat history kept by GameControl.
    /// </summary>
    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        messagePanel.SetActive(false);
        message.text = string.Empty;

        StartCoroutine(WaitInit());
        StartCoroutine(ChoXepLaiCho());
        GameControl.instance.historyChat.Clear();
    }
    /// <summary>
    /// Waits one frame, then unloads the login and room scenes and calls
    /// Controller.StartController. Handlers can therefore fire only after this point, when the
    /// table background is showing.
    /// </summary>
    IEnumerator WaitInit()
    {
        yield return new WaitForEndOfFrame();

        Card.setCardType(69);
        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");
        GameControl.instance.UnloadSubScene();
        if (!bg_change_scene.activeSelf)
        {
            bg_change_scene.SetActive(true);
        }
        PopupAndLoadingScript.instance.SetPositionAlert(10);
        Controller.StartController();
        // Moves the chat action template under the players panel and hides it. GenChatAction
        // clones it from there.
        objItemChatAction.transform.SetParent(objPanelPlayers.transform);
        objItemChatAction.gameObject.SetActive(false);
    }
    private void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Rearranges the seats once, two seconds after start, whatever the handlers have done by then.
    /// </summary>
    IEnumerator ChoXepLaiCho()
    {
        yield return new WaitForSeconds(2);
        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false);
    }
    /// <summary>
    /// param[0] must be a boxed int table id and param[1] a boxed long bet, or the casts throw.
    /// Both are stored in AppConfig.GameConfig and shown in the header. ChangeBetTable also calls
    /// this directly.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void SetInfoTable(params object[] param)
    {
        AppConfig.GameConfig.TableID = (int)param[0];
        AppConfig.GameConfig.TableBet = (long)param[1];
        idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
        muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;
    }
    /// <summary>
    /// Shows param[0] as a toast.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowMessage(params object[] param)
    {
        string message = (string)param[0];
        PopupAndLoadingScript.instance.toast.showToast(message);
    }
    // Invite friend
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleInvite(params object[] param)
    {
        // param[0] is the array of invitable entries. An empty array hides loading, closes any
        // open invite view and shows the busy message. Otherwise the invite scene is loaded, and
        // Init gets the list in the load callback, once the scene's instance exists.
        ItemInvite[] list = (ItemInvite[])param[0];
        if (list.Length <= 0)
        {
            PopupAndLoadingScript.instance.HideLoading();

            if (InviteFriendViewScript.instance != null)
            {
                InviteFriendViewScript.instance.OnHide();
            }
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("invite_friend_busy"));
            return;
        }
        LoadAssetBundle.LoadScene("invite_friend", "invite_friend", delegate
        {
            InviteFriendViewScript.instance.Init(list);
        }, 0.01f);
    }
    /// <summary>
    /// Seats players when joining a table with no hand running. Each DataPlayer whose name is
    /// already seated is skipped. Otherwise the poker player prefab is cloned with its info panel
    /// scaled to zero, so ScaleNhieuPlayerPoker can grow it after seating. The view stays inactive
    /// until XepChoNgoi places it.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanBinhThuong(params object[] param)
    {
        isDangXem = false;
        List<DataPlayer> listPlayer = (List<DataPlayer>)param[0];
        for (int i = 0; i < listPlayer.Count; i++)
        {
            PlayersViewScript temp = GetPlayerViewWithName(listPlayer[i].displayName);
            if (temp != null)
            {
                continue;
            }
            GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
            objPlayer.transform.SetParent(objPanelPlayers.transform);
            objPlayer.transform.localPosition = Vector3.zero;
            objPlayer.transform.localScale = new Vector3(1, 1, 1);

            GameObject objInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;
            objInfo.transform.localScale = Vector3.zero;
            // Hides the betting buttons while seats are being built.
            SetActiveButtonInGame(false, false, false, false);
            players.Add(objPlayer);
            temp = objPlayer.GetComponent<PlayersViewScript>();
            PlayerPokerDisplay pl = objPlayer.GetComponent<PlayerPokerDisplay>();
            pl.DisplayBetPanel(false);
            if (temp != null)
            {
                temp.SetInfoPlayers(listPlayer[i].displayName, listPlayer[i].moneyChip.ToString(), listPlayer[i].vip, listPlayer[i].avatarID, listPlayer[i].fId);
                temp.SetActiveMaster(listPlayer[i].isMaster);
                temp.CardHand.Init();
                temp.CardHand.SetTouchCardHand(false);
                temp.gameObject.SetActive(false);
                temp.SetPlaying(listPlayer[i].isReady);
                // The master shows no ready mark; only the other players' readiness is displayed.
                if (!listPlayer[i].isMaster)
                {
                    temp.SetReady(listPlayer[i].isReady);
                }
                if (temp.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    plMe = temp;
                    temp.CardHand.SetTouchCardHand(true);
                    // The two-seat check uses listPlayersView as it stands here, before this seat
                    // is added. With one other seat already listed the count is 1, so the start
                    // button stays hidden.
                    if (temp.isMaster)
                    {
                        //  cho 2 nguoi choi tro len
                        if (listPlayersView.Count < 2)
                        {
                            SetActiveButtonInTable(false, false);
                        }
                        else
                        {
                            SetActiveButtonInTable(true, false);
                        }
                    }
                    else
                    {
                        SetActiveButtonInTable(false, true);
                    }
                }
                else
                {
                    // Other players' hands are drawn narrower, capped at width 390.
                    temp.CardHand.MaxWidth = 390;
                }
                // A view is added only when it is not already listed and fewer than nUser seats
                // exist. Otherwise it is destroyed so no unseated copy remains on screen.
                if (!listPlayersView.Contains(temp) && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(temp);
                }
                else
                {
                    Destroy(temp.gameObject);
                }
            }
        }
        // After the seats are placed, the info panels are scaled up and the start gate is
        // reopened.
        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, delegate
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayerPoker(listPlayersView));
            vaobanxongchua = true;
            batDauGameDuocChua = true;
        });
    }
    /// <summary>
    /// Rebuilds every seat when joining mid-hand. Existing views are destroyed first, and each
    /// entry gets a fresh view with its current bet and status. Other players' cards are collected
    /// and laid out only after seating.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanDangDanh(params object[] param)
    {
        isDangXem = true;
        soNguoiChoiDaUp = 0;
        messagePanel.SetActive(true);
        message.text = AppConfig.ClientConfig.Language.GetText("ingame_dang_danh");
        Dictionary<PlayersViewScript, int[]> listPlayerWithCards = new Dictionary<PlayersViewScript, int[]>();
        SetActiveButtonInGame(false, false, false, false);
        List<DataPlayer> listPlayer = (List<DataPlayer>)param[0];

        if (listPlayersView.Count > 0)
        {
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                GameObject obj = listPlayersView[i].gameObject;
                Destroy(obj);
            }
            listPlayersView.Clear();
        }
        for (int i = 0; i < listPlayer.Count; i++)
        {
            GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
            objPlayer.transform.SetParent(objPanelPlayers.transform);
            objPlayer.transform.localPosition = Vector3.zero;
            objPlayer.transform.localScale = new Vector3(1, 1, 1);
            GameObject objInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;
            objInfo.transform.localScale = Vector3.zero;
            players.Add(objPlayer);
            PlayersViewScript temp = objPlayer.GetComponent<PlayersViewScript>();
            PlayerPokerDisplay pl = objPlayer.GetComponent<PlayerPokerDisplay>();
            if (temp != null)
            {
                pl.Reset();
                temp.SetInfoPlayers(listPlayer[i].displayName, listPlayer[i].moneyChip.ToString(), listPlayer[i].vip, listPlayer[i].avatarID, listPlayer[i].fId);
                // cai nay tao ra de xep cuoc
                if (listPlayer[i].currAG > 0)
                {
                    // Status calls are applied in this order: THEO for any bet, then CUOC_ALL when
                    // no chips remain, then UP_BAI when chuaUpBai is false. Each UP_BAI increments
                    // soNguoiChoiDaUp.
                    pl.DisPlayMoneyBet(listPlayer[i].currAG, listPlayer[i].currAG);
                    pl.DisplayStatusBet(PlayerPokerDisplay.BetStatus.THEO);
                    if (listPlayer[i].moneyChip <= 0)
                    {
                        pl.DisplayStatusBet(PlayerPokerDisplay.BetStatus.CUOC_ALL);
                    }
                    if (!listPlayer[i].chuaUpBai)
                    {
                        pl.DisplayStatusBet(PlayerPokerDisplay.BetStatus.UP_BAI);
                        soNguoiChoiDaUp++;
                    }
                }
                temp.SetActiveMaster(listPlayer[i].isMaster);
                if (temp.isMaster)
                {
                    temp.SetPlaying(true);
                }
                temp.gameObject.SetActive(false);
                if (!temp.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    temp.CardHand.MaxWidth = 390;
                    temp.CardHand.isSmall = true;
                    // Other players' cards are kept per view, so IENemChipVaoBanDangDanh can lay
                    // them out once seats have positions. The local user's hand is only
                    // initialised here.
                    if (!listPlayerWithCards.ContainsKey(temp))
                        listPlayerWithCards.Add(temp, listPlayer[i].cards);
                    temp.CardHand.SetTouchCardHand(false);
                }
                else
                {
                    temp.CardHand.Init();
                    plMe = temp;
                }
                if (!listPlayersView.Contains(temp) && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(temp);
                }
                else
                {
                    Destroy(temp.gameObject);
                }
            }
        }
        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, delegate
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayerPoker(listPlayersView));
            // Card layout and chip throwing run after seating, because both need the seat
            // positions.
            StartCoroutine(IENemChipVaoBanDangDanh(listPlayerWithCards));
        });
    }
    /// <summary>
    /// After 0.1 s, each collected seat gets its mid-hand cards through InitkhiVaoBanDangDanhXiTo,
    /// and its currAg is thrown as chips onto the table.
    /// </summary>
    IEnumerator IENemChipVaoBanDangDanh(Dictionary<PlayersViewScript, int[]> listPlayerWithCards)
    {
        yield return new WaitForSeconds(0.1f);
        foreach (KeyValuePair<PlayersViewScript, int[]> tt in listPlayerWithCards)
        {
            tt.Key.CardHand.InitkhiVaoBanDangDanhXiTo(tt.Value);
            tt.Key.GetComponentInChildren<ArrayChip>().ThrowChipToTable(tt.Key.GetComponent<PlayerPokerDisplay>().currAg, false);
        }
    }
    /// <summary>
    /// param[0] holds the players, param[1] the name whose turn it is, and param[2] the table
    /// cards, sorted by AutoChooseCard. If no seats exist they are built; otherwise the existing
    /// seats are refreshed in place. Seats built here are in listPlayersView immediately, so the
    /// card loop below finds them even though XepChoNgoi places them later.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanReconnect(params object[] param)
    {
        List<DataPlayer> listPlayer = (List<DataPlayer>)param[0];
        string turnName = (string)param[1];
        int[] listCard = AutoChooseCard.SortArrCard((int[])param[2]);
        SetActiveButtonInGame(false, false, false, false);

        if (listPlayersView.Count <= 0)
        {
            for (int i = 0; i < listPlayer.Count; i++)
            {
                GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
                objPlayer.transform.SetParent(objPanelPlayers.transform);
                objPlayer.transform.localScale = new Vector3(1, 1, 1);
                GameObject objInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;
                objInfo.transform.localScale = Vector3.zero;
                players.Add(objPlayer);
                PlayersViewScript temp = objPlayer.GetComponent<PlayersViewScript>();
                if (temp != null)
                {
                    temp.SetInfoPlayers(listPlayer[i].displayName, listPlayer[i].moneyChip.ToString(), listPlayer[i].vip, listPlayer[i].avatarID, listPlayer[i].fId);
                    temp.SetActiveMaster(listPlayer[i].isMaster);
                    if (temp.isMaster)
                    {
                        temp.SetPlaying(true);
                    }
                    temp.CardHand.Init();
                    temp.CardHand.SetTouchCardHand(false);
                    temp.gameObject.SetActive(false);
                    if (!listPlayersView.Contains(temp) && listPlayersView.Count < nUser)
                    {
                        listPlayersView.Add(temp);
                    }
                    else
                    {
                        Destroy(temp.gameObject);
                    }
                }
            }
            GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, delegate
            {
                StartCoroutine(GameControl.instance.ScaleNhieuPlayerPoker(listPlayersView));
            });
        }
        else
        {
            for (int i = 0; i < listPlayer.Count; i++)
            {
                PlayersViewScript temp = GetPlayerViewWithName(listPlayer[i].displayName);
                if (temp != null)
                {
                    temp.SetInfoPlayers(listPlayer[i].displayName, listPlayer[i].moneyChip.ToString(), listPlayer[i].vip, listPlayer[i].avatarID, listPlayer[i].fId);
                    temp.SetActiveMaster(listPlayer[i].isMaster);
                    if (temp.isMaster)
                    {
                        temp.SetPlaying(true);
                    }
                    temp.CardHand.SetTouchCardHand(false);
                }
            }
        }
        for (int i = 0; i < listPlayer.Count; i++)
        {
            // Each server entry is matched to its seat view by name; entries without a view are skipped.
            PlayersViewScript plv = GetPlayerViewWithName(listPlayer[i].displayName);
            if (plv == null)
            {
                continue;
            }
            if (listPlayer[i].displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                // The local hand is cleared, refilled with sorted cards through
                // SetBaiKhiKetNoiLai(..., true) and made touchable. The raw cards are kept in
                // listBaiCuaMinh for auto choice.
                plv.CardHand.ResetCard(true);
                plv.CardHand.SetBaiKhiKetNoiLai(AutoChooseCard.SortArrCard(listPlayer[i].cards), true);
                plv.CardHand.SetTouchCardHand(true);
                listBaiCuaMinh.Clear();
                listBaiCuaMinh.AddRange(listPlayer[i].cards);
            }
            else
            {
                plv.CardHand.MaxWidth = 390;
                plv.CardHand.SetBaiKhiKetNoiLai(listPlayer[i].cards, false);
            }
        }
        PlayersViewScript pl = GetPlayerViewWithName(turnName);
        if (pl != null)
        {
            // Restarts the current player's turn display with a 30 s timer.
            pl.SetTurn(true, 30f);
        }
        // AutoChooseCard.CardTrenBan is refilled with the table cards before ChooseCard runs
        // below, and cardTableManager draws them.
        AutoChooseCard.CardTrenBan.Clear();
        AutoChooseCard.CardTrenBan.AddRange(listCard);
        cardTableManager.SinhCardKhiKetNoiLai(listCard);

        // On the local user's turn the three action buttons are shown. If cards are on the table,
        // a card is preselected in the hand from listBaiCuaMinh.
        if (turnName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButtonInGame(true, true, true, false);
            if (AutoChooseCard.CardTrenBan.Count > 0)
            {
                int[] res = AutoChooseCard.ChooseCard(listBaiCuaMinh.ToArray());

                if (pl != null)
                {
                    pl.CardHand.SetChooseCard(res);
                }
            }
        }
        isPlaying = true;
    }
    /// <summary>
    /// param[0] is the joining DataPlayer. With no seats yet, the handler retries every second
    /// through ChoTatCaVaoDa. During a hand it waits through IENguoiChoiKhacVaoBan until isPlaying
    /// turns false.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleNguoiChoiKhacVaoBan(params object[] param)
    {
        DataPlayer ppp = (DataPlayer)param[0];
        if (listPlayersView.Count <= 0)
        {
            StartCoroutine(ChoTatCaVaoDa(ppp));
        }
        else
        {

            if (isPlaying)
            {
                StartCoroutine(IENguoiChoiKhacVaoBan(ppp));
            }
            else
            {
                // Pending departures are flushed before the new seat is added, so the reseat below
                // works on the current list.
                ThoatBanDelay();
                GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
                objPlayer.transform.SetParent(objPanelPlayers.transform);
                objPlayer.transform.localPosition = Vector3.zero;
                objPlayer.transform.localScale = new Vector3(1, 1, 1);
                GameObject objInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;
                objInfo.transform.localScale = Vector3.zero;
                PlayersViewScript temp = objPlayer.GetComponent<PlayersViewScript>();
                if (temp != null)
                {
                    temp.SetInfoPlayers(ppp.displayName, ppp.moneyChip.ToString(), ppp.vip, ppp.avatarID, ppp.fId);
                    temp.SetActiveMaster(ppp.isMaster);
                    temp.CardHand.Init();
                    temp.CardHand.SetTouchCardHand(false);
                    temp.CardHand.MaxWidth = 390;
                    temp.gameObject.SetActive(false);
                    // The seat is added only if the name is not already seated and a seat is free.
                    // Otherwise the new view is destroyed.
                    if (GetPlayerViewWithName(ppp.displayName) == null && listPlayersView.Count < nUser)
                        listPlayersView.Add(temp);
                    else
                    {
                        Destroy(temp.gameObject);
                    }
                    Debug.LogError("count:" + listPlayersView.Count);
                }
                GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, delegate
                {
                    StartCoroutine(GameControl.instance.ScalePlayerPoker(objPlayer));
                });
                // A master local user gets the start button back once someone joins.
                if (plMe.isMaster)
                {
                    SetActiveButtonInTable(true, false);
                }
                SoundControl.instance.PlaySound("knock");
            }
        }
    }
    /// <summary>
    /// Re-enters the join handler once the running hand is over.
    /// </summary>
    IEnumerator IENguoiChoiKhacVaoBan(DataPlayer dataplayer)
    {
        yield return new WaitUntil(() => !isPlaying);
        HandleNguoiChoiKhacVaoBan(dataplayer);
    }
    /// <summary>
    /// Re-enters the join handler after one second, which repeats until listPlayersView has seats.
    /// </summary>
    IEnumerator ChoTatCaVaoDa(DataPlayer dataplayer)
    {
        yield return new WaitForSeconds(1);
        HandleNguoiChoiKhacVaoBan(dataplayer);
    }
    /// <summary>
    /// Invoked by name five seconds after a hand ends. The master gets the start button and the
    /// others get the ready button, and the start gate reopens.
    /// </summary>
    private void DisplayButtonAfterFinish()
    {
        
        if (plMe.isMaster)
        {
            SetActiveButtonInTable(true, false);
        }
        else
        {
            SetActiveButtonInTable(false, true);
        }
        batDauGameDuocChua = true;
    }

    /// <summary>
    /// Posts RESET_BET_PANEL, destroys the table card objects, resets every hand and hides the
    /// message. HandleChiaBai calls it directly, and it is also Invoked by name five seconds after
    /// a hand ends.
    /// </summary>
    private void DisableBetPanelPlayer()
    {
        this.postEvent(EventID.RESET_BET_PANEL);
        for (int i = 0; i < listCardTrenBan.Count; i++)
        {
            Destroy(listCardTrenBan[i].gameObject);
        }
        listCardTrenBan.Clear();
        SetActiveCardHand();
        messagePanel.SetActive(false);
        batDauGameDuocChua = true;
    }

    /// <summary>
    /// param[0] is a player name. That seat is marked ready and playing; an unseated name is
    /// ignored.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleNguoiChoiSanSang(params object[] param)
    {
        string user = (string)param[0];
        PlayersViewScript temp = GetPlayerViewWithName(user);
        if (temp != null)
        {
            temp.SetReady(true);
            temp.SetPlaying(true);
        }
    }
    /// <summary>
    /// Table owner change, applied after a one-second delay.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChuyenChuBan(params object[] param)
    {
        StartCoroutine(DelayChuyenChuBan(param));
    }
    /// <summary>
    /// Clears the master mark on every seat, then marks the named seat as master, playing and not
    /// ready. If the new master is the local user, the start button shows only when at least two
    /// seats exist.
    /// </summary>
    IEnumerator DelayChuyenChuBan(object[] param)
    {
        yield return new WaitForSeconds(1);
        string nameMaster = (string)param[0];
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetActiveMaster(false);
        }
        PlayersViewScript temp = GetPlayerViewWithName(nameMaster);
        if (temp != null)
        {
            temp.SetActiveMaster(true);
            temp.SetPlaying(true);
            temp.SetReady(false);
        }
        if(nameMaster.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            if (listPlayersView.Count >= 2)
            {
                SetActiveButtonInTable(true, false);
            }
            else
            {
                SetActiveButtonInTable(false, false);
            }
        }
        batDauGameDuocChua = true;
    }
    /// <summary>
    /// param[0] is the player name and param[1] the chosen card id. For the local user, the loop
    /// runs over all but the last card and skips cards with ID 53. A card other than the chosen one
    /// at index 1 is swapped with index 0, and index 0 is dimmed. So with the chosen card at index
    /// 0, i=1 swaps it into index 1 and dims the other. With the chosen card at index 1, i=0 dims
    /// index 0 directly. Either way the unchosen card ends at index 0, dimmed.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChonBai(params object[] param)
    {
        string user = (string)param[0];
        int id = (int)param[1];
        PlayersViewScript temp = GetPlayerViewWithName(user);
        // Neu la la minh xem ai chon roi thi bay to vo
        if (user.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            for (int i = 0; i < temp.CardHand.listCardHand.Count - 1; i++)
            {
                if (temp.CardHand.listCardHand[i].ID != 53)
                {
                    temp.CardHand.listCardHand[i].SetDarkCard(false);
                    temp.CardHand.listCardHand[i].transform.SetParent(temp.CardHand.transform);
                    if (temp.CardHand.listCardHand[i].ID != id)
                    {
                        if (i == 1)
                        {
                            // neu chon con thu 2 
                            Card b = new Card();
                            b = temp.CardHand.listCardHand[i];
                            temp.CardHand.listCardHand[i] = temp.CardHand.listCardHand[0];
                            temp.CardHand.listCardHand[0] = b;
                        }
                        // neu ko phai la la minh chon thi lam mo la.

                        temp.CardHand.listCardHand[0].SetDarkCard(true);
                    }
                    float a = temp.CardHand.GetDistanceCard();
                }
            }
            temp.CardHand.XepBaiVeViTriXiTo();
            // Throws TableBet times the seat count toward the dealer; for example 3 seats at bet
            // 100 throw 300.
            StartCoroutine(BetChipInTable.instance.ThrowChipToDealer((int)AppConfig.GameConfig.TableBet * listPlayersView.Count));
            messagePanel.SetActive(false);
        }
        else
        {
            // For another player, the revealed card is index 0 when the hand is right-anchored and
            // index 1 otherwise. It is moved to the last sibling so it draws on top.
            if (temp.CardHand.align_Anchor == Align_Anchor.RIGHT)
            {
                temp.CardHand.listCardHand[0].LatBaiLen(id, 0f, false);
                temp.CardHand.listCardHand[0].transform.SetSiblingIndex(temp.CardHand.listCardHand.Count - 1);
            }
            else
            {
                temp.CardHand.listCardHand[1].LatBaiLen(id, 0f, false);
                temp.CardHand.listCardHand[1].transform.SetSiblingIndex(temp.CardHand.listCardHand.Count - 1);
            }
        }
    }
    /// <summary>
    /// Shows the countdown parent and counts the text from 10 to 1, one step per second. It stops
    /// early once tatCaDaChonbai is set. HandleSetDealer hides the panel; this coroutine does not.
    /// </summary>
    IEnumerator DisplayCountDown()
    {
        timeCountDownTxt.transform.parent.gameObject.SetActive(true);
        tatCaDaChonbai = false;
        int currTime = 10;
        while (currTime > 0)
        {
            if (tatCaDaChonbai)
            {
                break;
            }
            timeCountDownTxt.text = currTime.ToString();
            currTime--;
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// Start of a hand. It records the seat count, resets the UP_BAI counter and hides the table
    /// buttons. Pending end-of-hand Invokes are cancelled so a late one cannot wipe the new hand.
    /// The previous hand is then cleared right away.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChiaBai(params object[] param)
    {
        isPlaying = true;
        soNguoiChoiHienTai = listPlayersView.Count;
        soNguoiChoiDaUp = 0;
        SetActiveButtonInTable(false, false);
        CancelInvoke("DisableBetPanelPlayer");
        CancelInvoke("ThoatBanDelay");
        DisableBetPanelPlayer();
        // do vay cho chia bai hoi cham
        ThoatBanDelay();
        this.postEvent(EventID.CREATE_BET_PANEL);
        dachonbai = false;
        StartCoroutine(DisplayCountDown());
        StartCoroutine(HieuUngChiaBai(param));
    }
    /// <summary>
    /// Runs one frame after the deal. It resets the bet level to the table bet, sorts the dealt
    /// cards and empties AutoChooseCard.CardTrenBan. Every seat is reset and dealt from dealerPos
    /// by its list index. The local user's hand is cleared first and dealt with true, the others
    /// with false.
    /// </summary>
    IEnumerator HieuUngChiaBai(params object[] param)
    {
        yield return new WaitForEndOfFrame();
        mucCuocHientai = Convert.ToInt32(AppConfig.GameConfig.TableBet);
        messagePanel.SetActive(false);
        SetActiveButtonInGame(false, false, false, false);
        int[] arrCards = AutoChooseCard.SortArrCard((int[])param[0]);
        AutoChooseCard.CardTrenBan.Clear();
        CaiDuaMaVuaDanh = string.Empty;
        int dealerIndex = -1;
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetReady(false);
            PlayerPokerDisplay temp = listPlayersView[i].GetComponent<PlayerPokerDisplay>();
            temp.Reset();
            if (listPlayersView[i].GetNamePlayer().ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
            {
                listPlayersView[i].CardHand.ResetCard(true);
                listPlayersView[i].CardHand.ChiaBaiXiTo(arrCards, true, dealerPos, i, centerTable);
            }
            else
            {
                listPlayersView[i].CardHand.ChiaBaiXiTo(arrCards, false, dealerPos, i, centerTable);
            }
            // Each seat pays the table bet as a blind and throws that amount of chips.
            DisplayBlind(listPlayersView[i], Convert.ToInt32(AppConfig.GameConfig.TableBet));
            listPlayersView[i].GetComponentInChildren<ArrayChip>().ThrowChipToTable(AppConfig.GameConfig.TableBet, false);
        }
        if (dealerIndex != -1)
        {
            listPlayersView[dealerIndex].SetTurn(true, 30f);
            if (listPlayersView[dealerIndex].GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
            {
                DisplayMessageMucCuoc(listPlayersView[dealerIndex]);
            }
        }
        // The choose-a-card prompt is shown after dealing.
        message.text = AppConfig.ClientConfig.Language.GetText("xito_chon");
        messagePanel.SetActive(true);
    }
    /// <summary>
    /// param[0] is the player who acted, param[1] the next player, param[2] the action and param[3]
    /// the pot, which is stored only when positive. An action of 0 marks the player UP_BAI and
    /// flips the whole hand. A positive action is that player's total bet this round, and a
    /// negative one changes no bet.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleDatCuoc(params object[] param)
    {
        string currTurn = (string)param[0];
        if (!currTurn.Equals(CaiDuaMaVuaDanh))
        {
            CaiDuaMaVuaDanh = currTurn;
        }
        string nextTurn = (string)param[1];
        int action = (int)param[2];
        if((int)param[3] >0)
        {
            totalAg = (int)param[3];
        }
        // luu y neu vua danh la done thi se luu CaiDuaMaVuaDanh
        PlayersViewScript objCurrPlayer = GetPlayerViewWithName(currTurn);
        PlayerPokerDisplay temp = objCurrPlayer != null ? objCurrPlayer.GetComponent<PlayerPokerDisplay>() : null;
        ArrayChip tempArray = objCurrPlayer != null ? objCurrPlayer.GetComponentInChildren<ArrayChip>() : null;
        if (temp != null)
        {
            if (action == 0)
            {
                // up bai 
                temp.DisplayStatusBet(PlayerPokerDisplay.BetStatus.UP_BAI);
                objCurrPlayer.CardHand.UpToanBoBai();
                soNguoiChoiDaUp++;
            }
            else if (action > 0)
            {
                // The amount taken is the gap between the new total and the player's current bet,
                // read before DisPlayMoneyBet runs. Example: currAg 100 with action 300 against a
                // level of 100 gives 200. That raises the level to 300, shows TO, and removes 200
                // from money and as chips.
                int tienDuocTru = Mathf.Abs(action - temp.currAg);
                Debug.LogError("so tien bi tru:" + action + "-" + temp.currAg + "=" + tienDuocTru);
                temp.DisPlayMoneyBet(tienDuocTru, action);
                // Matching the level shows THEO, and money moves only when the gap is positive. A
                // positive action below the level deducts without changing status.
                if (action == mucCuocHientai)
                {
                    if (tienDuocTru > 0)
                    {
                        objCurrPlayer.money -= tienDuocTru;
                        objCurrPlayer.SetTien(objCurrPlayer.money);
                        // di chuyen chip
                        tempArray.ThrowChipToTable(tienDuocTru, false);

                    }
                    temp.DisplayStatusBet(PlayerPokerDisplay.BetStatus.THEO);
                }
                else if (action > mucCuocHientai)
                {
                    mucCuocHientai = action;
                    temp.DisplayStatusBet(PlayerPokerDisplay.BetStatus.TO);
                    // di chuyen chip
                    objCurrPlayer.money -= tienDuocTru;
                    objCurrPlayer.SetTien(objCurrPlayer.money);
                    // di chuyen chip
                    tempArray.ThrowChipToTable(tienDuocTru, false);

                }
                else
                {
                    // di chuyen chip
                    objCurrPlayer.money -= tienDuocTru;
                    objCurrPlayer.SetTien(objCurrPlayer.money);
                    // di chuyen chip
                    tempArray.ThrowChipToTable(tienDuocTru, false);
                }
                // If money is at or below zero after the deduction, the player shows CUOC_ALL and
                // ThrowAllIn runs.
                if (objCurrPlayer.money <= 0)
                {
                    temp.DisplayStatusBet(PlayerPokerDisplay.BetStatus.CUOC_ALL);
                    // sinh tien ra
                    StartCoroutine(tempArray.ThrowAllIn());
                }
            }
        }
        if (objCurrPlayer != null)
        {
            // The acting player's timer stops. If that player is the local user, the buttons and
            // message are hidden.
            objCurrPlayer.SetTurn(false, 20f);
            if (currTurn.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
            {
                SetActiveButtonInGame(false, false, false, false);
                messagePanel.SetActive(false);
            }
        }
        // The next player's 30 s turn starts only while a hand is running. The local user then
        // gets the bet prompt.
        if (isPlaying)
        {
            PlayersViewScript objNextPlayer = GetPlayerViewWithName(nextTurn);
            if (objNextPlayer != null)
            {
                objNextPlayer.SetTurn(true, 30f);
                messagePanel.SetActive(false);
                message.text = string.Empty;
                if (nextTurn.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    DisplayMessageMucCuoc(objNextPlayer);
                }
            }
        }
    }
    /// <summary>
    /// The amount owed is the bet level minus the player's currAg. When money is at or below that,
    /// only the THEO and BoLuot buttons show with the all-in question. Example: money 150, level
    /// 300, currAg 100 gives 200 owed, so the all-in prompt shows. Otherwise all three buttons
    /// show.
    /// </summary>
    void DisplayMessageMucCuoc(PlayersViewScript pl)
    {
        //tien cua minh khong du de tra tien cho muc cuoc. bat tay
        if (pl.money <= (mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg))
        {
            messagePanel.SetActive(true);
            message.text = AppConfig.ClientConfig.Language.GetText("ingame_tat_tay") + "?";
            SetActiveButtonInGame(true, false, true);
        }
        else
        {
            SetActiveButtonInGame(true, true, true);
            messagePanel.SetActive(true);
            // A positive amount owed is written into the message and onto the THEO button. When
            // nothing is owed, the THEO-or-TO prompt shows with a plain button.
            if (mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg > 0)
            {
                int trutien = mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg;
                message.text = AppConfig.ClientConfig.Language.GetText("ingame_theo_message") + trutien + "?";
                theoTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_theo") + " $" + MoneyHelper.FormatMoneyNormal(trutien);
            }
            else
            {
                message.text = AppConfig.ClientConfig.Language.GetText("ingame_theo_hay_to");
                theoTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_theo");
            }
        }
    }
    /// <summary>
    /// param[0] is a list of {name, card id} pairs. Each listed player whose myStt is nonzero draws
    /// that card from dealerPos, face up when it is the local user. Then the stored pot is thrown
    /// toward the dealer.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleLatBaiLen(params object[] param)
    {
        List<object[]> listCards = (List<object[]>)param[0];
        foreach (object[] oj in listCards)
        {
            string user = (string)oj[0];
            int id = (int)oj[1];
            PlayersViewScript temp = GetPlayerViewWithName(user);
            PlayerPokerDisplay tt = temp.GetComponent<PlayerPokerDisplay>();
            if ((int)tt.myStt != 0)
            {
                if (user.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    temp.CardHand.BocBaiXiTo(id, dealerPos, true);
                }
                else
                {
                    temp.CardHand.BocBaiXiTo(id, dealerPos, false);
                }
            }
        }
        StartCoroutine(BetChipInTable.instance.ThrowChipToDealer(totalAg));
    }

    /// <summary>
    /// Stops and hides the countdown and starts the named dealer's 30 s turn. The local dealer gets
    /// THEO, TO and BoLuot with the THEO-or-TO prompt; everyone else sees no betting buttons.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleSetDealer(params object[] param)
    {
        tatCaDaChonbai = true;
        timeCountDownTxt.transform.parent.gameObject.SetActive(false);
        string dealerName = (string)param[0];
        GetPlayerViewWithName(dealerName).SetTurn(true, 30f);
        // truong hop set xong nhung se dua vao bat dau. ko sinh card nua
        if (dealerName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            messagePanel.SetActive(true);
            theoTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_theo");
            message.text = AppConfig.ClientConfig.Language.GetText("ingame_theo_hay_to");
            SetActiveButtonInGame(true, true, true);
        }
        else
        {
            SetActiveButtonInGame(false, false, false, false);
        }
    }
    /// <summary>
    /// param holds sender, receiver, text and emotion code, and unseated senders are ignored.
    /// Non-empty text shows as chat and is saved to history. Codes *f1 to *f7 fly an item from
    /// sender to receiver through GameControl and are not saved. Any other code shows as an emotion
    /// on the sender and is saved. ON_CHAT is posted for every seated sender.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChatTrongGame(params object[] param)
    {
        string sender = (string)param[0];
        string receiver = (string)param[1];
        string content = (string)param[2];
        string emotionName = (string)param[3];
        PlayersViewScript pls = GetPlayerViewWithName(sender);
        if (pls != null)
        {
            if (!string.IsNullOrEmpty(content))
            {
                pls.SetChat(content);
                GameControl.instance.SaveHistoryChat(sender, content, string.Empty, 0);
            }
            else if(emotionName.Equals("*f1") || emotionName.Equals("*f2")
                || emotionName.Equals("*f3") || emotionName.Equals("*f4")
                || emotionName.Equals("*f5") || emotionName.Equals("*f6")
                || emotionName.Equals("*f7"))
            {
                PlayersViewScript plReceiver = GetPlayerViewWithName(receiver);
                if (plReceiver != null)
                {
                    GameControl.instance.GenChatAction(pls.transform, plReceiver.transform, emotionName, objItemChatAction);
                }
            }
            else
            {
                pls.SetChatEmotion(emotionName);
                GameControl.instance.SaveHistoryChat(sender, string.Empty, emotionName, 0);
            }
            this.postEvent(EventID.ON_CHAT);
        }
    }
    /// <summary>
    /// Maps codes *f1 to *f7 to asset names and returns on any other code. A clone of the chat item
    /// starts at the sender and is scaled by Screen.height / 720, so 1080 gives 1.5. Once its
    /// sprite loads, it moves to the receiver at 800 units per second, so a distance of 400 takes
    /// 0.5 s. Both positions are captured at call time.
    /// </summary>
    void GenChatAction(PlayersViewScript plGui, PlayersViewScript plNhan, string type)
    {
        string nameAction = string.Empty;

        switch (type)
        {
            case "*f1":
                nameAction = "Beer";
                break;
            case "*f2":
                nameAction = "Boom";
                break;
            case "*f3":
                nameAction = "Tomato";
                break;
            case "*f4":
                nameAction = "Handshake";
                break;
            case "*f5":
                nameAction = "Flower";
                break;
            case "*f6":
                nameAction = "Kiss";
                break;
            case "*f7":
                nameAction = "Water";
                break;
        }
        if (string.IsNullOrEmpty(nameAction))
        {
            return;
        }
        Vector3 vtPostGui = plGui.transform.localPosition;
        Vector3 vtPosNhan = plNhan.transform.localPosition;

        Image objItemChatAc = Instantiate(objItemChatAction);
        objItemChatAc.transform.SetParent(objPanelPlayers.transform);
        float myScale = Screen.height / 720.0f;
        objItemChatAc.transform.localScale = new Vector3(myScale, myScale, myScale);
        objItemChatAc.transform.localPosition = vtPostGui;
        objItemChatAc.transform.SetAsLastSibling();
        LoadAssetBundle.LoadSprite(objItemChatAc, "ui", nameAction, delegate
         {
             objItemChatAc.SetNativeSize();
             objItemChatAc.gameObject.SetActive(true);
             float d = Vector3.Distance(vtPostGui, vtPosNhan);
             float time = d / 800;
             objItemChatAc.transform.DOLocalMove(vtPosNhan, time).OnComplete(delegate
             {
                 // On arrival the flying item is destroyed. The loaded prefab plays its Spine
                 // "animation" track once at the receiver and is destroyed one second after it
                 // completes. If the receiver view is gone, the prefab is destroyed at once.
                 LoadAssetBundle.LoadPrefab("prefabs", nameAction, delegate (GameObject objPreItem)
                 {
                     // bay luon cho nay
                             Destroy(objItemChatAc.gameObject);
                     GameObject objAnim = objPreItem;
                     if (plNhan == null)
                     {
                         Destroy(objAnim);
                     }
                     else
                     {
                         objAnim.transform.SetParent(objPanelPlayers.transform);
                         objAnim.name = nameAction;
                         objAnim.transform.localScale = Vector3.one;
                         objAnim.transform.localPosition = vtPosNhan;
                         objAnim.transform.SetAsLastSibling();
                         objAnim.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false).Complete += delegate
                         {
                             Destroy(objAnim, 1);
                         };
                     }

                 }, null);
             });
         }, null);
    }

    /// <summary>
    /// Calls HideChatAction on every seat.
    /// </summary>
    public void HideChatActionInPlayer()
    {
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].HideChatAction();
        }
    }

    /// <summary>
    /// param[0] holds each player's result. The start gate stays closed until the delayed restore
    /// runs.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void KetThucGameRoiGameMoiThoi(params object[] param)
    {
        batDauGameDuocChua = false;
        List<DataPlayer> listPlayers = (List<DataPlayer>)param[0];
        StartCoroutine(KetThucGameHieuUng(listPlayers));
    }
    /// <summary>
    /// The pot is taken and totalAg zeroed before the chip throw, which runs to completion as a
    /// nested coroutine. The hand counts as a draw only if every seated result has tienBiTru equal
    /// to 0.
    /// </summary>
    IEnumerator KetThucGameHieuUng(List<DataPlayer> listPlayers)
    {
        // gom tien ve 1 coi
        int potTotal = totalAg;
        totalAg = 0;
        yield return (BetChipInTable.instance.ThrowChipToDealer(potTotal));
        bool hoabai = true;
        List<Transform> listWiner = new List<Transform>();
        // kiem tra xem co winner nao
        for (int i = 0; i < listPlayers.Count; i++)
        {
            PlayersViewScript temp = GetPlayerViewWithName(listPlayers[i].displayName);
            if (temp != null)
            {
                if (listPlayers[i].tienBiTru != 0)
                {
                    hoabai = false;
                    break;
                }
            }
        }
        // Each seated player's balance is set, and the type label comes from TypeCardXiTo for
        // their cards. A positive tienBiTru makes the player a winner, with a generic win label if
        // the type is empty. On a draw every seat is a winner and gets the draw label.
        for (int i = 0; i < listPlayers.Count; i++)
        {
            PlayersViewScript temp = GetPlayerViewWithName(listPlayers[i].displayName);
            if (temp != null)
            {
                temp.SetTien(listPlayers[i].moneyChip);
                TypeCardXiTo tt = new TypeCardXiTo();

                string strWin = tt.GetWinTypeXiTo(listPlayers[i].cards).ToString();
                if (listPlayers[i].tienBiTru > 0)
                {
                    if (strWin == string.Empty)
                    {
                        strWin = AppConfig.ClientConfig.Language.GetText("lieng_win");
                    }
                    listWiner.Add(temp.gameObject.transform);
                }
                if (hoabai)
                {
                    strWin = AppConfig.ClientConfig.Language.GetText("poker_hoa_bai");
                    listWiner.Add(temp.gameObject.transform);
                }
                temp.GetComponent<PlayerPokerDisplay>().DisplayWinType(strWin);
                temp.SetTurn(false, 20f);
                if (temp.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    string display = strWin;
                    // da mo bai truoc do
                    if ((soNguoiChoiHienTai - 1) <= soNguoiChoiDaUp)
                    {
                        // Example: 4 seats at the deal with 3 UP_BAI gives 3 <= 3, so the local
                        // user sees a plain win or lose label instead of the hand type.
                        display = ((listPlayers[i].tienBiTru > 0) ? AppConfig.ClientConfig.Language.GetText("lieng_win") : AppConfig.ClientConfig.Language.GetText("lieng_lose"));
                        temp.GetComponent<PlayerPokerDisplay>().DisplayWinType(display);
                    }
                    // The local balance in UserInfo is updated, and the message panel shows only
                    // when there is text to show.
                    AppConfig.ClientConfig.UserInfo.CASH_SILVER = listPlayers[i].moneyChip;
                    if (display != string.Empty)
                    {
                        messagePanel.SetActive(true);
                    }
                    else
                    {
                        messagePanel.SetActive(false);
                    }
                    message.text = display;
                }
                else
                {
                    // Other seats with nonzero myStt reveal their cards after 0.1 s. The rest are
                    // labelled as losing.
                    if ((int)temp.GetComponent<PlayerPokerDisplay>().myStt != 0)
                    {
                        temp.CardHand.SetCardKhiKetThucGame(listPlayers[i].cards,0.1f);
                    }
                    else
                    {
                        temp.GetComponent<PlayerPokerDisplay>().DisplayWinType(AppConfig.ClientConfig.Language.GetText("lieng_lose"));
                    }
                }
            }
        }

        // Chips move to the winners, if any, and the settle effects wait out
        // BetChipInTable.totalWaitTime.
        if (listWiner.Count > 0)
        {
            BetChipInTable.instance.MoveToWiner(listWiner);
        }
        yield return new WaitForSeconds(BetChipInTable.instance.totalWaitTime);
        for (int i = 0; i < listPlayers.Count; i++)
        {
            PlayersViewScript pl = GetPlayerViewWithName(listPlayers[i].displayName);
            if (pl == null)
            {
                continue;
            }
            // Each seat shows its money change, and its balance counts toward the final chips.
            pl.HienTienVaHieuUngKhiKetThucGame(listPlayers[i].tienBiTru);
            StartCoroutine(SetTienSmooth(pl, (int)listPlayers[i].moneyChip));
        }
        yield return new WaitForSeconds(0.5f);
        // Clearing isPlaying releases every WaitUntil on it, including queued departures, joins
        // and credits. The button restore and the table cleanup follow five seconds later by name.
        isPlaying = false;
        SetActiveButtonInGame(false, false, false, false);
        Invoke("DisplayButtonAfterFinish", 5);
        Invoke("DisableBetPanelPlayer", 5);
    }

    /// <summary>
    /// pl.money is set to the target at once while the display counts in about ten steps. The step
    /// is the gap divided by 10, at least 1, negative when going down. Example: 1000 to 1250 gives
    /// steps of 25, ten ticks of 0.05 s, then the exact target. A gap of 3 gives three steps of 1.
    /// </summary>
    IEnumerator SetTienSmooth(PlayersViewScript pl, int moneyTarget, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        float offSet = Mathf.Abs(pl.money - moneyTarget);
        float percent = offSet / 10f;
        if (percent < 1)
        {
            percent = 1;
        }
        if (moneyTarget < pl.money)
        {
            percent *= -1;
        }
        int temp = (int)pl.money;
        pl.money = moneyTarget;
        while (((temp < moneyTarget) && percent > 0) || ((temp > moneyTarget) && percent < 0))
        {
            yield return new WaitForSeconds(0.05f);
            temp += Mathf.RoundToInt(percent);
            pl.SetTien(temp);
        }
        pl.SetTien(moneyTarget);
    }
    /// <summary>
    /// Resets each seat's card hand, hides the highlight and reopens the start gate.
    /// </summary>
    private void SetActiveCardHand()
    {
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetActiveCardHand();
        }
        HighLightViewScript.Instance.SetVisibleHighLight(false);
        batDauGameDuocChua = true;
    }
    /// <summary>
    /// Deducts the blind from both the shown and the stored balance; for example 5000 at bet 100
    /// shows 4900. The bet is then displayed with THEO status.
    /// </summary>
    private void DisplayBlind(PlayersViewScript plw, int betMoney)
    {
        // tru tien
        plw.SetTien(plw.money - betMoney);
        plw.money -= betMoney;
        PlayerPokerDisplay tt = plw.GetComponent<PlayerPokerDisplay>();
        tt.DisPlayMoneyBet(betMoney, betMoney);
        tt.DisplayStatusBet(PlayerPokerDisplay.BetStatus.THEO);
    }

    /// <summary>
    /// param[0] is the leaving name. The local user's name, or the table id as text, detaches the
    /// three listeners, stops the controller and leaves 1.5 s later. Any other name queues that
    /// seat. Cancelling and re-Invoking ThoatBanDelay merges departures that arrive close together
    /// into one run: after 2 s during a hand, at once otherwise.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void LeaveTable(params object[] param)
    {
        string nameRemove = (string)param[0];
        if (nameRemove.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || nameRemove.Equals(AppConfig.GameConfig.TableID.ToString()))
        {
            // xoa tat ca listenTranport & dataservice
            GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
            GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
            GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);
            Controller.StopController();
            // With listeners detached no hand end can arrive, so the hand is treated as over.
            isPlaying = false;
            Invoke("DelayOutTable", 1.5f);
        }
        else
        {
            PlayersViewScript temp = GetPlayerViewWithName(nameRemove);
            if (temp != null)
            {
                listThangThoatBan.Add(temp);
                CancelInvoke("ThoatBanDelay");
            }
            if (isPlaying)
            {
                Invoke("ThoatBanDelay", 2);
            }
            else
            {
                ThoatBanDelay();
            }
        }
    }
    /// <summary>
    /// Called by name through Invoke and CancelInvoke, so those string references must match this
    /// method name.
    /// </summary>
    void ThoatBanDelay()
    {
        StartCoroutine(IEThoatBan());
    }
    /// <summary>
    /// Unless spectating, waits until the hand ends. Each queued view is then removed from
    /// listPlayersView at once and shrunk to zero, and the seats are rearranged when its shrink
    /// completes.
    /// </summary>
    IEnumerator IEThoatBan()
    {
        if (isPlaying && !isDangXem)
        {
            yield return new WaitUntil(() => !isPlaying);
        }
        Debug.LogError("bat dau thoat ban: " + Time.time + "dang choi: " + isPlaying);
        for (int i = 0; i < listThangThoatBan.Count; i++)
        {
            PlayersViewScript temp = listThangThoatBan[i];
            StartCoroutine(GameControl.instance.ScalePlayerVeKhong(temp.gameObject, delegate
            {
                GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, true);
            }));
            listPlayersView.Remove(temp);
        }
        listThangThoatBan.Clear();
    }
    /// <summary>
    /// Invoked by name from LeaveTable.
    /// </summary>
    void DelayOutTable()
    {
        StartCoroutine(DelayOutTableWait());
    }
    /// <summary>
    /// Waits for any running hand plus 1.5 s, otherwise 0.5 s. IsThoatBan makes sure the room scene
    /// loads only once even if this runs twice.
    /// </summary>
    IEnumerator DelayOutTableWait()
    {
        if (isPlaying)
        {
            yield return new WaitUntil(() => !isPlaying);
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (!IsThoatBan)
        {
            IsThoatBan = true;
            PopupAndLoadingScript.instance.messageSytem.onHide();
            PopupAndLoadingScript.instance.ShowLoading();
            LoadAssetBundle.LoadScene("room", "room", null, 0.01f);
        }

    }
    // lay playerview ra
    PlayersViewScript GetPlayerViewWithName(string name_player)
    {
        // Linear search with case-sensitive string.Equals returning the first match, or null. A
        // null name throws, because Equals is called on it.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            if (name_player.Equals(listPlayersView[i].GetNamePlayer()))
            {
                return listPlayersView[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Asks the controller for the invite list, which arrives later through HandleInvite.
    /// </summary>
    public void ClickInvite()
    {
        Controller.OnHandleUIEvent("InviteRequest");
    }
    /// <summary>
    /// Only the first card clicked in a hand sends ChonBaiRequest with its ID. Later clicks are
    /// ignored until HandleChiaBai clears dachonbai.
    /// </summary>
    public void ChooseCardClick(Card c)
    {

        if (!dachonbai)
        {
            int id = c.ID;
            Controller.OnHandleUIEvent("ChonBaiRequest", id);
            dachonbai = true;
        }
    }
    /// <summary>
    /// Leaving is offered only when no hand runs or while spectating. The check is repeated in the
    /// confirm callback because the state can change while the popup is open.
    /// </summary>
    public void Back()
    {
        if (!isPlaying || isDangXem)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quittable"), delegate
            {
                if (!isPlaying || isDangXem)
                {
                    Controller.OnHandleUIEvent("LeaveTableRequest");
                }
                else
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow("Bàn đang chơi. Bạn không thể thoát bàn!");
                }
            });
        }
        else
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow("Bàn đang chơi. Bạn không thể thoát bàn!");
        }
    }
    /// <summary>
    /// Opens the settings scene.
    /// </summary>
    public void ClickSetting()
    {
        LoadAssetBundle.LoadScene("setting", "setting", null, 0.01f);
    }
    /// <summary>
    /// Opens the chat scene.
    /// </summary>
    public void ClickChat()
    {
        LoadAssetBundle.LoadScene("chat", "chat", null, 0.01f);
    }
    /// <summary>
    /// Sends a THEO request. The resulting bet arrives through HandleDatCuoc.
    /// </summary>
    public void ClickTheo()
    {
        Controller.OnHandleUIEvent("TheoRequest");
    }
    /// <summary>
    /// Opens the bet panel with labels at 0, 25, 50, 75 and 100 percent of the local balance.
    /// Dividing by 100 first truncates: 1234 gives 300, 600, 900 and 1234. The slider runs from 0
    /// to the balance.
    /// </summary>
    public void ClickTo()
    {
        betPanel.SetActive(true);
        long moneyPlayer = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).money;
        moneyBetTexts[0].text = "$ 0";
        moneyBetTexts[1].text = "$ " + moneyPlayer / 100 * 25;
        moneyBetTexts[2].text = "$ " + moneyPlayer / 100 * 50;
        moneyBetTexts[3].text = "$ " + moneyPlayer / 100 * 75;
        moneyBetTexts[4].text = "$ " + moneyPlayer;
        betSlider.maxValue = moneyPlayer;
        betSlider.value = 0;
    }

    /// <summary>
    /// The slider value is rounded, and a value of 0 or less does nothing and leaves the panel
    /// open. A value at or above the local balance sends CuocAllRequest; anything else sends
    /// ToRequest with the amount.
    /// </summary>
    public void ClickXacNhan()
    {
        int moneyBet = Mathf.RoundToInt(betSlider.value);
        if (moneyBet <= 0)
        {
            return;
        }
        if (moneyBet >= GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).money)
        {
            Controller.OnHandleUIEvent("CuocAllRequest");
        }
        else
        {
            Controller.OnHandleUIEvent("ToRequest", moneyBet);
        }
        betPanel.SetActive(false);
    }
    /// <summary>
    /// Steps the slider up by the table bet, clamped to its maximum. For example 950 plus 100 with
    /// a maximum of 1000 gives 1000.
    /// </summary>
    public void ClickAddBetBtn()
    {
        int moneyBet = Mathf.RoundToInt(betSlider.value) + Convert.ToInt32(AppConfig.GameConfig.TableBet);
        if (moneyBet > Mathf.RoundToInt(betSlider.maxValue))
        {
            moneyBet = Mathf.RoundToInt(betSlider.maxValue);
        }
        betSlider.value = moneyBet;
    }
    /// <summary>
    /// Steps the slider down by the table bet, never below 0.
    /// </summary>
    public void ClickSubBetBtn()
    {
        int moneyBet = Mathf.RoundToInt(betSlider.value) - Convert.ToInt32(AppConfig.GameConfig.TableBet);
        if (moneyBet < 0)
        {
            moneyBet = 0;
        }
        betSlider.value = moneyBet;
    }
    /// <summary>
    /// Sends the UP_BAI request.
    /// </summary>
    public void ClickUpBai()
    {
        Controller.OnHandleUIEvent("UpBaiRequest");
    }
    /// <summary>
    /// Sends the ready request. HandleNguoiChoiSanSang shows the result.
    /// </summary>
    public void ClickSanSang()
    {
        Controller.OnHandleUIEvent("SanSangRequest");
    }
    /// <summary>
    /// Does nothing while the start gate is closed. With the gate open, it refuses with a popup if
    /// any seat is not playing, and otherwise sends the start request.
    /// </summary>
    public void ClickBatDau()
    {
        if (batDauGameDuocChua)
        {
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                if (!listPlayersView[i].isPlaying)
                {
                    {
                        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_tat_ca_san_sang"));
                        return;
                    }
                }
            }
            Controller.OnHandleUIEvent("BatDauRequest");
        }
    }
    /// <summary>
    /// Both bet labels show the slider value. The total label adds the higher of the bet level and
    /// the local currAg, so level 300, currAg 100 and slider 200 show 500.
    /// </summary>
    public void UpdateTextSlider()
    {
        betSliderText.text = "$ " + MoneyHelper.FormatMoneyNormal((int)betSlider.value);
        betHientaiText.text = "$ " + MoneyHelper.FormatMoneyNormal((int)betSlider.value);
        int moneyAdd = 0;
        PlayersViewScript pl = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);
        if (pl != null)
        {
            moneyAdd = pl.GetComponent<PlayerPokerDisplay>().currAg;
        }
        if (mucCuocHientai > moneyAdd)
        {
            currAgBetText.text = "$ " + MoneyHelper.FormatMoneyNormal(((int)betSlider.value + mucCuocHientai));
        }
        else
        {
            currAgBetText.text = "$ " + MoneyHelper.FormatMoneyNormal(((int)betSlider.value + moneyAdd));
        }
    }
    /// <summary>
    /// isSliderBet defaults to false, so every three-argument call also hides the bet panel.
    /// </summary>
    public void SetActiveButtonInGame(bool isTheo, bool isTo, bool isBoLuot, bool isSliderBet = false)
    {
        if (objTheo != null)
            objTheo.SetActive(isTheo);
        if (objTo != null)
            objTo.SetActive(isTo);
        if (objBoLuot != null)
            objBoLuot.SetActive(isBoLuot);
        if (betSlider != null)
            betPanel.SetActive(isSliderBet);
    }
    /// <summary>
    /// Shows or hides the start and ready buttons, skipping any that are unassigned.
    /// </summary>
    public void SetActiveButtonInTable(bool isBatDau, bool isSanSang)
    {
        if (objBatDau != null)
            objBatDau.SetActive(isBatDau);
        if (objSanSang != null)
            objSanSang.SetActive(isSanSang);
    }
    /// <summary>
    /// True only when the local user's seat is master.
    /// </summary>
    public bool GettShowKick()
    {
        if (GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).isMaster)
            return true;
        return false;
    }
    // reconnect
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void WaitConnectToLeaveTable(params object[] param)
    {
        // If connected, sends the leave request and resets the attempt count. Otherwise it
        // reconnects and rechecks through WaitConnect after a second, for counts 0 to 3, which
        // makes four attempts. The fifth call resets the count, hides loading and shows a retry
        // popup whose confirm restarts the cycle.
        if (GameControl.instance.cubeia.isConnected())
        {
            Controller.OnHandleUIEvent("LeaveTableRequest");
            countWaitToLeaveTable = 0;
        }
        else
        {
            if (countWaitToLeaveTable < 4)
            {
                GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
                countWaitToLeaveTable++;
                StartCoroutine(WaitConnect());
            }
            else
            {
                StopCoroutine(WaitConnect());
                countWaitToLeaveTable = 0;
                PopupAndLoadingScript.instance.HideLoading();
                if (PopupAndLoadingScript.instance.messageSytem != null)
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("reconect_retry"), delegate
                    {
                        StartCoroutine(WaitConnect());
                    });
                }
            }
        }
    }
    /// <summary>
    /// Waits one second and re-enters WaitConnectToLeaveTable with no parameters.
    /// </summary>
    IEnumerator WaitConnect()
    {
        yield return new WaitForSeconds(1);
        WaitConnectToLeaveTable();
    }
    /// <summary>
    /// param[0] is a name and param[1] a boxed long amount. The credit is applied through
    /// NhanTienTuSeverDelay.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void NhanTienTuSV(params object[] param)
    {
        // hien xong ket qua moi cong
        StartCoroutine(NhanTienTuSeverDelay(param));

    }
    /// <summary>
    /// Waits until no hand is running, plus one second, so the credit lands after the end-of-hand
    /// balances. An unseated name is ignored.
    /// </summary>
    IEnumerator NhanTienTuSeverDelay(params object[] param)
    {
        yield return new WaitUntil(() => !isPlaying);
        yield return new WaitForSeconds(1);
        PlayersViewScript pl = GetPlayerViewWithName((string)param[0]);
        long money = (long)param[1];
        if (pl != null)
        {
            // The amount is added to the stored money and to the balance on screen.
            money += pl.money;
            pl.money = money;
            pl.SetTien(money);
        }
    }
    /// <summary>
    /// Sets VIP level 1 on the local seat and shows the VIP popup.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowUpVip(params object[] param)
    {
        GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).SetVip(1);
        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
    }
    /// <summary>
    /// param[0] is the new bet as a boxed long. It updates the header and config, leaves only the
    /// master marked playing, clears every ready mark, and shows the bet in a toast.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ChangeBetTable(params object[] param)
    {
        long betChange = (long)param[0];
        SetInfoTable(AppConfig.GameConfig.TableID, betChange);
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
            listPlayersView[i].SetReady(false);
        }
        PopupAndLoadingScript.instance.toast.showToast(string.Format(AppConfig.ClientConfig.Language.GetText("change_bet_table"), betChange));
    }
}
