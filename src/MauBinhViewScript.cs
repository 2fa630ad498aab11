/*
 * Runs the client view of a card table where each hand is split into rows of 3, 5 and 5 cards.
 * Server events arrive through the methods tagged HandleUpdateEvent: they seat player views, deal
 * cards, track each player's sorting state, show round results and update the jackpot. Button
 * clicks go back out as named requests through Controller.OnHandleUIEvent. The shared state is
 * listPlayersView (the seated views, capped at nUser), playerMe and the isPlaying flag. While
 * isPlaying is true, joins are parked in listThangVaoBan and leaves in listThangThoat; both are
 * applied only by CoNhungThangThoat, which is reached through SetActiveCardHand and
 * DelaySetActiveCardHand, so that call must follow each round before the table reopens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Spine.Unity;
using DG.Tweening;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;
using Us.Mobile.CoreBase;
using Us.Mobile.Utilites;

/// <summary>
/// Implements IHasChanged through the HasDrop, HasBeginDrag, HasDrag and HasEndDrag methods in the
/// Event Draw region, which drive the drag preview card and relabel the rows after a drop.
/// </summary>
public class MauBinhViewScript :  BaseAppScript, IHasChanged
{
    /// <summary>
    /// Static handle set in InitGameScriptInAwake; each new instance overwrites it.
    /// </summary>
    public static MauBinhViewScript instance;
    /// <summary>
    /// The local user's seat, found by comparing display names with UserInfo.UNAME; it stays null
    /// until a join or reconnect handler meets that name.
    /// </summary>
    private PlayersViewScriptMauBinh playerMe;
    [SerializeField]
    private Text idTableTxt;
    [SerializeField]
    private Text muccuocTxt;
    [SerializeField]
    private Text txt_game_name;
    [SerializeField]
    private GameObject objBatDau;
    [SerializeField]
    private GameObject objSanSang;
    [SerializeField]
    private GameObject objSoBai;
    [SerializeField]
    private GameObject objDoiChi;
    [SerializeField]
    private GameObject objXepBai;
    [SerializeField]
    private GameObject objXepLai;
    [SerializeField]
    private GameObject objPanelPlayers;
    [SerializeField]
    private GameObject bg_change_scene;
    /// <summary>
    /// Seat anchors passed to GameControl.XepChoNgoiMauBinh each time the seating is rearranged.
    /// </summary>
    [SerializeField]
    private Transform[] tf_pos_player;
    [SerializeField]
    private TimeCountDown timeCountDown;
    [SerializeField]
    private Image objItemChatAction; //--> Hop thoai chat action
    [SerializeField]
    private Text Txt_Jackpot;
    /// <summary>
    /// Preview card that follows the pointer during a drag; hidden by SetInfoTable, on drop and at
    /// drag end.
    /// </summary>
    [SerializeField]
    private Card card_show_mb;
    /// <summary>
    /// Row labels: indices 0 to 2 are written per row by SetLoaiBaiCuaChi, and index 1 alone
    /// carries whole-hand results.
    /// </summary>
    [SerializeField]
    private Text[] txt_typecards;
    /// <summary>
    /// Score labels indexed by the same row number as txt_typecards; KetThucGameRoiGameMoiThoi
    /// walks both with txt_typecards.Length, so this array must be at least as long.
    /// </summary>
    [SerializeField]
    private Text[] txt_score_chi;
    /// <summary>
    /// Effect prefab for a hit on one player; when empty it is loaded from the prefabs bundle on
    /// first use and then kept here.
    /// </summary>
    [SerializeField]
    private GameObject obj_sap_ham;
    /// <summary>
    /// Effect prefab shown over every other player; loaded and kept the same way as obj_sap_ham.
    /// </summary>
    [SerializeField]
    private GameObject obj_sap_lang;
    [SerializeField]
    private Image img_hu;
    [SerializeField]
    private Image obj_light_1;
    [SerializeField]
    private Image obj_light_2;
    /// <summary>
    /// Active exactly while the jackpot display is on (see SetPlayHu), so its activeSelf is read as
    /// the jackpot switch.
    /// </summary>
    [SerializeField]
    private GameObject img_tick;
    /// <summary>
    /// Chip that flies to img_hu when money goes into the jackpot; hidden at start and after each
    /// flight.
    /// </summary>
    [SerializeField]
    private GameObject obj_chip;

    /// <summary>
    /// Seated views, at most nUser; name lookups, reseating, dealing and round checks all read this
    /// list.
    /// </summary>
    public List<PlayersViewScriptMauBinh> listPlayersView = new List<PlayersViewScriptMauBinh>();
    /// <summary>
    /// Seat cap: every add checks Count &lt; nUser, and a view that does not fit is destroyed or
    /// left waiting.
    /// </summary>
    private int nUser = 4;
    /// <summary>
    /// Every player object created by the idle, running and reconnect join handlers, handed to
    /// ScaleNhieuPlayer to grow them in after reseating.
    /// </summary>
    List<GameObject> players = new List<GameObject>();
    /// <summary>
    /// Set by a deal or reconnect and cleared only at the end of CoNhungThangThoat; while true,
    /// joins and leaves are queued and Back refuses to leave.
    /// </summary>
    private bool isPlaying = false;
    /// <summary>
    /// Cleared at round end; set again after hands are revealed or when this user becomes master
    /// outside a round.
    /// </summary>
    private bool batDauGameDuocChua = false;
    /// <summary>
    /// Arms one automatic submit near the end of the countdown (see Update); set by each deal,
    /// cleared by any submit, by reconnect and at round end.
    /// </summary>
    private bool isAutoSo = true;
    /// <summary>
    /// Views of players who joined during a round; hidden and absent from listPlayersView until
    /// CoNhungThangThoat seats them.
    /// </summary>
    private List<PlayersViewScriptMauBinh> listThangVaoBan = new List<PlayersViewScriptMauBinh>();
    /// <summary>
    /// Copy of the last result list, refilled at each round end.
    /// </summary>
    private List<DataPlayer> ListDataPlayerFinish = new List<DataPlayer>();
    /// <summary>
    /// Makes DelayOutTable load the room scene at most once.
    /// </summary>
    private bool IsThoatBan = false;
    /// <summary>
    /// Names that left during a round, replayed by CoNhungThangThoat.
    /// </summary>
    private List<string> listThangThoat = new List<string>();

    /// <summary>
    /// Displayed jackpot amount; replaced by UpdateMoneyJackpot and raised locally by JackpotG.
    /// </summary>
    private long moneyJackpot = 0;

    protected override void InitGameScriptInAwake()
    {
        // The singleton is set during Awake, before any Start runs.
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override Interface.IController CreateController()
    {
        // Returns a MauBinhController built with this view.
        return new MauBinhController(this);
    }

    protected override void InitGameScriptInStart()
    {
        // Starts the deferred setup and a delayed reseat, and clears chat history left from
        // earlier tables.
        base.InitGameScriptInStart();
        StartCoroutine(WaitInit());
        StartCoroutine(ChoXepLaiCho());
        GameControl.instance.historyChat.Clear();
    }

    /// <summary>
    /// Raised from 0 to 1 by ThuaSapHam and DanhSapCaLang, set to 2 when an effect animation
    /// completes or by the 4-second fallback, and reset to 0 at round end.
    /// </summary>
    public int IsWait { get; set; }// 0.la khong do--1 nghia la dang phat --2 phat xong 

    private IEnumerator WaitInit()
    {
        // The setup below waits until the end of the current frame.
        yield return new WaitForEndOfFrame();
        Card.setCardType(99);
        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");
        GameControl.instance.UnloadSubScene();
        if (!bg_change_scene.activeSelf)
        {
            bg_change_scene.SetActive(true);
        }
        PopupAndLoadingScript.instance.SetPositionAlert(10);
        // The controller starts only after the other scenes are unloaded and the background is
        // shown, so incoming events land on a prepared view.
        Controller.StartController();
        // The chat action bubble is moved under the player panel, the same parent as the seat
        // views it moves between.
        objItemChatAction.transform.SetParent(objPanelPlayers.transform);
        JackpotMoneyRequest();
        // Two endless blinks in opposite phase: light 1 fades to 0 then back to 1, light 2 fades
        // to 1 then to 0, each step 0.2 s, giving a 0.4 s cycle that SetLoops(-1) repeats forever.
        Sequence mySequence1 = DOTween.Sequence();
        Tween tw1 = obj_light_1.DOFade(0, 0.2f);
        Tween tw2 = obj_light_1.DOFade(1, 0.2f);
        mySequence1.Append(tw1);
        mySequence1.Append(tw2);
        mySequence1.SetLoops(-1);
        mySequence1.Play();

        Sequence mySequence2 = DOTween.Sequence();
        Tween tw3 = obj_light_2.DOFade(1, 0.2f);
        Tween tw4 = obj_light_2.DOFade(0, 0.2f);
        mySequence2.Append(tw3);
        mySequence2.Append(tw4);
        mySequence2.SetLoops(-1);
        mySequence2.Play();

        // The jackpot display starts off (lights and tick hidden) until JackpotOnOff switches it.
        SetPlayHu(false);
        obj_chip.SetActive(false);
    }

    private void OnChangeToggleAuto(bool auto)
    {
    }

    IEnumerator ChoXepLaiCho()
    {
        // Two seconds after start, whatever views exist are reseated, with no callback.
        yield return new WaitForSeconds(2);
        GameControl.instance.XepChoNgoiMauBinh(listPlayersView, tf_pos_player, false, null);
    }

    private void Update()
    {
        base.Update();
        // Automatic submit: once timeCurrent drops below 2 during a round with no submit yet,
        // ClickSoBai sends the current order; clearing isAutoSo stops it from firing again on
        // every later frame.
        if (timeCountDown.timeCurrent < 2 && isAutoSo && isPlaying)
        {
            ClickSoBai();
            isAutoSo = false;
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void SetInfoTable(params object[] param)
    {
        // param[0] must be a boxed int and param[1] a boxed long, or the unboxing casts throw;
        // ChangeBetTable passes exactly those types.
        AppConfig.GameConfig.TableID = (int)param[0];
        AppConfig.GameConfig.TableBet = (long)param[1];
        idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
        muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;
        if (card_show_mb != null)
        {
            card_show_mb.setSmall(false);
            card_show_mb.SetVisible(false);
        }
        string name_game;
        // The game name label changes only when the current game id maps to a non-empty name.
        AppConfig.GameConfig.ListGameName.TryGetValue(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID, out name_game);
        if (!string.IsNullOrEmpty(name_game))
        {
            txt_game_name.text = name_game;
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void ShowMessage(params object[] param)
    {
        // param[0] is shown as a toast.
        string message = (string)param[0];
        PopupAndLoadingScript.instance.toast.showToast(message);
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleVaoBanBinhThuong(params object[] param)
    {
        // Joining an idle table: names already seated are refreshed, and unknown names get a new
        // view that starts inactive at zero scale and is seated only if there is room. The master
        // always counts as playing, others follow their ready flag. All objects in players are
        // then reseated and grown in.
        GameControl.instance.IsView = false;
        List<DataPlayer> listData = (List<DataPlayer>)param[0];
        for (int i = 0; i < listData.Count; i++)
        {
            PlayersViewScriptMauBinh player = GetPlayerViewWithName(listData[i].displayName);
            if (player == null)
            {
                //1.kiem tra thang do da co ben list chua co thi thoi
                GameObject objPlayer = (GameObject)Instantiate(PopupAndLoadingScript.instance.objPlayerMauBinh);
                objPlayer.transform.SetParent(objPanelPlayers.transform);
                objPlayer.transform.localPosition = Vector3.zero;
                objPlayer.transform.localScale = Vector3.zero;
                players.Add(objPlayer);
                player = objPlayer.GetComponent<PlayersViewScriptMauBinh>();
                player.SetInfoPlayers(listData[i].displayName, listData[i].moneyChip.ToString(), listData[i].vip, listData[i].avatarID, listData[i].fId);
                player.SetActiveMaster(listData[i].isMaster);
                if (listData[i].isMaster)
                {
                    player.SetPlaying(true);
                }
                else
                {
                    player.SetReady(listData[i].isReady);
                    player.SetPlaying(listData[i].isReady);
                }
                // Cards are set up but hidden, and the view stays inactive here.
                player.cardMauBinh.Init();
                player.cardMauBinh.SetActiveCard(false);
                player.gameObject.SetActive(false);
                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    playerMe = player;
                    // objSanSang comes first, and the master branch below replaces it: objBatDau
                    // when the incoming list has more than one entry, otherwise no button.
                    SetActiveButton(false, true, false, false, false, false);
                    player.cardMauBinh.SetTouchCardHand(true);
                    if (player.isMaster)
                    {
                        if (listData.Count > 1)
                        {
                            SetActiveButton(true, false, false, false, false, false);
                        }
                        else
                        {
                            SetActiveButton(false, false, false, false, false, false);
                        }
                    }
                }
                else
                {
                    player.cardMauBinh.SetTouchCardHand(false);
                }
                // A view is seated only if it is not listed yet and fewer than nUser are seated;
                // with 4 seated, a fifth name is created and then destroyed at once.
                if (!listPlayersView.Contains(player) && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(player);
                }
                else
                {
                    Destroy(player.gameObject);
                }
            }
            else
            {
                player.SetInfoPlayers(listData[i].displayName, listData[i].moneyChip.ToString(), listData[i].vip, listData[i].avatarID, listData[i].fId);
                player.SetActiveMaster(listData[i].isMaster);
                if (listData[i].isMaster)
                {
                    player.SetPlaying(true);
                }
                else
                {
                    player.SetReady(listData[i].isReady);
                    player.SetPlaying(listData[i].isReady);
                }
                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    playerMe = player;
                    player.cardMauBinh.SetTouchCardHand(true);
                    if (player.isMaster)
                    {
                        // For an already seated master objBatDau shows without the player count
                        // check used for new views.
                        SetActiveButton(true, false, false, false, false, false);
                    }
                    else
                    {
                        SetActiveButton(false, true, false, false, false, false);
                    }
                }
                else
                {
                    player.cardMauBinh.SetTouchCardHand(false);
                }
            }
        }
        // Reseat first, then animate every object in players up from zero scale.
        GameControl.instance.XepChoNgoiMauBinh(listPlayersView, tf_pos_player, false, delegate
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
        });
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleVaoBanDangDanh(params object[] param)
    {
        // Joining a table mid-round: all previous views are destroyed and rebuilt from the list
        // with every button hidden. Only masters are marked playing, no card touch is set, and
        // cards are set up but not dealt.
        GameControl.instance.IsView = false;
        SetActiveButton(false, false, false, false, false, false);
        List<DataPlayer> listData = (List<DataPlayer>)param[0];
        //xoa het ben cu
        if (listPlayersView.Count > 0)
        {
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                GameObject objDestroy = listPlayersView[i].gameObject;
                Destroy(objDestroy);
            }
            // Destroy takes effect at frame end, but clearing the list right away means no lookup
            // can find the old views meanwhile.
            listPlayersView.Clear();
        }
        for (int i = 0; i < listData.Count; i++)
        {
            GameObject objPlayer = (GameObject)Instantiate(PopupAndLoadingScript.instance.objPlayerMauBinh);
            objPlayer.transform.SetParent(objPanelPlayers.transform);
            objPlayer.transform.localPosition = Vector3.zero;
            objPlayer.transform.localScale = Vector3.zero;
            players.Add(objPlayer);
            PlayersViewScriptMauBinh player = objPlayer.GetComponent<PlayersViewScriptMauBinh>();
            if (player != null)
            {
                player.SetInfoPlayers(listData[i].displayName, listData[i].moneyChip.ToString(), listData[i].vip, listData[i].avatarID, listData[i].fId);
                player.SetActiveMaster(listData[i].isMaster);
                if (player.isMaster)
                {
                    player.SetPlaying(true);
                }
                player.gameObject.SetActive(false);
                player.cardMauBinh.Init();
                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    playerMe = player;
                }

                //3.add vao cuoi cung
                if (!listPlayersView.Contains(player) && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(player);
                }
                else
                {
                    Destroy(player.gameObject);
                }
            }
        }
        GameControl.instance.XepChoNgoiMauBinh(listPlayersView, tf_pos_player, false, delegate
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
        });
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleVaoBanReconnect(params object[] param)
    {
        // Reconnecting mid-round: with no seated views they are built from the list at full scale
        // with no grow-in, otherwise the views whose names match are refreshed. The cards of each
        // matching player are then dealt again from the list.
        List<DataPlayer> listData = (List<DataPlayer>)param[0];
        SetActiveButton(false, false, false, false, false, false);
        if (listPlayersView.Count <= 0)
        {
            for (int i = 0; i < listData.Count; i++)
            {
                GameObject objPlayer = (GameObject)Instantiate(PopupAndLoadingScript.instance.objPlayerMauBinh);
                objPlayer.transform.SetParent(objPanelPlayers.transform);
                objPlayer.transform.localScale = Vector3.one;
                players.Add(objPlayer);
                PlayersViewScriptMauBinh player = objPlayer.GetComponent<PlayersViewScriptMauBinh>();
                if (player != null)
                {
                    player.SetInfoPlayers(listData[i].displayName, listData[i].moneyChip.ToString(), listData[i].vip, listData[i].avatarID, listData[i].fId);
                    player.SetActiveMaster(listData[i].isMaster);
                    if (player.isMaster)
                    {
                        player.SetPlaying(true);
                    }
                    else
                    {
                        // Non-masters take the ready flag.
                        player.SetPlaying(listData[i].isReady);
                    }
                    player.cardMauBinh.Init();
                    player.gameObject.SetActive(false);
                    if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                    {
                        playerMe = player;
                        player.cardMauBinh.SetTouchCardHand(true);
                    }
                    else
                    {
                        player.cardMauBinh.SetTouchCardHand(false);
                    }

                    if (!listPlayersView.Contains(player) && listPlayersView.Count < nUser)
                    {
                        listPlayersView.Add(player);
                    }
                    else
                    {
                        Destroy(player.gameObject);
                    }
                }
            }
            GameControl.instance.XepChoNgoiMauBinh(listPlayersView, tf_pos_player, false, null);
        }
        else
        {
            for (int i = 0; i < listData.Count; i++)
            {
                PlayersViewScriptMauBinh player = GetPlayerViewWithName(listData[i].displayName);
                if (player != null)
                {
                    player.SetInfoPlayers(listData[i].displayName, listData[i].moneyChip.ToString(), listData[i].vip, listData[i].avatarID, listData[i].fId);
                    player.SetActiveMaster(listData[i].isMaster);
                    if (player.isMaster)
                    {
                        player.SetPlaying(true);
                    }
                    if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                    {
                        playerMe = player;
                    }
                }
            }
        }
        // Redeal: this user's cards, once laid out, bring back objSoBai, objXepBai and objDoiChi;
        // another player whose isXepXong is set gets SetSoBai(false) after the cards are placed.
        for (int i = 0; i < listData.Count; i++)
        {
            PlayersViewScriptMauBinh player = GetPlayerViewWithName(listData[i].displayName);
            if (player != null)
            {
                // The flag is copied into a local so the callback reads this player's value; a
                // closure on listData[i] would read i after the loop has moved on.
                bool isXepXong = listData[i].isXepXong;
                if (listData[i].displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    player.cardMauBinh.SetCard(listData[i].cards, true, delegate {
                        SetActiveButton(false, false, true, true, false, true);
                    });
                    SetLoaiBai(listData[i].cards);
                }
                else
                {
                    player.cardMauBinh.SetCard(listData[i].cards, false, delegate {
                        if (isXepXong)
                        {
                            player.cardMauBinh.SetSoBai(false);
                        }
                    });
                }
            }
        }
        // No automatic submit after reconnect, and the round counts as running, so joins and
        // leaves are queued.
        isAutoSo = false;
        isPlaying = true;
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleNguoiChoiKhacVaoBan(params object[] param)
    {
        // Another player arrives. With nobody seated yet, the call is retried through
        // ChoTatCaVaoDa a second later, and again each second while the list stays empty. Outside
        // a round the view is seated if there is room, with a knock sound, then reseated and grown
        // in. During a round it waits hidden in listThangVaoBan.
        DataPlayer dataplayer = (DataPlayer)param[0];
        if (listPlayersView.Count <= 0)
        {
            StartCoroutine(ChoTatCaVaoDa(dataplayer));
            return;
        }
        StopCoroutine("ChoTatCaVaoDa");
        GameObject objPlayer = (GameObject)Instantiate(PopupAndLoadingScript.instance.objPlayerMauBinh);
        objPlayer.transform.SetParent(objPanelPlayers.transform);
        objPlayer.transform.localPosition = Vector3.zero;
        objPlayer.transform.localScale = Vector3.zero;
        PlayersViewScriptMauBinh player = objPlayer.GetComponent<PlayersViewScriptMauBinh>();
        if (player != null)
        {
            player.SetInfoPlayers(dataplayer.displayName, dataplayer.moneyChip.ToString(), dataplayer.vip, dataplayer.avatarID, dataplayer.fId);
            player.SetActiveMaster(dataplayer.isMaster);
            player.cardMauBinh.Init();
            player.cardMauBinh.SetTouchCardHand(false);
            player.gameObject.SetActive(false);
            if (!isPlaying)
            {
                if (!listPlayersView.Contains(player) && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(player);
                    SoundControl.instance.PlaySound("knock");
                }
                else
                {
                    Destroy(player.gameObject);
                }
            }
            else
            {
                listThangVaoBan.Add(player);
            }
        }
        if (!isPlaying)
        {
            GameControl.instance.XepChoNgoiMauBinh(listPlayersView, tf_pos_player, false, delegate
            {
                StartCoroutine(GameControl.instance.ScalePlayer(objPlayer));
            });
            // A master user gets objBatDau once at least two are seated.
            if (listPlayersView.Count > 1)
            {
                if (playerMe != null)
                {
                    if (playerMe.isMaster)
                    {
                        SetActiveButton(true, false, false, false, false, false);
                    }
                }
            }
        }
    }

    private IEnumerator ChoTatCaVaoDa(DataPlayer dataplayer)
    {
        // dataplayer becomes the single params element, so the handler reads it as param[0].
        yield return new WaitForSeconds(1);
        HandleNguoiChoiKhacVaoBan(dataplayer);
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleNguoiChoiSanSang(params object[] param)
    {
        // The named player is marked playing, and also ready unless master, in both the seated
        // list and the mid-round list; when it is this user, every button is hidden.
        string name = (string)param[0];
        PlayersViewScriptMauBinh player = GetPlayerViewWithName(name);
        if (player != null)
        {
            if (player.isMaster == false)
            {
                player.SetReady(true);
            }
            player.SetPlaying(true);
        }
        //Neu vao ban dang choi thi sang thi ko vao trong ban duoc
        //thi sang luon xem ho vao chua
        for (int i = 0; i < listThangVaoBan.Count; i++)
        {
            if (name.Equals(listThangVaoBan[i].GetNamePlayer()))
            {
                if (listThangVaoBan[i].isMaster == false)
                {
                    listThangVaoBan[i].SetReady(true);
                }
                listThangVaoBan[i].SetPlaying(true);
                break;
            }
        }
        if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButton(false, false, false, false, false, false);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleChuyenChuBan(params object[] param)
    {
        // The master mark moves to nameNew: it is cleared on every seated view, then the new
        // master is marked playing and not ready; a waiting mid-round view with that name gets the
        // same marks. When this user becomes master outside a round, objBatDau shows.
        string nameNew = (string)param[0];
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetActiveMaster(false);
        }
        PlayersViewScriptMauBinh player = GetPlayerViewWithName(nameNew);
        if (player != null)
        {
            player.SetActiveMaster(true);
            player.SetPlaying(true);
            player.SetReady(false);
        }
        //Neu vao ban dang choi thi sang thi ko vao trong ban duoc
        //thi sang luon xem ho vao chua
        for (int i = 0; i < listThangVaoBan.Count; i++)
        {
            if (nameNew.Equals(listThangVaoBan[i].GetNamePlayer()))
            {
                listThangVaoBan[i].SetActiveMaster(true);
                listThangVaoBan[i].SetReady(false);
                listThangVaoBan[i].SetPlaying(true);
                break;
            }
        }
        if (nameNew.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            if (!isPlaying)
            {
                SetActiveButton(true, false, false, false, false, false);
                batDauGameDuocChua = true;
            }
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleChiaBai(params object[] param)
    {
        // Deal: param[0] holds this user's cards and param[1] the countdown, and only views with
        // isPlaying get cards. This user's hand is reset, made touchable and shows objSoBai,
        // objXepBai and objDoiChi once laid out. Every other playing view gets the same array,
        // untouchable and with no callback.
        isPlaying = true;
        isAutoSo = true;
        int[] cards = (int[])param[0];
        int timeCountDown = (int)param[1];
        SetActiveButton(false, false, false, false, false, false);
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            if (listPlayersView[i].isPlaying)
            {
                listPlayersView[i].SetReady(false);
                // Here the names are compared after ToLower, while every other match in this class
                // is exact.
                if (listPlayersView[i].GetNamePlayer().ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    listPlayersView[i].cardMauBinh.ResetCard();
                    listPlayersView[i].cardMauBinh.SetTouchCardHand(true);
                    listPlayersView[i].cardMauBinh.SetCard(cards, true, delegate {
                        SetActiveButton(false, false, true, true, false, true);
                    });
                }
                else
                {
                    listPlayersView[i].cardMauBinh.SetTouchCardHand(false);
                    listPlayersView[i].cardMauBinh.SetCard(cards, false, null);
                }
            }
        }
        // this is needed because the parameter shadows the field. Five is taken off the server
        // value, so 60 shows as 55 and the check in Update fires earlier than the server value.
        this.timeCountDown.SetTime(timeCountDown - 5, true);
        // Row labels follow the dealt order until the user rearranges.
        SetLoaiBai(cards);
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleXepXong(params object[] param)
    {
        // The named player has submitted; for this user only objXepLai stays and the hand locks.
        string name = (string)param[0];
        PlayersViewScriptMauBinh player = GetPlayerViewWithName(name);
        if (player != null)
        {
            player.SetXepBaiXong();
            if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                SetActiveButton(false, false, false, false, true, false);
                player.cardMauBinh.SetTouchCardHand(false);
            }
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleXepLai(params object[] param)
    {
        // The reverse of HandleXepXong: the named player is sorting again, and for this user the
        // hand unlocks and objSoBai, objXepBai and objDoiChi return.
        string name = (string)param[0];
        PlayersViewScriptMauBinh player = GetPlayerViewWithName(name);
        if (player != null)
        {
            player.SetXepLaiBai();
            if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                SetActiveButton(false, false, true, true, false, true);
                player.cardMauBinh.SetTouchCardHand(true);
            }
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleInvite(params object[] param)
    {
        // An empty list means nobody is free to invite: loading is hidden, any open invite view is
        // closed and a busy message is shown. Otherwise the invite scene loads and gets the list
        // once it is ready.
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
        });
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleChatTrongGame(params object[] param)
    {
        // A seated sender has three outcomes. A non-empty msg shows as a bubble and is saved to
        // history. The seven ids *f1 to *f7 play an action from sender to target through
        // objItemChatAction, only if the target is seated, and are not saved. Any other id shows
        // as an emotion and is saved. ON_CHAT is posted in all three cases, and unseated senders
        // are ignored.
        string nameSent = (string)param[0];
        string nameTarget = (string)param[1];
        string msg = (string)param[2];
        string iconId = (string)param[3];

        PlayersViewScriptMauBinh playerSent = GetPlayerViewWithName(nameSent);
        if (playerSent != null)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                playerSent.SetChat(msg);
                GameControl.instance.SaveHistoryChat(nameSent, msg, string.Empty);
            }
            else if (iconId.Equals("*f1") || iconId.Equals("*f2") || iconId.Equals("*f3") || iconId.Equals("*f4") || iconId.Equals("*f5") || iconId.Equals("*f6") || iconId.Equals("*f7"))
            {
                PlayersViewScriptMauBinh playerTarget = GetPlayerViewWithName(nameTarget);
                if (playerTarget != null)
                {
                    GameControl.instance.GenChatAction(playerSent.transform, playerTarget.transform, iconId, objItemChatAction);
                }

            }
            else
            {
                playerSent.SetChatEmotion(iconId);
                GameControl.instance.SaveHistoryChat(nameSent, string.Empty, iconId);
            }
            this.postEvent(EventID.ON_CHAT);
        }
    }

    public void HideChatActionInPlayer()
    {
        // Hides the chat action on each seated view.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].HideChatAction();
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void KetThucGameRoiGameMoiThoi(params object[] param)
    {
        // The jackpot amount is refreshed only while the jackpot display is on.
        if (img_tick.activeSelf)
        {
            JackpotMoneyRequest();
        }
        batDauGameDuocChua = false;
        isAutoSo = false;
        IsWait = 0;
        // The caller's entries are copied into this list instead of keeping the caller's list
        // object.
        ListDataPlayerFinish.Clear();
        ListDataPlayerFinish.AddRange((List<DataPlayer>)param[0]);
        bool typeSapHam = (bool)param[1];
        bool typeSapLang = (bool)param[2];
        for (int i = 0; i < ListDataPlayerFinish.Count; i++)
        {
            PlayersViewScriptMauBinh player = GetPlayerViewWithName(ListDataPlayerFinish[i].displayName);
            if (player != null)
            {
                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    AppConfig.ClientConfig.UserInfo.CASH_SILVER = ListDataPlayerFinish[i].moneyChip;
                    SetActiveButton(false, false, false, false, false, false);
                    player.cardMauBinh.SetCardKhiKetThuc(ListDataPlayerFinish[i], typeSapHam, typeSapLang);
                    player.cardMauBinh.SetTouchCardHand(false);
                }
                else
                {
                    player.cardMauBinh.SetCardKhiKetThuc(ListDataPlayerFinish[i], typeSapHam, typeSapLang);
                }
                player.SetEffectText(string.Empty);
            }
        }
        for (int i = 0; i < txt_typecards.Length; i++)
        {
            txt_typecards[i].gameObject.SetActive(false);
            txt_score_chi[i].gameObject.SetActive(false);
        }
        timeCountDown.SetTime(0, false);
    }

    public void SetActiveCardHand()
    {
        // Users at level 0 or below count games here, and from the second game on each call sends
        // UpVipRequest.
        if (AppConfig.ClientConfig.UserInfo.LEVEL <= 0)
        {
            GameControl.instance.NumGames++;
            GameControl.instance.NumGamesXD = 0;

            if (GameControl.instance.NumGames >= 2)
            {
                Controller.OnHandleUIEvent("UpVipRequest");
            }
        }

        // Debounce: CancelInvoke drops a pending reveal, so three calls in a row give a single
        // reveal 3 s after the last one.
        CancelInvoke("DelaySetActiveCardHand");
        Invoke("DelaySetActiveCardHand", 3);
    }

    private void DelaySetActiveCardHand()
    {
        // Reveals each seated hand, skipping null entries, then applies the queued joins and
        // leaves.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            if(listPlayersView[i]!= null)
            {
                listPlayersView[i].SetActiveCardHand();
            }          
        }
        batDauGameDuocChua = true;
        StartCoroutine(CoNhungThangThoat());
    }

    /// <summary>
    /// Fires a shot from playerFire at the view named nameSapHam; when it lands, the effect plays
    /// once at the target and is destroyed when the animation completes, which sets IsWait to 2.
    /// callback runs right after the shot starts, not after the animation. Exceptions are logged
    /// and swallowed, which can skip callback.
    /// </summary>
    public void ThuaSapHam(PlayersViewScriptMauBinh playerFire, string nameSapHam, UnityAction callback)
    {
        try
        { 
            if (IsWait == 0)
            {
                IsWait = 1;
            }

            PlayersViewScriptMauBinh pl = GetPlayerViewWithName(nameSapHam);
            if (pl != null)
            {
                playerFire.FirePlayerSapHam(pl.transform, () =>
                {
                    // On first use the prefab is loaded and kept in obj_sap_ham, and the 4-second
                    // fallback sets IsWait to 2 even if loading or the animation never completes.
                    if (obj_sap_ham == null)
                    {
                        Debug.LogError("Chuan bi tai bundle sap ham");
                        LoadAssetBundle.LoadPrefab("prefabs", "BulletTank", (objPre) =>
                        {
                            Debug.LogError("Tai sap ham thanh cong");
                            obj_sap_ham = objPre;
                            obj_sap_ham.SetActive(false);

                            GameObject objjj = Instantiate(obj_sap_ham);
                            objjj.transform.SetParent(objPanelPlayers.transform);
                            objjj.transform.SetAsLastSibling();
                            objjj.transform.localScale = Vector3.one;
                            objjj.transform.localPosition = pl.transform.localPosition;
                            objjj.SetActive(true);
                            // Track 0 without looping, so Complete fires once, removing the effect
                            // and ending the wait.
                            objjj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false).Complete += delegate (Spine.TrackEntry a)
                            {
                                Destroy(objjj);
                                IsWait = 2;
                            };
                        });
                        StartCoroutine(SetIsWaitApterSecornd());
                    }
                    else
                    {
                        GameObject objjj = Instantiate(obj_sap_ham);
                        objjj.transform.SetParent(objPanelPlayers.transform);
                        objjj.transform.SetAsLastSibling();
                        objjj.transform.localScale = Vector3.one;
                        objjj.transform.localPosition = pl.transform.localPosition;
                        objjj.SetActive(true);
                        objjj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false).Complete += delegate (Spine.TrackEntry a)
                        {
                            Destroy(objjj);
                            IsWait = 2;
                        };
                    }
                });
            }
            if (callback != null)
                callback();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void DanhSapCaLang(PlayersViewScriptMauBinh pl, UnityAction callback)
    {
        try
        {
            if (IsWait == 0)
            {
                IsWait = 1;
            }
            if (pl != null)
            {
                if (obj_sap_lang == null)
                {
                    Debug.LogError("Chuan bi tai bundle sap lang");
                    // First use loads and keeps the Rocket prefab; the loop inside the callback
                    // sees listPlayersView as it is when loading ends.
                    LoadAssetBundle.LoadPrefab("prefabs", "Rocket", (objPre) =>
                    {
                        Debug.LogError("Tai sap lang thanh cong");
                        obj_sap_lang = objPre;
                        obj_sap_lang.SetActive(false);
                        for (int i = 0; i < listPlayersView.Count; i++)
                        {
                            if (!pl.GetNamePlayer().Equals(listPlayersView[i].GetNamePlayer()))
                            {
                                GameObject objjj = Instantiate(obj_sap_lang);
                                objjj.transform.SetParent(objPanelPlayers.transform);
                                objjj.transform.SetAsLastSibling();
                                objjj.transform.localScale = Vector3.one;
                                Vector3 pos_tru_offset = listPlayersView[i].transform.localPosition;
                                pos_tru_offset.y -= 140;
                                objjj.transform.localPosition = pos_tru_offset;
                                objjj.SetActive(true);
                                objjj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false).Complete += delegate (Spine.TrackEntry a)
                                {
                                    Destroy(objjj);
                                    IsWait = 2;
                                };
                            }
                        }
                    });
                    StartCoroutine(SetIsWaitApterSecornd());
                }
                else
                {
                    for (int i = 0; i < listPlayersView.Count; i++)
                    {
                        if (!pl.GetNamePlayer().Equals(listPlayersView[i].GetNamePlayer()))
                        {
                            GameObject objjj = Instantiate(obj_sap_lang);
                            objjj.transform.SetParent(objPanelPlayers.transform);
                            objjj.transform.SetAsLastSibling();
                            objjj.transform.localScale = Vector3.one;
                            Vector3 pos_tru_offset = listPlayersView[i].transform.localPosition;
                            pos_tru_offset.y -= 140;
                            objjj.transform.localPosition = pos_tru_offset;
                            objjj.SetActive(true);
                            objjj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false).Complete += delegate (Spine.TrackEntry a)
                            {
                                Destroy(objjj);
                                IsWait = 2;
                            };
                        }
                    }
                }
            }
            
            if (callback != null)
                callback();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    private IEnumerator SetIsWaitApterSecornd()
    {
        // Fallback for effects whose prefab had to be loaded: IsWait becomes 2 four seconds later,
        // whatever the animation state.
        yield return new WaitForSeconds(4);
        IsWait = 2;
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void LeaveTable(params object[] param)
    {
        // param[0] is the name leaving, or the table id as text, which counts like this user
        // leaving. Outside a round that leave detaches the three cubeia listeners, stops the
        // controller and loads the room 1.5 s later. During a round any name, this user's
        // included, is queued in listThangThoat.
        string name = (string)param[0];
        if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || name.Equals(AppConfig.GameConfig.TableID.ToString()))
        {
            if (!isPlaying)
            {
                GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
                GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
                GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);
                Controller.StopController();
                Invoke("DelayOutTable", 1.5f);
                return;
            }
        }
        if (isPlaying)
        {
            listThangThoat.Add(name);
        }
        else
        {
            //0.chua vao ban thi thoi vao ben duoi
            PlayersViewScriptMauBinh pl = GetPlayerViewWithName(name);
            if (pl != null)
            {
                // Another player's view shrinks away and is dropped from the list at once; the
                // rest reseat when the shrink ends.
                StartCoroutine(GameControl.instance.ScalePlayerVeKhong(pl.gameObject, delegate {
                    GameControl.instance.XepChoNgoiMauBinh(listPlayersView, tf_pos_player, true, null);
                }));
                listPlayersView.Remove(pl);
            }
            // With one view or none left, all buttons hide.
            if (listPlayersView.Count <= 1)
            {
                SetActiveButton(false, false, false, false, false, false);
            }
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void NhanTienTuSV(params object[] param)
    {
        // param[1] is a change, not a total: it is added to the stored money, so 1000 and -250
        // give 750.
        string name = (string)param[0];
        long money = (long)param[1];

        PlayersViewScriptMauBinh player = GetPlayerViewWithName(name);
        if (player != null)
        {
            money = money + player.money;
            player.money = money;
            player.SetTien(money);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void ShowUpVip(params object[] param)
    {
        // Marks this user's view as VIP 1 and shows the upgrade popup.
        playerMe.SetVip(1);
        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
    }

    private void DelayOutTable()
    {
        // Runs 1.5 s after the listeners are detached; IsThoatBan makes repeated runs load the
        // room scene only once.
        if (!IsThoatBan)
        {
            IsThoatBan = true;
            PopupAndLoadingScript.instance.messageSytem.onHide();
            PopupAndLoadingScript.instance.ShowLoading();
            LoadAssetBundle.LoadScene("room", "room");
        }
    }

    private IEnumerator CoNhungThangThoat()
    {
        // Half a second after the reveal: leaves first, then waiting joins, then reseating and
        // idle buttons, and finally isPlaying is cleared.
        yield return new WaitForSeconds(0.5f);
        for (int j = 0; j < listThangThoat.Count; j++)
        {
            // This user or the table id in the queue means leaving: the same teardown as
            // LeaveTable, and the coroutine stops without clearing the queue or isPlaying.
            if (listThangThoat[j].Equals(AppConfig.ClientConfig.UserInfo.UNAME) || listThangThoat[j].Equals(AppConfig.GameConfig.TableID.ToString()))
            {
                GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
                GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
                GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);
                Controller.StopController();
                Invoke("DelayOutTable", 1.5f);
                yield break;
            }

            //0.thang do la trong sanh thi thoi
            PlayersViewScriptMauBinh player = GetPlayerViewWithName(listThangThoat[j]);

            // A leaver may be a mid-round joiner that never got a seat; its hidden view is
            // destroyed and removed from the waiting list.
            for (int i = 0; i < listThangVaoBan.Count; i++)
            {
                PlayersViewScriptMauBinh pl = listThangVaoBan[i];
                if (listThangThoat[j].Equals(pl.GetNamePlayer()))
                {
                    Destroy(pl.gameObject);
                    listThangVaoBan.RemoveAt(i);
                    break;
                }
            }
            //1.thang do trong ban roi
            //1.1.thi thoi
            if (player != null)
            {
                Destroy(player.gameObject);
                listPlayersView.Remove(player);
            }
        }
        listThangThoat.Clear();
        // Waiting joiners fill free seats up to nUser in arrival order, each with a knock sound.
        for (int i = 0; i < listThangVaoBan.Count; i++)
        {
            if (!listPlayersView.Contains(listThangVaoBan[i]) && listPlayersView.Count < nUser)
            {
                listPlayersView.Add(listThangVaoBan[i]);
                SoundControl.instance.PlaySound("knock");
            }
        }

        // Every waiting joiner's object grows in after the reseat.
        List<GameObject> lObject = new List<GameObject>();
        for (int i = 0; i < listThangVaoBan.Count; i++)
        {
            lObject.Add(listThangVaoBan[i].gameObject);
        }
        GameControl.instance.XepChoNgoiMauBinh(listPlayersView, tf_pos_player, true, delegate
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(lObject));
        });

        listThangVaoBan.Clear();
        // Idle buttons: objBatDau for the master and objSanSang for others, all hidden again below
        // when fewer than two are seated.
        if (playerMe != null)
        {
            if (playerMe.isMaster)
            {
                SetActiveButton(true, false, false, false, false, false);
            }
            else
            {
                SetActiveButton(false, true, false, false, false, false);
            }
        }
        isPlaying = false;
        if (listPlayersView.Count <= 1)
        {
            SetActiveButton(false, false, false, false, false, false);
        }
    }

    private PlayersViewScriptMauBinh GetPlayerViewWithName(string name_player)
    {
        // Linear search by exact, case-sensitive display name, returning the first match or null;
        // waiting joiners are not in this list, so they are never found here.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            if (name_player.Equals(listPlayersView[i].GetNamePlayer()))
            {
                return listPlayersView[i];
            }
        }
        return null;
    }

    public void Back()
    {
        // Leaving is allowed only outside a round, and isPlaying is checked again in the confirm
        // callback because a deal can start while the popup is open.
        if (!isPlaying)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quittable"), delegate () {
                if (!isPlaying)
                {
                    Controller.OnHandleUIEvent("LeaveTableRequest");
                }
                else
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_ban_dang_choi_ko_thoat"));
                }
            });
        }
        else
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_ban_dang_choi_ko_thoat"));
        }
    }

    public void ClickSetting()
    {
        LoadAssetBundle.LoadScene("setting", "setting");
    }

    public void ClickChat()
    {
        LoadAssetBundle.LoadScene("chat", "chat");
    }

    public void ClickInvite()
    {
        Controller.OnHandleUIEvent("InviteRequest");
    }

    public void ClickHu()
    {
        Controller.OnHandleUIEvent("JackpotRequest");
    }

    public void Click_Rule_Help()
    {

        LoadAssetBundle.LoadScene("rule_help", "rule_help");
    }

    public void Click_HU_Help()
    {
        LoadAssetBundle.LoadScene("hu_help", "hu_help");
    }

    public void ClickBatDau()
    {
        // BatDauRequest is sent only when every seated view is playing; the first view that is not
        // shows the all-ready popup and stops the click.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            if (!listPlayersView[i].isPlaying)
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_tat_ca_san_sang"));
                return;
            }
        }
        Controller.OnHandleUIEvent("BatDauRequest");
        SoundControl.instance.PlaySound("click");
    }

    public void ClickSanSang()
    {
        Controller.OnHandleUIEvent("SanSangRequest");
        SoundControl.instance.PlaySound("click");
    }

    public void ClickXepLai()
    {
        Controller.OnHandleUIEvent("XepLaiRequest");
        SoundControl.instance.PlaySound("click");
    }

    public void ClickSoBai()
    {
        if (playerMe != null)
        {
            // Sends the ids in the order GetArrCardID returns, the same order SetLoaiBai reads as
            // rows.
            Controller.OnHandleUIEvent("SoBaiRequest", playerMe.cardMauBinh.GetArrCardID());
        }
        // Any submit, manual or from Update, disarms the automatic one.
        isAutoSo = false;
        SoundControl.instance.PlaySound("click");
    }

    public void ClickDoiChi()
    {
        if (playerMe != null)
        {
            playerMe.cardMauBinh.DoiChi();
        }
        // After DoiChi the row labels are recomputed from the new order.
        SetLoaiBai(playerMe.cardMauBinh.GetArrCardID());
        SoundControl.instance.PlaySound("click");
    }

    public void ClickXepBai()
    {
        if (playerMe != null)
        {
            playerMe.cardMauBinh.XepBai();
        }
        // After XepBai the row labels are recomputed from the resulting order.
        SetLoaiBai(playerMe.cardMauBinh.GetArrCardID());
        SoundControl.instance.PlaySound("xepbai");
    }

    public bool GettShowKick()
    {
        // True when this user's view holds the master mark.
        return playerMe.isMaster;
    }

    public void SetActiveButton(bool isBatDau, bool isSanSang, bool isSoBai, bool isXepBai, bool isXepLai, bool isDoiChi)
    {
        // The six arguments set objBatDau, objSanSang, objSoBai, objXepBai, objXepLai and
        // objDoiChi in that order, so each call fully decides what is visible; unassigned objects
        // are skipped.
        if (objBatDau != null)
        {
            objBatDau.SetActive(isBatDau);
        }

        if (objSanSang != null)
        {
            objSanSang.SetActive(isSanSang);
        }

        if (objSoBai != null)
        {
            objSoBai.SetActive(isSoBai);
        }

        if (objXepBai != null)
        {
            objXepBai.SetActive(isXepBai);
        }

        if (objXepLai != null)
        {
            objXepLai.SetActive(isXepLai);
        }

        if (objDoiChi != null)
        {
            objDoiChi.SetActive(isDoiChi);
        }
    }

    private void SetLoaiBai(int[] arr)
    {
        // Splits by position: indices 0 to 2 form chi_1, 3 to 7 chi_2 and 8 to 12 chi_3, so index
        // 5 lands in chi_2[2] and index 10 in chi_3[2].
        int[] chi_1 = new int[3];
        int[] chi_2 = new int[5];
        int[] chi_3 = new int[5];
        for (int i = 0; i < arr.Length; i++)
        {
            if (i < 3)
            {
                chi_1[i] = arr[i];
            }
            else if (i >= 3 && i < 8)
            {
                chi_2[i - 3] = arr[i];
            }
            else
            {
                chi_3[i - 8] = arr[i];
            }
        }
        // A result other than -1 from IsThangTrang replaces the row labels with one line on label
        // 1; otherwise each row gets its own label.
        int isThangTrang = TypeCardMauBinh.IsThangTrang(arr);
        if (isThangTrang != -1)
        {
            int scsssss = 0;
            // Bonus by result index: 0 gives 8, 1 gives 10, 2 gives 12, 3 gives 25, 4 gives 30, 5
            // gives 50, and any other index shows the name with no bonus; 2 shows
            // STR_THANG_TRANG[2] followed by a yellow (+12).
            switch (isThangTrang)
            {
                case 0:
                    scsssss = 8;
                    break;
                case 1:
                    scsssss = 10;
                    break;
                case 2:
                    scsssss = 12;
                    break;
                case 3:
                    scsssss = 25;
                    break;
                case 4:
                    scsssss = 30;
                    break;
                case 5:
                    scsssss = 50;
                    break;
            }
            for (int i = 0; i < txt_typecards.Length; i++)
            {
                txt_typecards[i].gameObject.SetActive(false);
            }
            txt_typecards[1].gameObject.SetActive(true);
            txt_typecards[1].text = AppConfig.GameConfig.STR_THANG_TRANG[isThangTrang] + (scsssss > 0 ? " <color=yellow>(+" + scsssss + ")</color>" : string.Empty);
        }
        else
        {
            int type_card_chi1 = (int)TypeCardMauBinh.GetTypeCardMauBinh(chi_1);
            int type_card_chi2 = (int)TypeCardMauBinh.GetTypeCardMauBinh(chi_2);
            int type_card_chi3 = (int)TypeCardMauBinh.GetTypeCardMauBinh(chi_3);

            SetLoaiBaiCuaChi(0, type_card_chi1);
            SetLoaiBaiCuaChi(1, type_card_chi2);
            SetLoaiBaiCuaChi(2, type_card_chi3);

            // When IsLung holds, the row labels it just set are all replaced by the fixed -5 line
            // on label 1.
            if (TypeCardMauBinh.IsLung(arr))
            {
                for (int i = 0; i < txt_typecards.Length; i++)
                {
                    txt_typecards[i].gameObject.SetActive(false);
                }
                txt_typecards[1].gameObject.SetActive(true);
                txt_typecards[1].text = "Binh Lủng (-5)";
            }
        }
    }

    public void SetScoreMauBinh(int score, int bonus, int chi, bool isHide = false)
    {
        // With isHide every row and score label hides and the other arguments are ignored.
        if (isHide)
        {
            for (int i = 0; i < txt_typecards.Length; i++)
            {
                txt_typecards[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < txt_score_chi.Length; i++)
            {
                txt_score_chi[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Row chi shows the score, yellow with a plus when positive (3 gives +3, -2 gives -2,
            // 0 gives 0), then a yellow (+bonus) only when bonus is above 0.
            txt_score_chi[chi].color = Color.white;
            txt_score_chi[chi].gameObject.SetActive(true);
            txt_score_chi[chi].text = (score > 0 ? "<color=yellow>+" + score + "</color>" : string.Empty + score) + (bonus > 0 ? " <color=yellow>(+" + bonus +")</color>" : string.Empty);

            // Pulses to 1.2 scale over 0.2 s, then back to 1 over 0.1 s.
            txt_score_chi[chi].transform.DOScale(1.2f, 0.2f).OnComplete(delegate {
                txt_score_chi[chi].transform.DOScale(1, 0.1f);
            });
        }
    }

    private void SetLoaiBaiCuaChi(int chi, int type)
    {
        // The bonus depends on row and type. Row 0 gets +2 for type 3. Row 1 gets +1, +6 and +8
        // for types 6, 7 and 8. Row 2 gets +3 and +4 for types 7 and 8. Anything else gets none.
        int scass = 0;
        switch (chi)
        {
            case 0: // chi 1 max la Sam
                if (type == 3)
                {
                    scass = 2;
                }
                break;
            case 1://chi 2 max la tu quy
                switch (type)
                {
                    case 6:
                        scass = 1;
                        break;
                    case 7:
                        scass = 6;
                        break;
                    case 8:
                        scass = 8;
                        break;
                }
                break;
            case 2://chi 3 max la tu quy
                switch (type)
                {
                    case 7:
                        scass = 3;
                        break;
                    case 8:
                        scass = 4;
                        break;
                }
                break;
        }
        txt_typecards[chi].gameObject.SetActive(true);
        // The label reads the 1-based row number, the STR_TYPE_CARD name and any bonus; chi 1 with
        // type 7 reads 2. followed by that name and a yellow (+6).
        txt_typecards[chi].text = (chi + 1) + ". " + AppConfig.GameConfig.STR_TYPE_CARD[type] + (scass > 0 ? " <color=yellow>(+" + scass + ")</color>" : string.Empty);
    }

    #region Event Draw
    public void HasDrop()
    {
        // After a drop the rows are relabelled from the new order and the preview hides.
        if (playerMe != null)
        {
            SetLoaiBai(playerMe.cardMauBinh.GetArrCardID());
        }
        card_show_mb.SetVisible(false);
    }

    public void HasDrop(Card idDrag, Card idDrop)
    {
    }

    public void HasBeginDrag(int id)
    {
        // The preview shows the dragged card's id.
        card_show_mb.SetVisible(true);
        card_show_mb.SetCardWithId(id);
    }

    public void HasDrag(Vector3 vtPos)
    {
        // The preview follows the pointer at the given world position.
        card_show_mb.transform.position = vtPos;
    }

    public void HasDrag(Card cardDrag, Card cardHover) 
    {
    }
    public void HasEndDrag()
    {
        card_show_mb.SetVisible(false);
    }
    #endregion

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ChangeBetTable(params object[] param)
    {
        long bet = (long)param[0];
        SetInfoTable(AppConfig.GameConfig.TableID, bet);
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
            listPlayersView[i].SetReady(false);
        }
        PopupAndLoadingScript.instance.toast.showToast(string.Format(AppConfig.ClientConfig.Language.GetText("change_bet_table"), bet));
        GameControl.instance.UnloadScene("change_bet");
    }

    #region Jackpot

    private void JackpotMoneyRequest()
    {
        Controller.OnHandleUIEvent("JackpotMoneyRequest");
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void UpdateMoneyJackpot(params object[] param)
    {
        long roomid = (long)param[0];
        moneyJackpot = roomid;

        Txt_Jackpot.transform.DOScale(1.1f, 0.3F).OnComplete(delegate {
            Txt_Jackpot.transform.DOScale(1, 0.2F).SetDelay(0.1F);
            Txt_Jackpot.text = MoneyHelper.FormatMoneyNormal(moneyJackpot);

        });      
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void JackpotOnOff(params object[] param)
    {
        bool statusHu = (bool)param[0];
        if (statusHu)
        {
            JackpotMoneyRequest();
        }
        SetPlayHu(statusHu);
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void JackpotG(params object[] param)
    {
        long sss = (long)param[0];

        playerMe.HienTienBiTruHoacDuocCong(-sss);
        obj_chip.transform.position = playerMe.transform.position;
        moneyJackpot += sss;
        obj_chip.SetActive(true);
        obj_chip.transform.DOMove(img_hu.transform.position, 2).OnComplete(delegate {
            obj_chip.SetActive(false);
            Txt_Jackpot.transform.DOScale(1.1f, 0.3F).OnComplete(delegate {
                Txt_Jackpot.transform.DOScale(1, 0.2F).SetDelay(0.1F);
                Txt_Jackpot.text = MoneyHelper.FormatMoneyNormal(moneyJackpot);
                
            });
        });
    }

    /// <summary>
    /// A player won the jackpot: the amount floats up from that seat.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void JackpotWin(params object[] param)
    {
        // param[1] shows as a gain on the named seat; names not seated are ignored.
        PlayersViewScriptMauBinh player = GetPlayerViewWithName((string)param[0]);
        if (player != null)
        {
            player.HienTienBiTruHoacDuocCong((long)param[1]);
        }
    }
    #endregion

    /// <summary>
    /// The controller is reconnecting to leave: the leave is asked again a second later.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void WaitConnectToLeaveTable(params object[] param)
    {
        Invoke("RetryLeaveTable", 1f);
    }

    private void RetryLeaveTable()
    {
        Controller.OnHandleUIEvent("LeaveTableRequest");
    }

    private void SetPlayHu(bool statusHu)
    {
        {
            LoadAssetBundle.LoadSprite(this.img_hu, "ui", statusHu ? "bkg_hu_on" : "bkg_hu_off", null);
            this.obj_light_1.gameObject.SetActive(statusHu);
            this.obj_light_2.gameObject.SetActive(statusHu);
            img_tick.SetActive(statusHu);
        }
    }
}
