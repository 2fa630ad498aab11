/*
 * Drives the table screen for the card game: server events arrive through the methods marked with
 * HandleUpdateEvent, and button clicks go back out as named requests through
 * Controller.OnHandleUIEvent. Seats are PlayersViewScript objects built from the prefab on
 * PopupAndLoadingScript and kept in listPlayersView, which every handler searches by display name
 * to find the seat to update. A round moves through joining, ready or start, dealing, the
 * declaration choice, alternating plays and passes, and an end-of-game result whose cleanup runs
 * on chained Invoke timers. Local state that must stay in step with the server is the player's own
 * hand (listBaiCuaMinh), the last player to play, the shared table cards in
 * AutoChooseCardSam.CardTrenBan, and a short play history used to animate money moving between
 * seats.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Us.Mobile.CoreBase;
using System.Collections.Generic;
using Interface;
using System.Collections;
using System.Linq;

public class SamView : BaseAppScript
{

    /// <summary>
    /// Set in InitGameScriptInAwake, so other scripts can reach the table only after this object's
    /// Awake has run; a second SamView would overwrite it.
    /// </summary>
    public static SamView instance;
    [SerializeField]
    private GameObject bg_change_scene;
    [SerializeField]
    private Toggle tg_auto_choose_card;
    /// <summary>
    /// Seated player views, capped at nUser entries and unique by display name (see
    /// ListContainsPlayer); this is the list every name lookup and seating call walks.
    /// </summary>
    public List<PlayersViewScript> listPlayersView = new List<PlayersViewScript>();

    //Item chat action
    [SerializeField]
    private Image objItemChatAction;

    [SerializeField]
    private GameObject objSanSang, objBatdau, objDanh, objBoLuot;

    [SerializeField]
    private GameObject objBaoSam, objKhongSam;

    [SerializeField]
    private GameObject objCardTable;

    [SerializeField]
    private GameObject objPanelPlayers;

    [SerializeField]
    private Text idTableTxt, muccuocTxt, txt_game_name;

    [SerializeField]
    private CardTableManager cardTableManager;

    /// <summary>
    /// Every player object this view instantiates on a normal or reconnect entry, kept so
    /// GameControl can play the scale-in animation on all of them once seating finishes. It is not
    /// trimmed when views are destroyed or players leave.
    /// </summary>
    private List<GameObject> players = new List<GameObject>();

    [SerializeField]
    private Transform[] tf_pos_player;

    [SerializeField]
    private Text typeCardTxt;//KHI THẮNG HIỆN LOẠI BÀI

    /// <summary>
    /// True from dealing (or a reconnect mid-game) until the end-of-game event; Back refuses to
    /// leave while it is set and HandleDanhBai only hands out the next turn while it is set.
    /// </summary>
    bool isPlaying = false;
    /// <summary>
    /// Guards DelayOutTable so the room scene is loaded once even if several leave events arrive.
    /// </summary>
    bool IsThoatBan = false;
    /// <summary>
    /// Number of reconnect attempts made by WaitConnectToLeaveTable in the current cycle; it wraps
    /// back to zero after four.
    /// </summary>
    int countWaitToLeaveTable = 0;
    List<Card> listCardTrenBan = new List<Card>();

    /// <summary>
    /// Card IDs of the local player's hand: replaced on deal and reconnect, and shrunk one card per
    /// ID when the local player's play is confirmed, so it feeds the play suggestions.
    /// </summary>
    List<int> listBaiCuaMinh = new List<int>();

    /// <summary>
    /// Name of whoever played last; HandleBoLuot compares it with the next player to detect that
    /// the turn came back round and the table must be cleared.
    /// </summary>
    string CaiDuaMaVuaDanh = string.Empty;//LUU TÊN CỦA NGƯỜI VỪA ĐÁNH

    #region TAM LUU LICH SU BAI TREN BAN
    /// <summary>
    /// Parallel history lists: index k of BaiTruocDo holds the cards played by the name at index k
    /// of TenTruocDo, and the last entry is the most recent recorded play. EffectSubMoney is the
    /// only writer apart from the clear in HandleBoLuot.
    /// </summary>
    List<int[]> BaiTruocDo = new List<int[]>();
    List<string> TenTruocDo = new List<string>();
    #endregion

    /// <summary>
    /// Seat limit: a view is only added while listPlayersView holds fewer than this many entries,
    /// otherwise it is destroyed right after creation.
    /// </summary>
    int nUser = 5;
    /// <summary>
    /// Gate for ClickBatDau: cleared when a game ends and set again by SetActiveCardHand after the
    /// table cleanup, or when the local player becomes table master.
    /// </summary>
    bool batDauGameDuocChua = true;
    /// <summary>
    /// Multiplier of the table bet for the next money transfer in EffectSubMoney; reset to 1 by
    /// single or pair plays and raised after a counter on a play whose first card has value 15.
    /// </summary>
    int rateTruTien = 1;//Trừ tiền gấp 1 lần cho thắng

    protected override void InitGameScriptInAwake() 
    {
        base.InitGameScriptInAwake();
        // Publishes the static handle before any Start code runs.
        instance = this;
    }

    protected override IController CreateController() 
    {
        // The controller receives this view so it can call the handler methods below by event.
        return new SamController(this);
    }

    protected override void InitGameScriptInStart() 
    {
        base.InitGameScriptInStart();
        // WaitInit waits one frame before unloading the previous scenes and starting the
        // controller, so event handlers only begin after this scene's first frame.
        StartCoroutine(WaitInit());
        // Re-seats whatever views exist two seconds after start, as a second pass after the entry
        // handlers have created the seats.
        StartCoroutine(ChoXepLaiCho());
        // Chat history from earlier tables is dropped so the in-game chat only shows this table.
        GameControl.instance.historyChat.Clear();
    }

    IEnumerator WaitInit() 
    {
        yield return new WaitForEndOfFrame();
        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");
        GameControl.instance.UnloadSubScene();
      
        // The scene-change background is forced on if it is not already showing.
        if (!bg_change_scene.activeSelf) 
        {
            bg_change_scene.SetActive(true);
        }

        PopupAndLoadingScript.instance.SetPositionAlert(10f);
        // Starting the controller here, after the old scenes are unloaded, is what lets server
        // events reach the handlers in this class.
        Controller.StartController();
        tg_auto_choose_card.gameObject.SetActive(false);
        // The chat-action item is moved under the players panel and hidden; GenChatAction later
        // uses this same object for the animation between two seats.
        objItemChatAction.transform.SetParent(objPanelPlayers.transform);
        objItemChatAction.gameObject.SetActive(false);
    }

    void Update() 
    {
        base.Update();
    }

    IEnumerator ChoXepLaiCho() 
    {
        yield return new WaitForSeconds(2f);
		GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, null);
    }

    private void OnChangeToggleAuto(bool auto)
    {
        // Applies the toggle to the local player's own seat; when that seat is not found the
        // change is ignored.
        PlayersViewScript player = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);
        if (player != null) 
        {
            player.SetAutoChooseCard(auto);
        }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive display name; returns the first match or null, and a
    /// null name_player throws because Equals is called on it.
    /// </summary>
    private PlayersViewScript GetPlayerViewWithName(string name_player)
    {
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
    /// Both values are unboxed with exact types, so param[0] must be a boxed int and param[1] a
    /// boxed long; a boxed int passed as the bet would throw InvalidCastException.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void SetInfoTable(params object[] param) 
    {
        AppConfig.GameConfig.TableID = (Int32)param[0];
        AppConfig.GameConfig.TableBet = (long)param[1];

        idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
        muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;

        string name;
        // TryGetValue leaves name null when the game ID is missing, so the title text keeps its
        // old value in that case.
        AppConfig.GameConfig.ListGameName.TryGetValue(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID, out name);
        if (!string.IsNullOrEmpty(name))
        {
            txt_game_name.text = name;
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowMessage(params object[] param) 
    {
        string message = (string)param[0];

        PopupAndLoadingScript.instance.toast.showToast(message);
    }

    /// <summary>
    /// Handles a normal table entry. Known names are refreshed in place, new names get a fresh view
    /// that starts hidden and at scale zero. All views are then seated, and the new ones are scaled
    /// in.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanBinhThuong(params object[] param) 
    {
        GameControl.instance.IsView = false;
        // This local list shadows the players field; the field is reached as this.players below.
        List<DataPlayer> players = (List<DataPlayer>)param[0];

        for (int i = 0; i < players.Count; i++) 
        {
            PlayersViewScript player = GetPlayerViewWithName(players[i].displayName);
            if (player == null) 
            {
                GameObject p = Instantiate(PopupAndLoadingScript.instance.objPlayer);
                p.transform.SetParent(objPanelPlayers.transform);
                p.transform.localPosition = Vector3.zero;
                // Zero scale keeps the new seat invisible until ScaleNhieuPlayer animates it after
                // seating.
                p.transform.localScale = Vector3.zero;
                this.players.Add(p);
                player = p.GetComponent<PlayersViewScript>();
                player.SetInfoPlayers(players[i].displayName, players[i].moneyChip.ToString(), players[i].vip, players[i].avatarID, players[i].fId);
                player.SetActiveMaster(players[i].isMaster);
                // Every seat starts with a ten-card hand placeholder, matching NumCardHand = 10 at
                // deal time.
                player.CardHand.CardCount = 10;
                player.CardHand.Init();
                player.CardHand.SetTouchCardHand(false);
                player.gameObject.SetActive(false);

                // The master is always counted as playing; other players are playing only if they
                // are ready.
                if (players[i].isMaster) 
                {
                    player.SetPlaying(true);
                }
                else 
                {
                    player.SetReady(players[i].isReady);
                    player.SetPlaying(players[i].isReady);
                }

                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME)) 
                {
                    // Buttons for the local player: a non-master sees only ready. The master sees
                    // start only when the server list has more than one player, and no button when
                    // alone.
                    SetActiveButton(false, true, false, false);
                    player.CardHand.SetTouchCardHand(true);

                    if (player.isMaster)
                    {
                        if (players.Count > 1)
                        {
                            SetActiveButton(true, false, false, false);
                        }
                        else 
                        {
                            SetActiveButton(false, false, false, false);
                        }
                    }

                    AppConfig.ClientConfig.UserInfo.IS_MASTER = player.isMaster;
                }
                else 
                {
                    // Opponent hands are drawn narrower than the local hand.
                    player.CardHand.MaxWidth = 300;
                }

                // A duplicate name or a full table destroys the view that was just built, although
                // its object stays in this.players.
                if (!ListContainsPlayer(player) && listPlayersView.Count < nUser)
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
                player.SetInfoPlayers(players[i].displayName, players[i].moneyChip.ToString(), players[i].vip, players[i].avatarID, players[i].fId);
                player.SetActiveMaster(players[i].isMaster);

                if (players[i].isMaster)
                {
                    player.SetPlaying(true);
                }
                else
                {
                    player.SetReady(players[i].isReady);
                    player.SetPlaying(players[i].isReady);
                }

                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    player.CardHand.SetTouchCardHand(true);
                    if (player.isMaster)
                    {
                        SetActiveButton(true, false, false, false);
                    }
                    else 
                    {
                        SetActiveButton(false, true, false, false);
                    }
                    AppConfig.ClientConfig.UserInfo.IS_MASTER = player.isMaster;
                }
                else 
                {
                    player.CardHand.MaxWidth = 300;
                }
            }
        }

        // The scale-in coroutine runs only after XepChoNgoi calls back, so seats are positioned
        // before they grow from zero scale.
        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
        {
			StartCoroutine(GameControl.instance.ScaleNhieuPlayer(this.players));
        });
    }

    /// <summary>
    /// Handles entering a table where a game is already running: the user watches, all old seats
    /// are destroyed and rebuilt from the server list, and no action buttons are shown.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanDangDanh(params object[] param) 
    {
        GameControl.instance.IsView = true;
        SetActiveButton(false, false, false, false);
        List<DataPlayer> players = (List<DataPlayer>)param[0];
        if (listPlayersView.Count > 0)
        {
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                GameObject p = listPlayersView[i].gameObject;
                Destroy(p);
            }
            listPlayersView.Clear();
        }
        // A spectator is never master, whatever the list says.
        AppConfig.ClientConfig.UserInfo.IS_MASTER = false;
        for (int i = 0; i < players.Count; i++)
        {
            GameObject p = Instantiate(PopupAndLoadingScript.instance.objPlayer);
            p.transform.SetParent(objPanelPlayers.transform);
            p.transform.localPosition = Vector3.zero;
            // Unlike a normal entry these seats are created at full scale and are not added to
            // this.players, so no scale-in animation runs.
            p.transform.localScale = Vector3.one;
            PlayersViewScript player = p.GetComponent<PlayersViewScript>();

            if (player != null)
            {
                player.SetInfoPlayers(players[i].displayName, players[i].moneyChip.ToString(), players[i].vip, players[i].avatarID, players[i].fId);
                player.gameObject.SetActive(false);
                player.SetActiveMaster(players[i].isMaster);
                if (player.isMaster)
                {
                    player.SetPlaying(true);
                }

                // Only the local player's hand is built with Init; opponents get the small,
                // untouchable layout set by InitKhiVaoBanDangDanh.
                player.CardHand.CardCount = 10;
                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME)) 
                {
                    player.CardHand.Init();
                }
                else 
                {
                    player.CardHand.MaxWidth = 300;
                    player.CardHand.isSmall = true;
                    player.CardHand.isTouched = false;
                    player.CardHand.InitKhiVaoBanDangDanh();
                }
                if (!ListContainsPlayer(player) && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(player);
                }
                else
                {
                    Destroy(player.gameObject);
                }
            }
        }

		GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, null);
    }

    /// <summary>
    /// Restores a running game after a reconnect. param[0] is the player list, param[1] the name
    /// whose turn it is, and param[2] the cards lying on the table, which are sorted first.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanReconnect(params object[] param) 
    {
        List<DataPlayer> players = (List<DataPlayer>)param[0];
        string CuaiGameDangChoi = (string)param[1];
        int[] BaiCuaaiGameDangChoi = AutoChooseCardSam.SortArrCard((int[])param[2]);

        SetActiveButton(false, false, false, false);

        //Nếu list rỗng thì sinh ra
        if (listPlayersView.Count <= 0) 
        {
            for (int i = 0; i < players.Count; i++)
            {
                GameObject p = Instantiate(PopupAndLoadingScript.instance.objPlayer);
                p.transform.SetParent(objPanelPlayers.transform);
                p.transform.localScale = Vector3.zero;
                this.players.Add(p);
                PlayersViewScript player = p.GetComponent<PlayersViewScript>();
                if (player != null)
                {
                    player.SetInfoPlayers(players[i].displayName, players[i].moneyChip.ToString(), players[i].vip, players[i].avatarID, players[i].fId);
                    player.SetActiveMaster(players[i].isMaster);
                    if (player.isMaster)
                    {
                        player.SetPlaying(true);
                    }

                    player.CardHand.CardCount = 10;
                    player.CardHand.Init();
                    player.CardHand.SetTouchCardHand(false);
                    player.gameObject.SetActive(false);
                    if (!ListContainsPlayer(player) && listPlayersView.Count < nUser)
                    {
                        listPlayersView.Add(player);
                    }
                    else
                    {
                        Destroy(player.gameObject);
                    }
                }
            }



            GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
            {
				StartCoroutine(GameControl.instance.ScaleNhieuPlayer(this.players));
            });
        }
        else //Nếu list còn thì dùng lại
        {
            for (int i = 0; i < players.Count; i++)
            {
                PlayersViewScript player = GetPlayerViewWithName(players[i].displayName);
                if (player != null)
                {
                    player.SetInfoPlayers(players[i].displayName, players[i].moneyChip.ToString(), players[i].vip, players[i].avatarID, players[i].fId);
                    player.SetActiveMaster(players[i].isMaster);
                    if (player.isMaster)
                    {
                        player.SetPlaying(true);
                    }
                }
            }
        }

        //Chia bài trên tay
        for (int i = 0; i < players.Count; i++)
        {
            PlayersViewScript seatView = GetPlayerViewWithName(players[i].displayName);
            if (seatView == null)
            {
                continue;
            }
            if (players[i].displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                seatView.CardHand.ResetCard(true, false);
                // Only the local hand is sorted and touchable; listBaiCuaMinh is rebuilt from the
                // server cards so later suggestions use the restored hand.
                seatView.CardHand.SetBaiKhiKetNoiLai(AutoChooseCardSam.SortArrCard(players[i].cards), true);
                seatView.CardHand.SetTouchCardHand(true);
                listBaiCuaMinh.Clear();
                listBaiCuaMinh.AddRange(players[i].cards);
                AppConfig.ClientConfig.UserInfo.IS_MASTER = players[i].isMaster;
            }
            else
            {
                seatView.CardHand.SetTouchCardHand(false);
                seatView.CardHand.MaxWidth = 300;
                seatView.CardHand.SetBaiKhiKetNoiLai(players[i].cards, false);
            }
            // The shown card count comes from the array length, e.g. a player who has played 4 of
            // 10 cards gets 6.
            seatView.NumCardHand = players[i].cards.Length;
        }

        PlayersViewScript DangDanh = GetPlayerViewWithName(CuaiGameDangChoi);
        if (DangDanh != null)
        {
            // The resumed turn gets a fresh 20-second timer.
            DangDanh.SetTurn(true, 20f);
        }

        //Sinh ra bài trên bàn
        AutoChooseCardSam.CardTrenBan.Clear();
        // Table cards are copied into the shared AutoChooseCardSam list before the local turn
        // check, because the suggestion below is only requested when that list is non-empty.
        AutoChooseCardSam.CardTrenBan.AddRange(BaiCuaaiGameDangChoi);
        cardTableManager.SinhCardKhiKetNoiLai(BaiCuaaiGameDangChoi);

        // When it is the local player's turn both play and pass buttons appear, plus a highlighted
        // suggestion when there are table cards.
        if (CuaiGameDangChoi.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButton(false, false, true, true);

            if (AutoChooseCardSam.CardTrenBan.Count > 0)
            {
                int[] BaiGoiYs = AutoChooseCardSam.ChooseCard(listBaiCuaMinh.ToArray());
                if (DangDanh != null)
                {
                    DangDanh.CardHand.SetChooseCard(BaiGoiYs);
                }
            }
        }
        // Marks the game as running so Back blocks leaving and HandleDanhBai keeps passing turns.
        isPlaying = true;
    }

    /// <summary>
    /// Adds one newly arrived player. If no seats exist yet, the add is retried one second later
    /// through ChoTatCaVaoDa.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleNguoiChoiKhacVaoBan(params object[] param) 
    {
        DataPlayer dataplayer = (DataPlayer)param[0];

        if (listPlayersView.Count <= 0) 
        {
            StartCoroutine(ChoTatCaVaoDa(dataplayer));
        }
        else 
        {
            // The stop is requested by method name.
            StopCoroutine("ChoTatCaVaoDa");
            GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayer);
            objPlayer.transform.SetParent(objPanelPlayers.transform);
            objPlayer.transform.localPosition = Vector3.zero;
            objPlayer.transform.localScale = Vector3.zero;
            PlayersViewScript player = objPlayer.GetComponent<PlayersViewScript>();
            if (player != null)
            {
                player.SetInfoPlayers(dataplayer.displayName, dataplayer.moneyChip.ToString(), dataplayer.vip, dataplayer.avatarID, dataplayer.fId);
                player.SetActiveMaster(dataplayer.isMaster);
                player.CardHand.CardCount = 10;
                player.CardHand.Init();
                player.CardHand.SetTouchCardHand(false);
                // Newcomers are always opponents here, so their hand gets the narrow layout and no
                // touch.
                player.CardHand.MaxWidth = 300;
                player.gameObject.SetActive(false);
                if (!ListContainsPlayer(player) && listPlayersView.Count < nUser)
                {
                    listPlayersView.Add(player);
                }
                else
                {
                    Destroy(player.gameObject);
                }
            }

            GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
            {
				StartCoroutine(GameControl.instance.ScalePlayer(objPlayer));
            });

            // When the local master now has company, the start button appears.
            if (listPlayersView.Count > 1)
            {
                PlayersViewScript ThangDangChoi = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);
                if (ThangDangChoi != null)
                {
                    if (ThangDangChoi.isMaster)
                    {
                        SetActiveButton(true, false, false, false);
                    }
                }
            }
            SoundControl.instance.PlaySound("knock");
        }
    }

    /// <summary>
    /// Passing the single DataPlayer into a params object[] wraps it, so the handler finds it at
    /// param[0]. The handler calls this again while the seat list is still empty.
    /// </summary>
    IEnumerator ChoTatCaVaoDa(DataPlayer dataplayer)
    {
        yield return new WaitForSeconds(1f);
        HandleNguoiChoiKhacVaoBan(dataplayer);
    }

    /// <summary>
    /// Marks a player ready. The master never shows the ready badge but is still flagged as
    /// playing, and the local player loses all buttons once ready.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleNguoiChoiSanSang(params object[] param) 
    {
        string nameSanSang = (string)param[0];

        PlayersViewScript player = GetPlayerViewWithName(nameSanSang);
        if (player != null) 
        {
            if (!player.isMaster) 
            {
                player.SetReady(true);
            }
            player.SetPlaying(true);
        }

        if (nameSanSang.Equals(AppConfig.ClientConfig.UserInfo.UNAME)) 
        {
            SetActiveButton(false, false, false, false);
        }
    }

    /// <summary>
    /// Only the first seat with the cancelling name is reset; a missing name changes nothing.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleNguoiChoiBoSanSang(params object[] param) 
    {
        string nameCancel = (string)param[0];

        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            if (nameCancel.Equals(listPlayersView[i].GetNamePlayer()))
            {
                listPlayersView[i].SetReady(false);
                listPlayersView[i].SetPlaying(false);
                break;
            }
        }
    }

    /// <summary>
    /// Moves the master role: every badge is cleared, then set on the named player, who counts as
    /// playing but not ready.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChuyenChuBan(params object[] param) 
    {
        string nameMasterKickOut = (string)param[0];

        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            listPlayersView[i].SetActiveMaster(false);
        }

        PlayersViewScript player = GetPlayerViewWithName(nameMasterKickOut);
        if (player != null) 
        {
            player.SetActiveMaster(true);
            player.SetPlaying(true);
            player.SetReady(false);
        }

        // IS_MASTER is cleared unless the new master is the local player, who also gets the start
        // button and is allowed to start straight away.
        AppConfig.ClientConfig.UserInfo.IS_MASTER = false;
        if (nameMasterKickOut.Equals(AppConfig.ClientConfig.UserInfo.UNAME)) 
        {
            SetActiveButton(true, false, false, false);
            batDauGameDuocChua = true;
            AppConfig.ClientConfig.UserInfo.IS_MASTER = true;
        }
    }

    /// <summary>
    /// Starts a dealt round. param[0] holds the local player's cards, sorted before use, and each
    /// seat already flagged as playing receives a hand.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChiaBai(params object[] param) 
    {
        isPlaying = true;
        SetActiveButton(false, false, false, false);
        int[] bai = AutoChooseCardSam.SortArrCard((int[])param[0]);
        listBaiCuaMinh.Clear();
        listBaiCuaMinh.AddRange(bai.ToList());
        // The shared table list and the table view are both emptied so no cards from the previous
        // round are shown or suggested.
        AutoChooseCardSam.CardTrenBan.Clear();
        HandleXoaBaiTrenBan();
        // Timers left over from the last round are cancelled so cleanup or an automatic pass
        // cannot fire during the new deal.
        CancelInvoke("ClearCardTable");
        CancelInvoke("SetActiveCardHand");
        CancelInvoke("KhongDanhDuocThiBo");

        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            if (listPlayersView[i].isPlaying) 
            {
                listPlayersView[i].DisableEffect();
                listPlayersView[i].SetReady(false);

                // Case-insensitive match on the local name; other seats get the same array with
                // the flag off.
                if (listPlayersView[i].GetNamePlayer().ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower())) 
                {
                    listPlayersView[i].CardHand.ChiaBaiTienLen(bai, true);
                }
                else 
                {
                    listPlayersView[i].CardHand.ChiaBaiTienLen(bai, false);

                }
                // Every playing seat gets a 20-second timer for the declaration choice that the
                // two buttons below offer.
                listPlayersView[i].SetTurn(true, 20f);
                listPlayersView[i].NumCardHand = 10;
            }
        }

        objBaoSam.SetActive(true);
        objKhongSam.SetActive(true);
    }

    /// <summary>
    /// Records one player's declaration choice: param[1] equal to 2 turns the badge on, any other
    /// value turns it off. The local player's choice buttons are then hidden.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleBaoSam(params object[] param) 
    {
        string UserName = (string)param[0];
        int choice = (int)param[1];

        PlayersViewScript player = GetPlayerViewWithName(UserName);
        if (player != null)
        {
            player.SetTurn(false, 20f);
            player.SetBaoSam(choice == 2);
        }

        if (UserName.Equals(AppConfig.ClientConfig.UserInfo.UNAME)) 
        {
            objBaoSam.SetActive(false);
            objKhongSam.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the declaration phase and hands the first turn to param[0]. Every timer and declaration
    /// marker is reset first, and the badge is set again only when param[1] is 1.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleBatDauDanh(params object[] param) 
    {
        string UserName = (string)param[0];
        int choice = (int)param[1];


        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            listPlayersView[i].SetTurn(false, 20f);
            listPlayersView[i].HideActionSam();
        }

        if (UserName.Equals(AppConfig.ClientConfig.UserInfo.UNAME)) 
        {
            SetActiveButton(false, false, true, false);
        }

        objBaoSam.SetActive(false);
        objKhongSam.SetActive(false);

        PlayersViewScript player = GetPlayerViewWithName(UserName);
        if (player != null)
        {
            player.SetTurn(true, 20f);
            Debug.LogError(UserName + " Bao = " + choice);
            if (choice == 1)
            {
                player.SetBaoSam(true);
            }
        }
    }

    /// <summary>
    /// Applies a played hand: param[0] is who played, param[1] who plays next, and param[2] the
    /// cards, sorted before use. Any exception in here is caught and dropped, so a bad event leaves
    /// the table as it stood.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleDanhBai(params object[] param) 
    {
        try
        {
            string ThangVuaDanh = (string)param[0];
            if (!ThangVuaDanh.Equals(CaiDuaMaVuaDanh))
            {
                CaiDuaMaVuaDanh = ThangVuaDanh;
            }
            string ThangDangDanh = (string)param[1];
            int[] ArrCards = AutoChooseCardSam.SortArrCard((int[])param[2]);

            // The money effect runs before CardTrenBan is replaced, so it compares this play with
            // the stored history, not with the new table.
            this.EffectSubMoney(ThangVuaDanh, ArrCards);

            AutoChooseCardSam.CardTrenBan.Clear();
            AutoChooseCardSam.CardTrenBan.AddRange(ArrCards);
            PlayersViewScript ThangVuaDanhView = GetPlayerViewWithName(ThangVuaDanh);
            if (ThangVuaDanhView != null)
            {
                ThangVuaDanhView.SetTurn(false, 20f);
                SetActiveButton(false, false, false, false);
                if (ThangVuaDanh.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    // List.Remove drops one occurrence per played ID, keeping the local hand in
                    // step with the server.
                    for (int i = 0; i < ArrCards.Length; i++)
                    {
                        listBaiCuaMinh.Remove(ArrCards[i]);
                    }

                    // For the local player the cards fly from the hand; the hand is reset,
                    // re-sorted and counted down only after that animation calls back.
                    cardTableManager.MinhDanh(ArrCards, ThangVuaDanhView.CardHand, () =>
                    {
                        ThangVuaDanhView.CardHand.ResetCard(true, false);
                        ThangVuaDanhView.SapXepLaiBaiTrenTay();
                        if (ThangVuaDanhView.NumCardHand > 0)
                        {
                            ThangVuaDanhView.NumCardHand = ThangVuaDanhView.NumCardHand - ArrCards.Length;
                        }
                    });
                    SoundControl.instance.PlaySound("danhbai");
                }
                else
                {
                    cardTableManager.SinhCardGiuaCMNBan(ArrCards, ThangVuaDanhView.CardHand.transform);
                    // The count is reduced only when it is already positive, e.g. 10 minus a
                    // 3-card play leaves 7.
                    if (ThangVuaDanhView.NumCardHand > 0)
                    {
                        ThangVuaDanhView.NumCardHand = ThangVuaDanhView.NumCardHand - ArrCards.Length;
                    }
                }
            }

            if (isPlaying)
            {
                PlayersViewScript ThangDangChoi = GetPlayerViewWithName(ThangDangDanh);
                if (ThangDangChoi != null)
                {
                    ThangDangChoi.SetTurn(true, 20f);
                    // Any pending automatic pass from an earlier turn is cancelled before the new
                    // turn is handed out.
                    CancelInvoke("KhongDanhDuocThiBo");
                    if (ThangDangDanh.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                    {
                        SetActiveButton(false, false, true, true);
                        if (AutoChooseCardSam.CardTrenBan.Count > 0)
                        {
                            // The local player gets a suggested play. A null or empty suggestion
                            // shortens the timer to 5 seconds, leaves only the pass button, and
                            // schedules an automatic pass.
                            int[] BaiGoiYs = AutoChooseCardSam.ChooseCard(listBaiCuaMinh.ToArray());
                            ThangDangChoi.CardHand.SetChooseCard(BaiGoiYs);
                            if (BaiGoiYs == null)
                            {
                                //Bỏ lượt nếu là con có bài nhỏ hơn hoặc không đánh đượC BAI
                                ThangDangChoi.SetTurn(true, 5f);
                                SetActiveButton(false, false, false, true);
                                Invoke("KhongDanhDuocThiBo", 5f);
                            }
                            else
                            {
                                if (BaiGoiYs.Length <= 0)
                                {
                                    //Bỏ lượt nếu là con có bài nhỏ hơn hoặc không đánh đượC BAI
                                    ThangDangChoi.SetTurn(true, 5f);
                                    SetActiveButton(false, false, false, true);
                                    Invoke("KhongDanhDuocThiBo", 5f);
                                }
                            }
                        }

                    }
                }
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Invoke target that sends the pass request after the 5-second window in HandleDanhBai or
    /// HandleBoLuot.
    /// </summary>
    void KhongDanhDuocThiBo() 
    {
        ClickBoLuot();
    }

    /// <summary>
    /// Applies a pass: param[0] is who passed, param[1] who plays next. Exceptions are logged
    /// rather than thrown.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleBoLuot(params object[] param) 
    {
        try 
        {
            SetActiveButton(false, false, false, false);

            string UserNameBoLuot = (string)param[0];
            string ChoiTiepTheo = (string)param[1];

            // If the next player is the one who played last, every other player has passed: the
            // table is cleared and the play history reset, so the next play opens a fresh round.
            if (CaiDuaMaVuaDanh.Equals(ChoiTiepTheo))
            {
                cardTableManager.UpHetCMNBaiXuong();
                AutoChooseCardSam.CardTrenBan.Clear();
                BaiTruocDo.Clear();
                TenTruocDo.Clear();
            }

            PlayersViewScript BoLuot = GetPlayerViewWithName(UserNameBoLuot);
            if (BoLuot != null)
            {
                BoLuot.SetTurn(false, 20f);
                BoLuot.SetBoLuot();
                if (UserNameBoLuot.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    BoLuot.CardHand.ResetCard(true, false);
                }
            }

            PlayersViewScript ThangDangChoi = GetPlayerViewWithName(ChoiTiepTheo);
            if (ThangDangChoi != null)
            {
                ThangDangChoi.SetTurn(true, 20f);
                CancelInvoke("KhongDanhDuocThiBo");
                if (ChoiTiepTheo.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    this.SetActiveButton(false, false, true, true);
                    //Gợi ý bài nếu có
                    if (AutoChooseCardSam.CardTrenBan.Count > 0)
                    {
                        // A suggestion is only made when someone other than the local player put
                        // the current cards down; otherwise the table list is cleared so the local
                        // player plays freely.
                        if (!CaiDuaMaVuaDanh.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                        {
                            int[] BaiGoiYs = AutoChooseCardSam.ChooseCard(listBaiCuaMinh.ToArray());
                            ThangDangChoi.CardHand.SetChooseCard(BaiGoiYs);
                            if (BaiGoiYs == null)
                            {
                                SetActiveButton(false, false, false, true);
                                Invoke("KhongDanhDuocThiBo", 5f);
                                ThangDangChoi.SetTurn(true, 5f);
                            }
                            else
                            {
                                if (BaiGoiYs.Length <= 0)
                                {
                                    SetActiveButton(false, false, false, true);
                                    Invoke("KhongDanhDuocThiBo", 5f);
                                    ThangDangChoi.SetTurn(true, 5f);
                                }
                            }
                        }
                        else
                        {
                            AutoChooseCardSam.CardTrenBan.Clear();
                        }
                    }
                    else
                    {
                        AutoChooseCardSam.CardTrenBan.Clear();
                    }
                }
            }

        }
        catch (Exception e) 
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Handles the end of a game: it shows each player's money change and final cards, names a
    /// special winning hand if one is found, and starts the delayed cleanup.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void KetThucGameRoiGameMoiThoi(params object[] param) 
    {
        SetActiveButton(false, false, false, false);
        // Start stays blocked until SetActiveCardHand runs, about 3 seconds later (2 s here plus 1
        // s in ClearCardTable).
        batDauGameDuocChua = false;
        isPlaying = false;
        View.HighLightViewScript.Instance.SetVisibleHighLight(false);
        List<DataPlayer> players = (List<DataPlayer>)param[0];
        for (int i = 0; i < players.Count; i++)
        {
            PlayersViewScript player = GetPlayerViewWithName(players[i].displayName);
            if (player != null)
            {
                player.HienTienVaHieuUngKhiKetThucGame(players[i].tienBiTru);
                // Money is stored on the view and in the label; for the local player it is also
                // copied to CASH_SILVER.
                player.money = players[i].moneyChip;
                player.SetTien(players[i].moneyChip);
                player.SetTurn(false, 20f);
                player.HideActionSam();
                player.NumCardHand = 0;
                if (player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    AppConfig.ClientConfig.UserInfo.CASH_SILVER = players[i].moneyChip;
                    player.CardHand.SetTouchCardHand(false);
                    player.CardHand.ResetCard(true, false);
                }
                player.CardHand.SetCardKhiKetThucGame(players[i].cards, 0.1f);

                // Only a 13-card result is checked for special wins, in the order five pairs, four
                // twos, three; the first check that matches sets the text and ends the loop.
                if (players[i].cards.Length == 13) 
                {
                    bool Win = AutoChooseCard.LayRaNamDoi(players[i].cards);
                    if (Win)
                    {
                        typeCardTxt.gameObject.SetActive(true);
                        typeCardTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_win_5doi");
                        break;
                    }

                    Win = AutoChooseCard.LayRaTuQuyHai(players[i].cards);
                    if (Win)
                    {
                        typeCardTxt.gameObject.SetActive(true);
                        typeCardTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_win_tuquy_2");
                        break;
                    }

                    Win = AutoChooseCard.LayRaBaXam(players[i].cards);
                    if (Win)
                    {
                        typeCardTxt.gameObject.SetActive(true);
                        typeCardTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_win_3xam");
                        break;
                    }
                }
            }
        }

        objBaoSam.SetActive(false);
        objKhongSam.SetActive(false);

        // Two-second delay before the table cards are removed.
        Invoke("ClearCardTable", 2f);
    }

    void ClearCardTable() 
    {
        // For level 0 or lower accounts the finished-game counter goes up, and from the second
        // game on each end sends an upgrade request.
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
        // Cleanup is chained: the hands come back one second after the table clears.
        Invoke("SetActiveCardHand", 1f);
    }

    /// <summary>
    /// Restores every hand and the local player's start or ready button, hides the win text, and
    /// allows starting again.
    /// </summary>
    void SetActiveCardHand() 
    {
        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            listPlayersView[i].SetActiveCardHand();
            if (listPlayersView[i].GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                if (listPlayersView[i].isMaster)
                {
                    SetActiveButton(true, false, false, false);
                }
                else
                {
                    SetActiveButton(false, true, false, false);
                }
            }
        }

        typeCardTxt.text = string.Empty;
        typeCardTxt.gameObject.SetActive(false);
        batDauGameDuocChua = true;
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChatTrongGame(params object[] param) 
    {
        string SenderName = (string)param[0];
        string TargetName = (string)param[1];
        string message = (string)param[2];
        string emotion = (string)param[3];

        PlayersViewScript SenderPlayer = GetPlayerViewWithName(SenderName);
        if (SenderPlayer != null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                SenderPlayer.SetChat(message);
                GameControl.instance.SaveHistoryChat(SenderName, message, string.Empty);
            }
            else 
            {
                // The seven codes "*f1" to "*f7" are animated from sender to target and are not
                // saved to history; any other emotion shows on the sender and is saved.
                if (emotion.Equals("*f1") || emotion.Equals("*f2") || emotion.Equals("*f3") || emotion.Equals("*f4") || emotion.Equals("*f5") || emotion.Equals("*f6") || emotion.Equals("*f7"))
                {
                    PlayersViewScript TargetPlayer = GetPlayerViewWithName(TargetName);
                    if (TargetPlayer != null)
                    {
                        GameControl.instance.GenChatAction(SenderPlayer.transform, TargetPlayer.transform, emotion, objItemChatAction);
                    }
                }
                else 
                {
                    SenderPlayer.SetChatEmotion(emotion);
                    GameControl.instance.SaveHistoryChat(SenderName, string.Empty, emotion);
                }
            }
            // The chat event is posted only when the sender has a seat.
            EventDispatcherExtendsion.postEvent(this, EventID.ON_CHAT);
        }
    }

    public void HideChatActionInPlayer() 
    {
        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            listPlayersView[i].HideChatAction();
        }
    }

    /// <summary>
    /// Handles a leave event. When param[0] is the local name or the table ID as a string, the
    /// whole table is left; otherwise only that player's seat is removed.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void LeaveTable(params object[] param) 
    {
        string param0 = (string)param[0];

        if (param0.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || param0.Equals(AppConfig.GameConfig.TableID.ToString()))
        {
            // In-game listeners are detached and the controller stopped before the scene switch,
            // so no further events reach this view.
            GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
            GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
            GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);
            Controller.StopController();
            Invoke("DelayOutTable", 1.5f);
        }
        else
        {
            PlayersViewScript playerout = GetPlayerViewWithName(param0);
            if (playerout != null)
            {
                // The seat is removed from the list at once, while the shrink animation runs; the
                // re-seat in its callback therefore uses the list without the leaver.
                StartCoroutine(
                    GameControl.instance.ScalePlayerVeKhong(playerout.gameObject, () => 
                    {
                        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, true, null);
                    })
                );
                listPlayersView.Remove(playerout);
            }

            // With one or zero seats left there is nobody to play against, so all buttons are
            // hidden.
            if (listPlayersView.Count <= 1)
            {
                SetActiveButton(false, false, false, false);
            }
        }
    }

    void DelayOutTable()
    {
        if (!IsThoatBan)
        {
            IsThoatBan = true;
            PopupAndLoadingScript.instance.messageSytem.onHide();
            // Shows loading and moves to the room scene; the flag makes later calls do nothing.
            PopupAndLoadingScript.instance.ShowLoading(); ;
            LoadAssetBundle.LoadScene("room", "room", null, 0.01f);
        }
    }

    public void Back() 
    {
        // isPlaying is read again when the confirm popup is accepted, because a game can start
        // while the popup is open.
        if (!isPlaying)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quittable"), () => 
            {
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

    public void ClickSanSang() 
    {
        Controller.OnHandleUIEvent("SanSangRequest");
        SoundControl.instance.PlaySound("click");
    }

    public void ClickBatDau() 
    {
        // Start is sent only when the gate is open and every seat is flagged as playing; otherwise
        // a popup asks everyone to be ready. The click sound plays in every case.
        if (batDauGameDuocChua)
        {
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                if (!listPlayersView[i].isPlaying)
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_tat_ca_san_sang"));
                    return;
                }
            }
            Controller.OnHandleUIEvent("BatDauRequest");
        }
        SoundControl.instance.PlaySound("click");
    }

    public void ClickBoLuot() 
    {
        Controller.OnHandleUIEvent("BoLuotRequest");
        SoundControl.instance.PlaySound("click");
    }

    public void ClickDanh() 
    {
        // Collects the IDs of cards that are both chosen and flagged by isBatHayChua in the local
        // hand; with no such card a toast is shown and no request is sent.
        List<int> ListBaiDanhs = new List<int>();
        PlayersViewScript player = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);

        if (player != null)
        {
            for (int i = 0; i < player.CardHand.GetSizeOfListCardHand(); i++)
            {
                Card card = player.CardHand.GetCardbyIndex(i);
                if (card.IsChoose && card.isBatHayChua)
                {
                    ListBaiDanhs.Add(card.ID);
                }
            }
        }


        if (ListBaiDanhs.Count <= 0)
        {
            PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("phom_chua_chon_bai"));
            return;
        }
        Controller.OnHandleUIEvent("DanhBaiRequest", ListBaiDanhs);
        SoundControl.instance.PlaySound("click");
    }

    public void ClickInvite()
    {
        Controller.OnHandleUIEvent("InviteRequest");
    }

    public void ClickBaoSam() 
    {
        Controller.OnHandleUIEvent("BaoSamRequest");
        SoundControl.instance.PlaySound("click");
    }

    public void ClickKhongSam() 
    {
        Controller.OnHandleUIEvent("KhongSamRequest");
        SoundControl.instance.PlaySound("click");
    }

    /// <summary>
    /// Shows or hides the four action buttons in the order start, ready, play, pass; a button not
    /// assigned in the inspector is skipped.
    /// </summary>
    public void SetActiveButton(bool isBatDau, bool isSanSang, bool isDanh, bool isBoLuot) 
    {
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
    /// Xoa het ban danh tren ban
    /// </summary>
    /// <param name="param"></param>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleXoaBaiTrenBan(params object[] param) 
    {
        cardTableManager.XoaHetCMNBaiTrenBan();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleInvite(params object[] param) 
    {
        ItemInvite[] list = (ItemInvite[])param[0];
        // An empty invite list closes the loading and invite views and shows a busy message;
        // otherwise the invite scene is loaded and the list handed over in its load callback.
        if (list.Length <= 0)
        {
            PopupAndLoadingScript.instance.HideLoading();
            if (InviteFriendViewScript.instance != null)
            {
                InviteFriendViewScript.instance.OnHide();
            }
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("invite_friend_busy"));
        }
        else 
        {
            LoadAssetBundle.LoadScene("invite_friend", "invite_friend", () =>
            {
                InviteFriendViewScript.instance.Init(list);
            });
        }
    }

    /// <summary>
    /// Returns the master flag of the local player's seat, read through the name lookup.
    /// </summary>
    public bool GettShowKick() 
    {
        return GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).isMaster;
    }

    /// <summary>
    /// Reconnects before leaving. While disconnected it tries to connect, then checks again after
    /// one second, up to four times. With the counter at 4 it resets, hides loading and offers a
    /// retry popup that starts the cycle again.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void WaitConnectToLeaveTable(params object[] param) 
    {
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
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("reconect_retry"), () => {
                        StartCoroutine(WaitConnect());
                    });
                }
            }
        }
    }

    IEnumerator WaitConnect()
    {
        yield return new WaitForSeconds(1f);
        // Called with no arguments, so the params array is empty, which this handler does not
        // read.
        WaitConnectToLeaveTable();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void NhanTienTuSV(params object[] param) 
    {
        // param[1] is a change added to the seat's stored money, e.g. 5000 plus -1200 gives 3800.
        string Name = (string)param[0];
        PlayersViewScript p = GetPlayerViewWithName(Name);
        long tienMoi = (long)param[1];
        if (p != null)
        {
            tienMoi += p.money;
            p.money = tienMoi;
            p.SetTien(tienMoi);
        }
    }

    /// <summary>
    /// Plays taunt sounds and animates money moving between the previous recorded player and the
    /// current one. Single and pair plays reset the history and keep only a play whose first card
    /// has value 15; counter plays (three or four consecutive pairs, four of a kind) against the
    /// history move money.
    /// </summary>
    private void EffectSubMoney(string ThangVuaDanh, int[] BaiVuaDanh)
    {
        try
        {
            TypeValueCard typeCard = AutoChooseCard.GetTypeValueCard(BaiVuaDanh);
            bool IsUser = ThangVuaDanh.Equals(AppConfig.ClientConfig.UserInfo.UNAME);
            if (BaiVuaDanh.Length >= 2)
            {
                // Random.Range with int bounds excludes the upper bound, so each of the four
                // sounds can be picked for plays of two or more cards.
                switch (UnityEngine.Random.Range(0, 4))
                {
                    case 0:
                        SoundControl.instance.PlaySound("chetmayne");
                        break;
                    case 1:
                        SoundControl.instance.PlaySound("dodi");
                        break;
                    case 2:
                        SoundControl.instance.PlaySound("mayhabuoi");
                        break;
                    case 3:
                        SoundControl.instance.PlaySound("thuadicung");
                        break;
                }
            }

            if (BaiTruocDo.Count > 0)
            {
                // Lay ra ben bai trc do
                string NameTruocDo = TenTruocDo[TenTruocDo.Count - 1];
                int[] BaiTruocDo = this.BaiTruocDo[this.BaiTruocDo.Count - 1];
                PlayersViewScript ThangTrongTran = GetPlayerViewWithName(NameTruocDo);
                PlayersViewScript ThangBiTru = GetPlayerViewWithName(ThangVuaDanh);
                if (ThangTrongTran == null || ThangBiTru == null) return;

                switch (typeCard)
                {
                    case TypeValueCard.Le:
                        TenTruocDo.Clear();
                        this.BaiTruocDo.Clear();
                        rateTruTien = 1;
                        // Only a first card of value 15 is kept as the new history entry, with
                        // rateTruTien reset to 1.
                        if (AutoChooseCard.GetValue(BaiVuaDanh[0]) == 15)
                        {
                            TenTruocDo.Add(ThangVuaDanh);
                            this.BaiTruocDo.Add(BaiVuaDanh);
                            if (BaiVuaDanh.Length <= 1)
                            {
                                SoundControl.instance.PlaySound("haine");
                            }
                        }
                        break;
                    case TypeValueCard.Doi:
                        TenTruocDo.Clear();
                        this.BaiTruocDo.Clear();
                        rateTruTien = 1;
                        if (AutoChooseCard.GetValue(BaiVuaDanh[0]) == 15)
                        {
                            TenTruocDo.Add(ThangVuaDanh);
                            this.BaiTruocDo.Add(BaiVuaDanh);
                            if (BaiVuaDanh.Length <= 1)
                            {
                                SoundControl.instance.PlaySound("haine");
                            }
                        }
                        break;
                    case TypeValueCard.BaDoiThong:
                    case TypeValueCard.TuQuy:
                    case TypeValueCard.BonDoiThong:
                        long TienBiTru = 0;
                        // When the countered play starts with value 15, the rate comes from the
                        // suit types: each of up to two such cards adds 2 for type up to 2, else
                        // 5. E.g. types 1 and 4 give 2 + 5 = 7, so at a bet of 1000 the loss is
                        // 7000 and rateTruTien becomes 14.
                        if (AutoChooseCard.GetValue(BaiTruocDo[0]) == 15)
                        {
                            int HeSoChat = 0;
                            //Bi chat
                            if (AutoChooseCard.GetType(BaiTruocDo[0]) <= 2)
                            {
                                HeSoChat += 2;
                            }
                            else
                            {
                                HeSoChat += 5;
                            }

                            //Xet den 2
                            if (this.BaiTruocDo[this.BaiTruocDo.Count - 1].Length > 1)
                            {
                                int Card2 = this.BaiTruocDo[this.BaiTruocDo.Count - 1][1];
                                if (AutoChooseCard.GetType(Card2) <= 2)
                                {
                                    HeSoChat += 2;
                                }
                                else
                                {
                                    HeSoChat += 5;
                                }
                            }

                            rateTruTien = HeSoChat * 2;

                            TienBiTru = HeSoChat * AppConfig.GameConfig.TableBet;

                            TenTruocDo.Add(ThangVuaDanh);
                            this.BaiTruocDo.Add(BaiVuaDanh);

                            // The previous player shows and loses the amount and the current
                            // player shows and gains it; only the labels are set, from each view's
                            // money.
                            ThangTrongTran.HienTienBiTruHoacDuocCong(-TienBiTru);
                            ThangBiTru.HienTienBiTruHoacDuocCong(TienBiTru);

                            long TienCuaThang = ThangTrongTran.money;
                            long TienCuaThua = ThangBiTru.money;

                            TienCuaThang = TienCuaThang - TienBiTru;
                            TienCuaThua = TienCuaThua + TienBiTru;

                            ThangTrongTran.SetTien(TienCuaThang);
                            ThangBiTru.SetTien(TienCuaThua);
                        }
                        else 
                        {
                            // Countering a counter uses the stored rate: after the 7-factor
                            // example, a rate of 14 at a bet of 1000 moves 14000.
                            TienBiTru = rateTruTien * AppConfig.GameConfig.TableBet;
                            TenTruocDo.Add(ThangVuaDanh);
                            this.BaiTruocDo.Add(BaiVuaDanh);

                            ThangTrongTran.HienTienBiTruHoacDuocCong(-TienBiTru);
                            ThangBiTru.HienTienBiTruHoacDuocCong(TienBiTru);

                            long TienCuaThang = ThangTrongTran.money;
                            long TienCuaThua = ThangBiTru.money;

                            TienCuaThang = TienCuaThang - TienBiTru;
                            TienCuaThua = TienCuaThua + TienBiTru;

                            ThangTrongTran.SetTien(TienCuaThang);
                            ThangBiTru.SetTien(TienCuaThua);
                        }
                        break;
                }
            }
            else
            {
                // With no history, only a play whose first card has value 15 starts one.
                if (AutoChooseCard.GetValue(BaiVuaDanh[0]) == 15)
                {
                    TenTruocDo.Clear();
                    this.BaiTruocDo.Clear();
                    TenTruocDo.Add(ThangVuaDanh);
                    this.BaiTruocDo.Add(BaiVuaDanh);
                    rateTruTien = 1;
                    if (BaiVuaDanh.Length <= 1)
                    {
                        SoundControl.instance.PlaySound("haine");
                    }
                }
            }
        }
        catch (Exception e) 
        {
            Debug.LogException(e);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowUpVip(params object[] param) 
    {
        // Marks the local seat as VIP 1 and shows the upgrade message.
        PlayersViewScript player = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);
        player.SetVip(1);
        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
    }

    /// <summary>
    /// Compares by display name only, so a second view for an already seated name is rejected.
    /// </summary>
    bool ListContainsPlayer(PlayersViewScript player) 
    {
        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            if (player.GetNamePlayer().Equals(listPlayersView[i].GetNamePlayer())) 
            {
                return true;
            }
        }
        return false;
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ChangeBetTable(params object[] param) 
    {
        long bet = (long)param[0];
        // TableID is boxed as int and bet as long, matching the unboxing casts in SetInfoTable.
        SetInfoTable(AppConfig.GameConfig.TableID, bet);
        for (int i = 0; i < listPlayersView.Count; i++) 
        {
            // A bet change cancels readiness: only the master stays flagged as playing.
            listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
            listPlayersView[i].SetReady(false);
        }
        PopupAndLoadingScript.instance.toast.showToast(string.Format(AppConfig.ClientConfig.Language.GetText("change_bet_table"), bet));
        GameControl.instance.UnloadScene("change_bet");
    }
}
