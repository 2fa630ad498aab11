/*
 * Drives the client view of a card table with up to four seats. Each method marked
 * HandleUpdateEvent takes its data as a params object array with fixed positions and updates seat
 * views, buttons and the cards on the table. Button clicks go the other way, as named requests to
 * Controller.OnHandleUIEvent. Several fields are shared across these methods and lookups are by
 * display name: listPlayersView, plMe, listBaiCuaMinh, AutoChooseCard.CardTrenBan, CaiDuaMaVuaDanh
 * and the BaiTruocDo/TenTruocDo chain. A game runs as one of the join handlers, then
 * HandleChiaBai, then repeated HandleDanhBai/HandleBoLuot, then KetThucGameRoiGameMoiThoi, which
 * schedules ClearCardTable and after it SetActiveCardHand.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Us.Mobile.CoreBase;
using Interface;

public class TLMNViewScript : BaseAppScript
{
    /// <summary>
    /// Assigned in InitGameScriptInAwake, so it refers to the most recently awakened view; other
    /// scripts reach this table view through it.
    /// </summary>
    public static TLMNViewScript instance;

    /// <summary>
    /// Seat views in join order, capped at nUser. Every handler finds a player here through
    /// GetPlayerViewWithName by exact display-name match, so two seats with the same name cannot be
    /// told apart.
    /// </summary>
    public List<PlayersViewScript> listPlayersView = new List<PlayersViewScript>();
    /// <summary>
    /// The bulk join handlers append every player object they instantiate, before the seat-capacity
    /// check. The whole list goes to ScaleNhieuPlayer once seating finishes.
    /// </summary>
    private List<GameObject> players = new List<GameObject>();
    /// <summary>
    /// Seat view of the local user, set wherever a view's name equals UNAME. SetActiveCardHand and
    /// ShowUpVip dereference it without a check.
    /// </summary>
    private PlayersViewScript plMe;
    private List<Card> listCardTrenBan = new List<Card>();
    /// <summary>
    /// Card ids of the local hand. They are filled on deal and on reconnect, and a played id is
    /// removed in HandleDanhBai. AutoChooseCard.ChooseCard picks its suggestion from this list, so
    /// it must match the cards really in hand.
    /// </summary>
    private List<int> listBaiCuaMinh = new List<int>();

    [SerializeField]
    private Text idTableTxt, muccuocTxt, txt_game_name;

    [SerializeField]
    private GameObject objSanSang, objBatdau, objDanh, objBoLuot, objCardTable, 
        objPanelPlayers;

    [SerializeField]
    private CardTableManager cardTableManager;

    [SerializeField]
    private GameObject bg_change_scene;

    /// <summary>
    /// Seat anchor transforms, passed to XepChoNgoi together with listPlayersView each time seats
    /// are rearranged.
    /// </summary>
    [SerializeField]
    private Transform[] tf_pos_player;

    /// <summary>
    /// Shared label for the hand pattern shown at game end. It is cleared on deal and in
    /// SetActiveCardHand.
    /// </summary>
    [SerializeField]
    private Text typeCardTxt;

    /// <summary>
    /// Template passed to GenChatAction for seat-to-seat chat actions. WaitInit moves it under the
    /// player panel and hides it.
    /// </summary>
    [SerializeField]
    private Image objItemChatAction;

    [SerializeField]
    private Toggle tg_auto_choose_card;

    /// <summary>
    /// isPlaying is set on deal and reconnect and cleared at game end. It blocks Back and decides
    /// whether HandleDanhBai hands out the next turn. batDauGameDuocChua gates ClickBatDau and is
    /// false from game end until SetActiveCardHand. IsThoatBan makes DelayOutTable load the room
    /// scene once.
    /// </summary>
    private bool isPlaying, batDauGameDuocChua = true, IsThoatBan;
    /// <summary>
    /// Seat cap: a view created when listPlayersView already holds this many entries is destroyed
    /// instead of seated.
    /// </summary>
    private int nUser = 4;
    /// <summary>
    /// Name of the player whose cards currently lie on the table. HandleBoLuot compares the next
    /// turn name to it; a match means everyone else passed, and the table is cleared.
    /// </summary>
    private string CaiDuaMaVuaDanh = string.Empty;
    /// <summary>
    /// Parallel stacks used by EffectSubMoney, holding plays and the players who made them. Each
    /// entry starts or extends a chain of beats, and the last entry is the play a new combination
    /// beats. Both are cleared together whenever the chain resets.
    /// </summary>
    private List<int[]> BaiTruocDo = new List<int[]>();
    private List<string> TenTruocDo = new List<string>();
    /// <summary>
    /// Multiplier of TableBet charged for a beat inside a chain. It is reset to 1 when a chain
    /// starts or breaks, and set to twice the computed rate after a play led by a value-15 card is
    /// beaten.
    /// </summary>
    private int rateTruTien = 1;
    /// <summary>
    /// Reconnect attempts made by WaitConnectToLeaveTable before it falls back to a retry dialog.
    /// It is reset on success or on giving up.
    /// </summary>
    private int countWaitToLeaveTable;
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override IController CreateController()
    {
        return new TLMNController(this);
    }
    /// <summary>
    /// Gọi ở view cũ
    /// </summary>
    protected override void InitGameScriptInStart()
    {
        // Starts two independent coroutines. WaitInit finishes setup after the first frame, and
        // ChoXepLaiCho seats players again two seconds later. Chat history from the previous table
        // is discarded here.
        base.InitGameScriptInStart();
        StartCoroutine(WaitInit());
        StartCoroutine(ChoXepLaiCho());
        GameControl.instance.historyChat.Clear();
    }

    IEnumerator WaitInit ()
    {
        // Waiting for the end of the frame lets this scene draw once before the login and room
        // scenes are unloaded. Controller.StartController runs only after that.
        yield return new WaitForEndOfFrame();

        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");
        GameControl.instance.UnloadSubScene();

        // Only activated if hidden, so a background already shown by the loading scene is left as
        // is.
        if (!bg_change_scene.activeSelf)
        {
            bg_change_scene.SetActive(true);
        }

        PopupAndLoadingScript.instance.SetPositionAlert(10);
        Controller.StartController();
        tg_auto_choose_card.gameObject.SetActive(false);
        objItemChatAction.transform.SetParent(objPanelPlayers.transform);
        objItemChatAction.gameObject.SetActive(false);
    }

    private void Update()
    {
        base.Update();
    }

    private void OnChangeToggleAuto(bool auto)
    {
        if (plMe != null)
        {
            plMe.SetAutoChooseCard(auto);
        }
    }

    IEnumerator ChoXepLaiCho()
    {
        // Seats are laid out again after two seconds, so views added while the scene was loading
        // also reach their anchors.
        yield return new WaitForSeconds(2f);
        //list vị trí ghế ngồi của tlmn
        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false);
    }

    //#region Event
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void SetInfoTable(params object[] param)
    {
        AppConfig.GameConfig.TableID = (int)param[0];
        AppConfig.GameConfig.TableBet = (long)param[1];

        idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
        muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;

        string name_game;
        // TryGetValue leaves name_game null when the current game id has no entry, so the check
        // below keeps the existing label.
        AppConfig.GameConfig.ListGameName.TryGetValue(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID, out name_game);
        if (!string.IsNullOrEmpty(name_game))
        {
            txt_game_name.text = name_game;
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void ShowMessage(params object[] param)
    {
        // param[0] is the toast text.
        string msg = (string)param[0];
        PopupAndLoadingScript.instance.toast.showToast(msg);
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleVaoBanBinhThuong(params object[] param)
    {
        GameControl.instance.IsView = false;
        List<DataPlayer> listPlayers = (List<DataPlayer>)param[0];
        for (int i = 0; i < listPlayers.Count; i++)
        {
            // The name lookup decides between creating a seat and updating one.
            PlayersViewScript pl = GetPlayerViewWithName(listPlayers[i].displayName);
            if (pl == null)
            {
                GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayer);
                objPlayer.transform.SetParent(objPanelPlayers.transform);
                objPlayer.transform.localPosition = Vector3.zero;
                // Zero scale keeps the new seat invisible until ScaleNhieuPlayer grows it.
                objPlayer.transform.localScale = Vector3.zero;
                players.Add(objPlayer);
                pl = objPlayer.GetComponent<PlayersViewScript>();
                if (pl != null)
                {
                    pl.SetInfoPlayers(listPlayers[i].displayName,
                        listPlayers[i].moneyChip.ToString(),
                        listPlayers[i].vip,
                        listPlayers[i].avatarID,
                        listPlayers[i].fId);

                    pl.SetActiveMaster(listPlayers[i].isMaster);

                    // Every new hand starts untouchable; only the local seat is made touchable
                    // below.
                    pl.CardHand.Init();
                    pl.CardHand.SetTouchCardHand(false);
                    pl.gameObject.SetActive(false);

                    // The master always counts as playing. Others count as playing only once
                    // ready, which is what ClickBatDau checks before it allows a start.
                    if (listPlayers[i].isMaster)
                    {
                        pl.SetPlaying(true);
                    }
                    else
                    {
                        pl.SetReady(listPlayers[i].isReady);
                        pl.SetPlaying(listPlayers[i].isReady);
                    }

                    if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                    {
                        AppConfig.ClientConfig.UserInfo.IS_MASTER = pl.isMaster;
                        plMe = pl;

                        // A non-master local user gets the ready button. For a master it is
                        // replaced just below.
                        SetActiveButton(false, true, false, false);

                        pl.CardHand.SetTouchCardHand(true);

                        if (pl.isMaster)
                        {
                            //hien nut btn_start khi moi vao ban
                            if (listPlayers.Count > 1)
                            {
                                SetActiveButton(true, false, false, false);
                            }
                            else
                            {
                                SetActiveButton(false, false, false, false);
                            }
                        }
                    }
                    else
                    {
                        pl.CardHand.MaxWidth = 390;
                    }

                    // A view is seated only while fewer than nUser seats are taken. For example, a
                    // fifth player's view is fully set up and then destroyed here.
                    if (listPlayersView.Contains(pl) == false && listPlayersView.Count < nUser)
                    {
                        listPlayersView.Add(pl);
                    }
                    else
                    {
                        Destroy(pl.gameObject);
                    }
                }
            }
            else
            {
                // Refresh path for an existing seat. Unlike the create path, a local master gets
                // the start button here whatever the player count.
                pl.SetInfoPlayers(listPlayers[i].displayName,
                        listPlayers[i].moneyChip.ToString(),
                        listPlayers[i].vip,
                        listPlayers[i].avatarID,
                        listPlayers[i].fId);

                pl.SetActiveMaster(listPlayers[i].isMaster);
                if (listPlayers[i].isMaster)
                {
                    pl.SetPlaying(true);
                }
                else
                {
                    pl.SetReady(listPlayers[i].isReady);
                    pl.SetPlaying(listPlayers[i].isReady);

                }
                if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    AppConfig.ClientConfig.UserInfo.IS_MASTER = pl.isMaster;
                    plMe = pl;

                    pl.CardHand.SetTouchCardHand(true);

                    if (pl.isMaster)
                    {
                        SetActiveButton(true, false, false, false);
                    }
                    else
                    {
                        SetActiveButton(false, true, false, false);
                    }
                }
                else
                {
                    pl.CardHand.MaxWidth = 390;
                }
            }
        }

        // After seats are placed, the callback animates every object collected in players.
        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));  
        });
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleVaoBanDangDanh(params object[] param)
    {
        GameControl.instance.IsView = true;
        SetActiveButton(false, false, false, false);
        List<DataPlayer> listPlayers = (List<DataPlayer>)param[0];
        if (listPlayersView.Count > 0)
        {
            // Existing views are destroyed and the list is cleared, so the rebuild below starts
            // from an empty seat list.
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                GameObject obj = listPlayersView[i].gameObject;
                Destroy(obj);
            }

            listPlayersView.Clear();
        }

        AppConfig.ClientConfig.UserInfo.IS_MASTER = false;

        for (int i = 0; i < listPlayers.Count; i++)
        {
            GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayer);
            objPlayer.transform.SetParent(objPanelPlayers.transform);
            objPlayer.transform.localPosition = Vector3.zero;
            objPlayer.transform.localScale = Vector3.zero;
            players.Add(objPlayer);
            PlayersViewScript pl = objPlayer.GetComponent<PlayersViewScript>();
            if (pl != null)
            {
                pl.SetInfoPlayers(listPlayers[i].displayName,
                        listPlayers[i].moneyChip.ToString(),
                        listPlayers[i].vip,
                        listPlayers[i].avatarID,
                        listPlayers[i].fId);

                pl.SetActiveMaster(listPlayers[i].isMaster);

                // Only the master is marked playing here; non-master seats keep their default
                // playing state.
                if (pl.isMaster)
                {
                    pl.SetPlaying(true);
                }

                // Every seat gets a card count of 13 before its hand is initialised.
                pl.CardHand.CardCount = 13;

                // A seat matching the local name gets the normal Init and becomes plMe. Every
                // other seat gets a small, untouchable hand built by InitKhiVaoBanDangDanh.
                if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    pl.CardHand.Init();
                    plMe = pl;
                }
                else
                {
                    pl.CardHand.MaxWidth = 390;
                    pl.CardHand.isSmall = true;
                    pl.CardHand.isTouched = false;
                    pl.CardHand.InitKhiVaoBanDangDanh();
                }

                pl.gameObject.SetActive(false);

                if (listPlayersView.Contains(pl) == false && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(pl);
                }
                else
                {
                    Destroy(pl.gameObject);
                }
            }
        }

        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
        });
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleVaoBanReconnect(params object[] param)
    {
        List<DataPlayer> listPlayers = (List<DataPlayer>)param[0];
        string thangvuadanh = (string)param[1];
        int[] baiTrenBan = AutoChooseCard.SortArrCard((int[])param[2]);
        SetActiveButton(false, false, false, false);
        
        if (listPlayersView.Count <= 0)
        {
            for (int i = 0; i < listPlayers.Count; i++)
            {
                GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayer);
                objPlayer.transform.SetParent(objPanelPlayers.transform);
                objPlayer.transform.localScale = Vector3.zero;
                players.Add(objPlayer);
                PlayersViewScript pl = objPlayer.GetComponent<PlayersViewScript>();
                if (pl != null)
                {
                    pl.SetInfoPlayers(listPlayers[i].displayName,
                        listPlayers[i].moneyChip.ToString(),
                        listPlayers[i].vip,
                        listPlayers[i].avatarID,
                        listPlayers[i].fId);

                    pl.SetActiveMaster(listPlayers[i].isMaster);
                    if (pl.isMaster)
                    {
                        pl.SetPlaying(true);
                    }

                    pl.CardHand.Init();
                    pl.CardHand.SetTouchCardHand(false);
                    pl.gameObject.SetActive(false);

                    // Only the master flag is recorded in this pass. plMe, the hand contents and
                    // touch are set in the matching loop below.
                    if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                    {
                        AppConfig.ClientConfig.UserInfo.IS_MASTER = pl.isMaster;
                    }

                    if (listPlayersView.Contains(pl) == false && listPlayersView.Count < nUser)
                    {
                        listPlayersView.Add(pl);
                    }
                    else
                    {
                        Destroy(pl.gameObject);
                    }
                }
            }

            GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
            {
                StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
            });
        }
        else
        {
            for (int i = 0; i < listPlayers.Count; i++)
            {
                PlayersViewScript pl = GetPlayerViewWithName(listPlayers[i].displayName);
                if (pl != null)
                {
                    pl.SetInfoPlayers(listPlayers[i].displayName,
                        listPlayers[i].moneyChip.ToString(),
                        listPlayers[i].vip,
                        listPlayers[i].avatarID,
                        listPlayers[i].fId);


                    pl.SetActiveMaster(listPlayers[i].isMaster);
                    if (pl.isMaster)
                    {
                        pl.SetPlaying(true);
                    }

                    pl.CardHand.SetTouchCardHand(false);
                }
            }
        }
        
        // Seat views are matched to listPlayers by display name. A view with no matching entry is
        // skipped.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            string tenView = listPlayersView[i].GetNamePlayer();
            int j = listPlayers.FindIndex(p => p.displayName.Equals(tenView));
            if (j < 0)
            {
                continue;
            }
            if (listPlayers[j].displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                // The local hand is cleared and then refilled sorted and touchable. listBaiCuaMinh
                // receives the same ids in server order, so later auto-choice works on the
                // rejoined hand.
                listPlayersView[i].CardHand.ResetCard(true,false);
                listPlayersView[i].CardHand.SetBaiKhiKetNoiLai(AutoChooseCard.SortArrCard(listPlayers[j].cards),true);
                listPlayersView[i].CardHand.SetTouchCardHand(true);
                listBaiCuaMinh.Clear();
                listBaiCuaMinh.AddRange(listPlayers[j].cards);
                plMe = listPlayersView[i];
            }
            else
            {
                listPlayersView[i].CardHand.MaxWidth = 390;
                // Opponents' cards are passed in server order with the local-hand flag false.
                listPlayersView[i].CardHand.SetBaiKhiKetNoiLai(listPlayers[j].cards,false);
            }
        }

        // The player named in param[1] gets a 20-second turn display if seated.
        PlayersViewScript pltd = GetPlayerViewWithName(thangvuadanh);
        if (pltd != null)
        {
            pltd.SetTurn(true, 20);
        }

        //hien bai tren ban
        AutoChooseCard.CardTrenBan.Clear();
        AutoChooseCard.CardTrenBan.AddRange(baiTrenBan);
        cardTableManager.SinhCardKhiKetNoiLai(baiTrenBan);

        // On the local user's turn, the play and pass buttons are shown. A suggestion is
        // preselected only when table cards exist; with an empty table the user leads freely.
        if (thangvuadanh.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButton(false, false, true, true);
            if(AutoChooseCard.CardTrenBan.Count > 0)
            {
                int[] cardToChoose = AutoChooseCard.ChooseCard(listBaiCuaMinh.ToArray());
                if(pltd != null)
                {
                    pltd.CardHand.SetChooseCard(cardToChoose);
                }
            }
        }

        // Marks a game in progress, so Back refuses to leave until the game ends.
        isPlaying = true;
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleNguoiChoiKhacVaoBan(params object[] param)
    {
        DataPlayer dataplayer = (DataPlayer)param[0];
        if(listPlayersView.Count <= 0)
        {
            //đợi tất cả vào đã để sắp xếp player chính xác
            StartCoroutine(ChoTatCaVaoDa(dataplayer));
            return;
        }

        StopCoroutine("ChoTatCaVaoDa");

        GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayer);
        objPlayer.transform.SetParent(objPanelPlayers.transform);
        objPlayer.transform.localPosition = Vector3.zero;
        objPlayer.transform.localScale = Vector3.one;
        PlayersViewScript pl = objPlayer.GetComponent<PlayersViewScript>();
        if (pl != null)
        {
            pl.SetInfoPlayers(dataplayer.displayName,
                        dataplayer.moneyChip.ToString(),
                        dataplayer.vip,
                        dataplayer.avatarID,
                        dataplayer.fId);

            pl.SetActiveMaster(dataplayer.isMaster);

            pl.CardHand.Init();
            pl.CardHand.SetTouchCardHand(false);
            // Views created here always get the opponent width and are never made touchable, with
            // no check against the local name.
            pl.CardHand.MaxWidth = 390;

            pl.gameObject.SetActive(false);

            // Duplicate names and joins beyond nUser seats are destroyed instead of seated.
            if (GetPlayerViewWithName(dataplayer.displayName) == null && listPlayersView.Count < nUser)
            {
                listPlayersView.Add(pl);
            }
            else
            {
                Destroy(pl.gameObject);
            }
        }

        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
        {
            StartCoroutine(GameControl.instance.ScalePlayer(objPlayer));
        });

        // The local master gets the start button once at least two seats are filled.
        if(listPlayersView.Count > 1 && plMe != null && plMe.isMaster)
        {
            SetActiveButton(true, false, false, false);
        }

        SoundControl.instance.PlaySound("knock", false);
    }
	
	IEnumerator ChoTatCaVaoDa(DataPlayer dataplayer)
	{
		// Waits one second, then re-enters the handler with the same player as its single params
		// element.
		yield return new WaitForSeconds(1);
		
		HandleNguoiChoiKhacVaoBan(dataplayer);
	}

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleNguoiChoiSanSang(params object[] param)
    {
        string name = (string)param[0];
        PlayersViewScript pl = GetPlayerViewWithName(name);
        if (pl != null)
        {
            if (!pl.isMaster)
            {
                pl.SetReady(true);
            }
            pl.SetPlaying(true);
        }

        if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButton(false, false, false, false);
        }
    }
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleChuyenChuBan(params object[] param)
    {
        string name = (string)param[0];
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetActiveMaster(false);
        }

        PlayersViewScript pl = GetPlayerViewWithName(name);
        if (pl != null)
        {
            pl.SetActiveMaster(true);
            pl.SetPlaying(true);
            pl.SetReady(false);
        }

        AppConfig.ClientConfig.UserInfo.IS_MASTER = false;
        if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButton(true, false, false, false);
            batDauGameDuocChua = true;
            AppConfig.ClientConfig.UserInfo.IS_MASTER = true;
        }

    }
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleChiaBai(params object[] param)
    {
        isPlaying = true;

        typeCardTxt.text = string.Empty;
        typeCardTxt.gameObject.SetActive(false);

        SetActiveButton(false, false, false, false);

        int[] bai = AutoChooseCard.SortArrCard((int[])param[0]);
        listBaiCuaMinh.Clear();
        listBaiCuaMinh.AddRange(bai.ToList());
        AutoChooseCard.CardTrenBan.Clear();
        // Called with no arguments; its params array is empty and unused.
        HandleXoaBaiTrenBan();

        string turnname = (string)param[1];

        CaiDuaMaVuaDanh = string.Empty;

        CancelInvoke("ClearCardTable");

        CancelInvoke("SetActiveCardHand");
        CancelInvoke("KhongDanhDuocThiBo");

        // Only seats marked playing get cards; seats that never became ready are left as they are.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            if (listPlayersView[i].isPlaying)
            {
                listPlayersView[i].DisableEffect();

                //tắt đã sẵn sàng
                listPlayersView[i].SetReady(false);

                // The local seat is matched case-insensitively here, while GetPlayerViewWithName
                // compares exactly.
                if (listPlayersView[i].GetNamePlayer().ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    listPlayersView[i].CardHand.ResetCard(true, false);
                    listPlayersView[i].CardHand.ChiaBaiTienLen(bai, true);
                    listPlayersView[i].CardHand.SetTouchCardHand(true);
                }
                else
                {
                    // Opponent hands get the same id array with the local-hand flag false. The
                    // turn display for turnname is set from the completion callback of each
                    // opponent's ChiaBaiTienLen.
                    listPlayersView[i].CardHand.ChiaBaiTienLen(bai, false, () =>
                    {
                        GetPlayerViewWithName(turnname).SetTurn(true, 20);
                    });
                }
            }
        }

        // The first mover gets only the play button, because there is nothing on the table to pass
        // on.
        if (turnname.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButton(false, false, true, false);
        }
    }


    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleDanhBai(params object[] param)
    {
        try
        {
            string name, turnname;

            name = (string)param[0];

            // Records who put the current table cards down. HandleBoLuot needs this to detect a
            // full round of passes.
            if (!name.Equals(CaiDuaMaVuaDanh))
            {
                CaiDuaMaVuaDanh = name;
            }

            turnname = (string)param[1];

            int[] cardDanh = AutoChooseCard.SortArrCard((int[])param[2]);

            EffectSubMoney(name, cardDanh);

            //set bai tren ban
            AutoChooseCard.CardTrenBan.Clear();
            AutoChooseCard.CardTrenBan.AddRange(cardDanh);

            PlayersViewScript plThangDangDanh = GetPlayerViewWithName(name);
            if (plThangDangDanh != null)
            {
                plThangDangDanh.SetTurn(false, 20);
                SetActiveButton(false, false, false, false);

                //nếu là mình vừa đánh thì xóa mình khỏi bài của mình
                if (name.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    // Each played id is removed from the local hand list, so the next auto-choice
                    // considers only remaining cards. List.Remove drops the first match and
                    // ignores ids that are not present.
                    for (int i = 0; i < cardDanh.Length; i++)
                    {
                        listBaiCuaMinh.Remove(cardDanh[i]);
                    }

                    // The local play is animated from the hand, and the hand is reset and laid out
                    // again in the completion callback. An opponent's play is spawned on the table
                    // from that opponent's hand position.
                    cardTableManager.MinhDanh(cardDanh, plThangDangDanh.CardHand, () =>
                    {
                        plThangDangDanh.CardHand.ResetCard(true, false);
                        plThangDangDanh.SapXepLaiBaiTrenTay();
                    });

                    SoundControl.instance.PlaySound("danhbai", false);
                }
                else
                {
                    cardTableManager.SinhCardGiuaCMNBan(cardDanh, plThangDangDanh.CardHand.transform);
                }
            }

            // If the game end was already processed, no next turn is shown.
            if (isPlaying)
            {
                PlayersViewScript pl = GetPlayerViewWithName(turnname);
                if (pl != null)
                {
                    pl.SetTurn(true, 20);

                    // A pending auto-pass from an earlier turn is cancelled, so it cannot fire
                    // during this new turn.
                    CancelInvoke("KhongDanhDuocThiBo");

                    if (turnname.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                    {
                        SetActiveButton(false, false, true, true);

                        //tự động chọn bài
                        if (AutoChooseCard.CardTrenBan.Count > 0)
                        {
                            int[] cardToChoose = AutoChooseCard.ChooseCard(listBaiCuaMinh.ToArray());
                            pl.CardHand.SetChooseCard(cardToChoose);
                            if (cardToChoose == null)
                            {
                                pl.SetTurn(true, 5);
                                SetActiveButton(false, false, false, true);
                                Invoke("KhongDanhDuocThiBo", 5F);
                            }
                            else if (cardToChoose.Length <= 0)
                            {
                                pl.SetTurn(true, 5);
                                SetActiveButton(false, false, false, true);
                                Invoke("KhongDanhDuocThiBo", 5F);
                            }
                        }
                    }
                }
            }

            SoundControl.instance.PlaySound("danhbai", false);
        }
        catch (System.Exception)
        {
          
        }
    }

    /// <summary>
    /// Target of Invoke and CancelInvoke calls by name string, so renaming it silently breaks the
    /// auto-pass.
    /// </summary>
    void KhongDanhDuocThiBo()
    {
        ClickBoLuot();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleBoLuot(params object[] param)
    {
        try
        {
            SetActiveButton(false, false, false, false);

            string name, turnname;

            name = (string)param[0];
            turnname = (string)param[1];

            //nếu bài xoay qua thằng vừa đánh thì dọn bài dưới bàn thành rác
            if(CaiDuaMaVuaDanh.Equals(turnname))
            {
                cardTableManager.UpHetCMNBaiXuong();
                AutoChooseCard.CardTrenBan.Clear();

                BaiTruocDo.Clear();
                TenTruocDo.Clear();
            }

            PlayersViewScript pl = GetPlayerViewWithName(name);
            if (pl != null)
            {
                pl.SetTurn(false, 20);
                pl.SetBoLuot();

                // The local user's hand is reset after passing.
                if (name.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    pl.CardHand.ResetCard(true, false);
                }
            }

            PlayersViewScript plTurn = GetPlayerViewWithName(turnname);
            if (plTurn != null)
            {
                plTurn.SetTurn(true, 20);

                CancelInvoke("KhongDanhDuocThiBo");

                if (turnname.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    SetActiveButton(false, false, true, true);

                    //tự động chọn bài
                    if (AutoChooseCard.CardTrenBan.Count > 0)
                    {
                        if(!CaiDuaMaVuaDanh.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                        {
                            int[] cardToChoose = AutoChooseCard.ChooseCard(listBaiCuaMinh.ToArray());
                            plTurn.CardHand.SetChooseCard(cardToChoose);
                            if(cardToChoose == null)
                            {
                                // Same 5-second auto-pass as in HandleDanhBai when nothing can be
                                // chosen.
                                SetActiveButton(false, false, false, true);
                                Invoke("KhongDanhDuocThiBo", 5F);
                                plTurn.SetTurn(true, 5);
                            }
                            else if(cardToChoose.Length <= 0)
                            {
                                SetActiveButton(false, false, false, true);
                                Invoke("KhongDanhDuocThiBo", 5F);
                                plTurn.SetTurn(true, 5);
                            }
                        }
                        else
                        {
                            AutoChooseCard.CardTrenBan.Clear();
                        }
                    }
                    else
                    {
                        AutoChooseCard.CardTrenBan.Clear();
                    }
                }
            }            
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleXoaBaiTrenBan(params object[] param)
    {
        cardTableManager.XoaHetCMNBaiTrenBan();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleChatTrongGame(params object[] param)
    {
        string name = (string)param[0];
        string NAME_TURN = (string)param[1];
        string msg = (string)param[2];
        string iconEmo = (string)param[3];

        PlayersViewScript pl = GetPlayerViewWithName(name);
        if (pl != null)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                pl.SetChat(msg);
                GameControl.instance.SaveHistoryChat(name, msg, string.Empty);
            }
            else
            {
                if (iconEmo.Equals("*f1") || iconEmo.Equals("*f2") || iconEmo.Equals("*f3") || iconEmo.Equals("*f4")
                    || iconEmo.Equals("*f5") || iconEmo.Equals("*f6") || iconEmo.Equals("*f7"))
                {
                    PlayersViewScript plTo = GetPlayerViewWithName(NAME_TURN);
                    if (plTo != null)
                    {
                        GameControl.instance.GenChatAction(pl.transform, plTo.transform, iconEmo, objItemChatAction);
                    }
                }
                else
                {
                    pl.SetChatEmotion(iconEmo);
                    GameControl.instance.SaveHistoryChat(name, string.Empty, iconEmo);
                }
            }

            this.postEvent(EventID.ON_CHAT);
        }
    }

    /// <summary>
    /// Hides chat actions on every seated view.
    /// </summary>
    public void HideChatActionInPlayer ()
    {
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].HideChatAction();       
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void KetThucGameRoiGameMoiThoi(params object[] param)
    {
        batDauGameDuocChua = false;
        isPlaying = false;

        View.HighLightViewScript.Instance.SetVisibleHighLight(false);
        List<DataPlayer> listPlayer = (List<DataPlayer>)param[0];
        for (int i = 0; i < listPlayer.Count; i++)
        {
            PlayersViewScript pl = GetPlayerViewWithName(listPlayer[i].displayName);
            if (pl != null)
            {
                pl.HienTienVaHieuUngKhiKetThucGame(listPlayer[i].tienBiTru);
                // The money field is overwritten with the server total as well as the display, so
                // later local adjustments start from it.
                pl.money = listPlayer[i].moneyChip;
                pl.SetTien(listPlayer[i].moneyChip);
                pl.SetTurn(false, 20);

                if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    // The local user's cash is synced to the server total.
                    AppConfig.ClientConfig.UserInfo.CASH_SILVER = listPlayer[i].moneyChip;

                    pl.CardHand.SetTouchCardHand(false);
                    pl.CardHand.ResetCard(true, false);
                }

                // Every listed player's remaining cards are shown through SetCardKhiKetThucGame.
                pl.CardHand.SetCardKhiKetThucGame(listPlayer[i].cards, 0.1f);

                // Only full 13-card hands are checked for an instant-win pattern. The first
                // pattern found for a player shows its label and skips that player's remaining
                // checks.
                if (listPlayer[i].cards.Length == 13)
                {
                    // typeCardTxt is one shared label, so when more than one player matches a
                    // pattern, the last matching player in listPlayer sets the text.
                    bool temp = AutoChooseCard.LayRaSauDoi(listPlayer[i].cards);
                    if (temp == true)
                    {
                        typeCardTxt.gameObject.SetActive(true);
                        typeCardTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_win_6doi");
                        continue;
                    }
                    temp = AutoChooseCard.LayRaNamDoi(listPlayer[i].cards);
                    if (temp == true)
                    {
                        typeCardTxt.gameObject.SetActive(true);
                        typeCardTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_win_5doithong");
                        continue;
                    }
                    temp = AutoChooseCard.LayRaTuQuyHai(listPlayer[i].cards);
                    if (temp == true)
                    {
                        typeCardTxt.gameObject.SetActive(true);
                        typeCardTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_win_tuquy_2");
                        continue;
                    }
                }
            }
        }

        // Cancelling first leaves a single pending clear, even if the end event arrives twice.
        CancelInvoke("ClearCardTable");
        Invoke("ClearCardTable", 2f);
    }

    void ClearCardTable()
    {
        // Only for users with LEVEL 0 or below. NumGames counts finished games, and from the
        // second game on each game end sends UpVipRequest, because nothing here resets the count.
        if (AppConfig.ClientConfig.UserInfo.LEVEL <= 0)
        {
            GameControl.instance.NumGames++;
            GameControl.instance.NumGamesXD = 0;

            if (GameControl.instance.NumGames >= 2)
            {
                Controller.OnHandleUIEvent("UpVipRequest");
            }
        }

        cardTableManager.XoaHetCMNBaiTrenBan();
        // Hands are restored one second after the table is cleared.
        Invoke("SetActiveCardHand", 1f);
    }

    void SetActiveCardHand()
    {
        // Restores every seat's hand, clears the pattern label and allows a start again. Buttons
        // depend on plMe: the master sees start and everyone else sees ready.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetActiveCardHand();
        }

        typeCardTxt.text = string.Empty;
        typeCardTxt.gameObject.SetActive(false);

        batDauGameDuocChua = true;

        //show button
        if (plMe.isMaster)
        {
            SetActiveButton(true, false, false, false);
        }
        else
        {
            SetActiveButton(false, true, false, false);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void LeaveTable(params object[] param)
    {
        string command = (string)param[0];
        if (command.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || command.Equals(AppConfig.GameConfig.TableID.ToString()))
        {
            GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
            GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
            GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);

            Controller.StopController();
            Invoke("DelayOutTable", 1.5f);
        }
        else
        {
            // Another player left: the view shrinks and seats are rearranged afterwards. It is
            // removed from the list at once, so lookups during the animation no longer find it.
            PlayersViewScript pl = GetPlayerViewWithName(command);
            if (pl != null)
            {
                StartCoroutine(GameControl.instance.ScalePlayerVeKhong(pl.gameObject,
                    () => {
                        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, true);
                    }));

                listPlayersView.Remove(pl);

            }

            //nếu còn 1 mình thì ẩn hết các nút
            if (listPlayersView.Count <= 1)
            {
                SetActiveButton(false, false, false, false);
            }
        }
    }

    void DelayOutTable()
    {
        // IsThoatBan stays true for the life of this view, so repeated leave events load the room
        // scene once.
        if (!IsThoatBan)
        {
            IsThoatBan = true;
            PopupAndLoadingScript.instance.messageSytem.onHide();
            PopupAndLoadingScript.instance.ShowLoading();

            LoadAssetBundle.LoadScene("room", "room");
        }
    }
    //#endregion

    //#region Utils
    private PlayersViewScript GetPlayerViewWithName(string name_player)
    {
        // Linear scan with exact, case-sensitive matching. Returns null when no seat has the name,
        // and every caller either checks for null or assumes the seat exists.
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            string name = listPlayersView[i].GetNamePlayer();
            if (name_player.Equals(name))
            {
                return listPlayersView[i];
            }
        }
        return null;
    }



    public void Back()
    {
        // isPlaying is checked again inside the confirm callback, because a game may start while
        // the dialog is open.
        if (!isPlaying)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(
                AppConfig.ClientConfig.Language.GetText("popup_quittable"), () =>
            {
                if (!isPlaying)
                {
                    Controller.OnHandleUIEvent("LeaveTableRequest");
                }
                else
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(
                        AppConfig.ClientConfig.Language.GetText("popup_ban_dang_choi_ko_thoat"));
                }
            });
        }
        else
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(
                        AppConfig.ClientConfig.Language.GetText("popup_ban_dang_choi_ko_thoat"));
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

    public void ClickSanSang()
    {
        Controller.OnHandleUIEvent("SanSangRequest");
        SoundControl.instance.PlaySound("click", false);
    }

    public void ClickBatDau()
    {
        // A start request is sent only while starting is allowed and every seat is playing; any
        // seat that is not playing shows a popup instead. The click sound plays when
        // batDauGameDuocChua blocks the start, but not when an unready seat does, because of the
        // early return.
        if (batDauGameDuocChua)
        {
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                if (!listPlayersView[i].isPlaying)
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(
                        AppConfig.ClientConfig.Language.GetText("popup_tat_ca_san_sang"));
                    return;
                }
            }
            Controller.OnHandleUIEvent("BatDauRequest");
        }
        SoundControl.instance.PlaySound("click", false);
    }

    public void ClickBoLuot()
    {
        Controller.OnHandleUIEvent("BoLuotRequest");
        SoundControl.instance.PlaySound("click", false);
    }

    public void ClickDanh()
    {
        // Collects ids of hand cards with both IsChoose and isBatHayChua set, reading the local
        // seat by index. The local plMe shadows the field and is looked up fresh by name. An empty
        // selection shows a toast and sends nothing.
        List<int> cardDanh = new List<int>();
        PlayersViewScript plMe = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);
        if (plMe != null)
        {
            for (int i = 0; i < plMe.CardHand.GetSizeOfListCardHand(); i++)
            {
                Card card = plMe.CardHand.GetCardbyIndex(i);
                if (card.IsChoose && card.isBatHayChua)
                {
                    cardDanh.Add(card.ID);
                }
            }
        }

        if (cardDanh.Count <= 0)
        {
            PopupAndLoadingScript.instance.toast.showToast("Chưa chọn bài");
            return;
        }

        Controller.OnHandleUIEvent("DanhBaiRequest", cardDanh);
        SoundControl.instance.PlaySound("click", false);
    }

    public void ClickInvite()
    {
        Controller.OnHandleUIEvent("InviteRequest");
    }
    //#endregion

    //#region Sub Func
    /// <summary>
    /// Cai nay lam ON OFF nut
    /// </summary>
    /// <param name="isBatDau"></param>
    /// <param name="isSanSang"></param>
    /// <param name="isDanh"></param>
    /// <param name="isBoLuot"></param>
    public void SetActiveButton(bool isBatDau, bool isSanSang, bool isDanh, bool isBoLuot)
    {
        // Each button is skipped when its reference is unassigned, so the remaining buttons still
        // switch.
        if (objBatdau != null)
        {
            objBatdau.SetActive(isBatDau);
        }
        if (objSanSang != null)
        {
            objSanSang.SetActive(isSanSang);
        }
        if (objDanh != null)
        {
            objDanh.SetActive(isDanh);
        }
        if (objBoLuot != null)
        {
            objBoLuot.SetActive(isBoLuot);
        }
    }

    /// <summary>
    /// Plays a random voice line for multi-card plays. It also tracks a chain of beats that starts
    /// with a play led by a value-15 card. When a BaDoiThong, TuQuy or BonDoiThong beats the chain
    /// top, TableBet times a rate moves from that player's displayed money to the current player's.
    /// Any exception is logged so HandleDanhBai carries on.
    /// </summary>
    private void EffectSubMoney(string ThangVuaDanh, int[] BaiVuaDanh)
    {
        try
        {
            TypeValueCard type = AutoChooseCard.GetTypeValueCard(BaiVuaDanh);
            bool isMe = ThangVuaDanh.Equals(AppConfig.ClientConfig.UserInfo.UNAME);

            //hiệu ứng đánh bài
            if (BaiVuaDanh.Length >= 2)
            {
                // The integer overload of Random.Range excludes its maximum, so rd is 0 to 3 and
                // each value picks one of four sounds.
                int rd = Random.Range(0, 4);
                switch (rd)
                {
                    case 0:
                        SoundControl.instance.PlaySound("chetmayne", false);
                        break;
                    case 1:
                        SoundControl.instance.PlaySound("dodi", false);
                        break;
                    case 2:
                        SoundControl.instance.PlaySound("mayhabuoi", false);
                        break;
                    case 3:
                        SoundControl.instance.PlaySound("thuadicung", false);
                        break;
                }
            }

            // With no chain, only a play whose first card has value 15 starts one, with multiplier
            // 1; every other play is ignored. A single such card also plays "haine".
            if (BaiTruocDo.Count <= 0)
            {
                if (AutoChooseCard.GetValue(BaiVuaDanh[0]) == 15)
                {
                    TenTruocDo.Clear();
                    BaiTruocDo.Clear();

                    TenTruocDo.Add(ThangVuaDanh);
                    BaiTruocDo.Add(BaiVuaDanh);
                    rateTruTien = 1;

                    if (BaiVuaDanh.Length <= 1)
                    {
                        SoundControl.instance.PlaySound("haine", false);
                    }
                }
                return;
            }

            // The chain top: the last play and the player who made it, who is the one charged.
            string TenCuBiBZ = TenTruocDo[TenTruocDo.Count - 1];
            int[] bai_thoi_truoc_bi_bz = BaiTruocDo[BaiTruocDo.Count - 1];

            PlayersViewScript Boi = GetPlayerViewWithName(TenCuBiBZ);
            PlayersViewScript Bo = GetPlayerViewWithName(ThangVuaDanh);

            // Nothing is charged if either player has no seat view.
            if (Boi == null || Bo == null)
            {
                return;
            }

            switch (type)
            {
                // A single or pair breaks the chain. A new chain starts only if the play is led by
                // a value-15 card.
                case TypeValueCard.Le:
                    TenTruocDo.Clear();
                    BaiTruocDo.Clear();
                    rateTruTien = 1;

                    if (AutoChooseCard.GetValue(BaiVuaDanh[0]) == 15)
                    {
                        TenTruocDo.Add(ThangVuaDanh);
                        BaiTruocDo.Add(BaiVuaDanh);

                        if (BaiVuaDanh.Length <= 1)
                        {
                            SoundControl.instance.PlaySound("haine", false);
                        }
                    }

                    break;
                case TypeValueCard.Doi:
                    TenTruocDo.Clear();
                    BaiTruocDo.Clear();
                    rateTruTien = 1;

                    if (AutoChooseCard.GetValue(BaiVuaDanh[0]) == 15)
                    {
                        TenTruocDo.Add(ThangVuaDanh);
                        BaiTruocDo.Add(BaiVuaDanh);

                        if (BaiVuaDanh.Length <= 1)
                        {
                            SoundControl.instance.PlaySound("haine", false);
                        }
                    }

                    break;
                case TypeValueCard.BaDoiThong:
                case TypeValueCard.TuQuy:
                case TypeValueCard.BonDoiThong:
                    long tienbitru = 0;

                    // If the beaten play was led by a value-15 card, the rate comes from its first
                    // two cards: each adds 2 when GetType is 2 or less, else 5. For example, types
                    // 1 and 3 give rate 7, so 7 × TableBet moves and rateTruTien becomes 14.
                    if (AutoChooseCard.GetValue(bai_thoi_truoc_bi_bz[0]) == 15)
                    {
                        int rate = 0;

                        if (AutoChooseCard.GetType(bai_thoi_truoc_bi_bz[0]) <= 2)
                        {
                            rate += 2;
                        }
                        else
                        {
                            rate += 5;
                        }

                        // This reads the same array as bai_thoi_truoc_bi_bz, since both take the
                        // last entry of BaiTruocDo.
                        if (BaiTruocDo[BaiTruocDo.Count - 1].Length > 1)
                        {
                            int ID = BaiTruocDo[BaiTruocDo.Count - 1][1];
                            if (AutoChooseCard.GetType(ID) <= 2)
                            {
                                rate += 2;
                            }
                            else
                            {
                                rate += 5;
                            }
                        }

                        rateTruTien = rate * 2;

                        tienbitru = rate * AppConfig.GameConfig.TableBet;

                        TenTruocDo.Add(ThangVuaDanh);
                        BaiTruocDo.Add(BaiVuaDanh);

                        Boi.HienTienBiTruHoacDuocCong(-tienbitru);
                        Bo.HienTienBiTruHoacDuocCong(tienbitru);

                        // Only the displayed amounts change; the money fields keep their values
                        // until KetThucGameRoiGameMoiThoi overwrites them with server totals.
                        long tienCuaBoi = Boi.money;
                        long tienCuaBo = Bo.money;
                        tienCuaBoi -= tienbitru;
                        tienCuaBo += tienbitru;

                        Boi.SetTien(tienCuaBoi);
                        Bo.SetTien(tienCuaBo);
                    }
                    else
                    {
                        // The beaten play was itself a beat in the chain, so rateTruTien ×
                        // TableBet is charged. With rateTruTien 14 and TableBet 100, 1400 moves.
                        // The multiplier is left unchanged, so further beats charge the same.
                        tienbitru = rateTruTien * AppConfig.GameConfig.TableBet;

                        TenTruocDo.Add(ThangVuaDanh);
                        BaiTruocDo.Add(BaiVuaDanh);

                        Boi.HienTienBiTruHoacDuocCong(-tienbitru);
                        Bo.HienTienBiTruHoacDuocCong(tienbitru);

                        long tienCuaBoi = Boi.money;
                        long tienCuaBo = Bo.money;
                        tienCuaBoi -= tienbitru;
                        tienCuaBo += tienbitru;

                        Boi.SetTien(tienCuaBoi);
                        Bo.SetTien(tienCuaBo);
                    }

                    break;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    public bool GettShowKick()
    {
        PlayersViewScript meplayer = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);

        return meplayer.isMaster;
    }
    //#endregion
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void WaitConnectToLeaveTable(params object[] param)
    {
        if(GameControl.instance.cubeia.isConnected())
        {
            Controller.OnHandleUIEvent("LeaveTableRequest");
            countWaitToLeaveTable = 0;
        }
        else
        {
            if(countWaitToLeaveTable < 4)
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
                    PopupAndLoadingScript.instance.messageSytem.OnShow(
                        AppConfig.ClientConfig.Language.GetText("reconect_retry"), () =>
                        {
                            StartCoroutine(WaitConnect());
                        });
                }
            }
        }
    }

    IEnumerator WaitConnect()
    {
        // Waits one second, then re-enters WaitConnectToLeaveTable with an empty params array.
        yield return new WaitForSeconds(1);
        WaitConnectToLeaveTable();
    }
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void NhanTienTuSV(params object[] param)
    {
        string username = (string)param[0];
        long tien = (long)param[1];

        PlayersViewScript pl = GetPlayerViewWithName(username);
        if (pl != null)
        {
            tien += pl.money;
            pl.money = tien;
            pl.SetTien(tien);
        }
    }
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void HandleInvite(params object[] param)
    {
        ItemInvite[] list = (ItemInvite[])param[0];
        if(list.Length <= 0)
        {
            PopupAndLoadingScript.instance.HideLoading();
            if (InviteFriendViewScript.instance != null)
            {
                InviteFriendViewScript.instance.OnHide();
            }

            PopupAndLoadingScript.instance.messageSytem.OnShow(
                AppConfig.ClientConfig.Language.GetText("invite_friend_busy"));
        }
        else
        {
            LoadAssetBundle.LoadScene("invite_friend", "invite_friend", ()=> {
                InviteFriendViewScript.instance.Init(list);
            });
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void ShowUpVip(params object[] param)
    {
        // Sets the local seat's vip level to 1 and shows the level-up popup.
        plMe.SetVip(1);
        PopupAndLoadingScript.instance.messageSytem.OnShow(
            AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
    }


    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void ChangeBetTable(params object[] param)
    {
        long tableBet = (long)param[0];

        SetInfoTable(AppConfig.GameConfig.TableID, tableBet);

        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
            listPlayersView[i].SetReady(false);
        }

        PopupAndLoadingScript.instance.toast.showToast(
            string.Format(AppConfig.ClientConfig.Language.GetText("change_bet_table"), tableBet));

        GameControl.instance.UnloadScene("change_bet");
    }
}
