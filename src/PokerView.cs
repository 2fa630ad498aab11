/*
 * Runs the client view of a poker table. Server events arrive as handler methods tagged with
 * HandleUpdateEvent, each taking an object array. These handlers create, seat, update and remove
 * player views, deal and reveal cards, animate bets and settle the pot. Player input goes the
 * other way: button methods pass named requests to Controller.OnHandleUIEvent. listPlayersView
 * holds the seated views in server order, and isPlaying gates coroutines that wait for a hand to
 * end. The bet counters are reset by HandleChiaBai and read by the later bet, reveal and end
 * handlers, and an auto action chosen before the user's turn is played once when that turn
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using DG.Tweening;
using Us.Mobile.CoreBase;
using Us.Mobile.Utilites;

public class PokerView : BaseAppScript
{
    /// <summary>
    /// Set in Awake so other scripts can reach the live view; a later instance overwrites it.
    /// </summary>
    public static PokerView instance;

    [SerializeField]
    Text 	idTableTxt;
    [SerializeField]
    Text 	muccuocTxt;
    [SerializeField]
    GameObject objTheo;
    [SerializeField]
    GameObject objTo;
    [SerializeField]
    GameObject objBoLuot;
    [SerializeField]
    GameObject objCardTable;
    [SerializeField]
    GameObject objPanelPlayers;

    [SerializeField]
    CardTableManager cardTableManager; 

    [SerializeField]
    GameObject bg_change_scene;

    [SerializeField]
    Transform[] tf_pos_player;

    public Transform[] tf_pos_arraychip;

    [SerializeField]
    Text typeCardTxt;

    bool isCuocAll = false;

    [SerializeField]
    Text totalAGTxt;

    [SerializeField]
    Transform centerTable;

    [SerializeField]
    Text message;

    [SerializeField]
    Text betSliderText;

    [SerializeField]
    Text theoTxt;

    [SerializeField]
    GameObject messagePanel;
    [SerializeField]
    GameObject miniChatPanel;
    [SerializeField]
    Slider betSlider;

    [SerializeField]
    GameObject betPanel;

    [SerializeField]
    Transform dealerPos;

    [SerializeField]
    Text[] moneyBetTexts;

    [SerializeField]
    Text currAgBetText;

    [SerializeField]
    Text betHienTaiText;

    [SerializeField]
    HandStrength handStrength;

    /// <summary>
    /// Pot total, taken from the fourth parameter of a bet event only when that value is positive.
    /// KetThucGameHieuUng moves its chips to the dealer and sets it back to zero.
    /// </summary>
    int totalAg = 0;

    /// <summary>
    /// Highest bet of the current round. It is set to twice TableBet when cards are dealt and
    /// raised whenever a bet event exceeds it.
    /// </summary>
    int mucCuocHientai;

    /// <summary>
    /// Player count at the deal. Together with soNguoiChoiDaUp it decides whether cards are still
    /// revealed and whether the hand ended with everyone else at UP_BAI.
    /// </summary>
    int soNguoiChoiHienTai;

    /// <summary>
    /// Counts players whose bet event carried zero (UP_BAI). It is reset at each deal and recounted
    /// when joining mid-hand.
    /// </summary>
    int soNguoiChoiDaUp;

    /// <summary>
    /// True after joining a hand already under way. It hides the auto buttons and keeps the hand
    /// strength panel off.
    /// </summary>
    bool isDangXem = false;

    [SerializeField]
    Image objItemChatAction;

    /// <summary>
    /// True from the deal until the end-of-hand sequence finishes. Departures, deferred joins,
    /// received money and the table exit all wait for it to turn false.
    /// </summary>
    bool isPlaying = false;

    bool batDauGameDuocChua = false;

    /// <summary>
    /// Set when the user asks to leave during a hand, so the leave request is sent once the hand
    /// ends. It also guards DelayOutTableWait so the room scene is loaded only once.
    /// </summary>
    bool IsThoatBan = false;

    /// <summary>
    /// A value of 0 means no auto action; 1, 2 and 3 select branches in AutoDatCuoc and in the
    /// isBet setter. It is changed through DoiButtonKhiChuaDenLuot and cleared after each use.
    /// </summary>
    public int autoType;

    [SerializeField]
    ToggleGroup tgGroup;

    /// <summary>
    /// Marks that the local player reached UP_BAI this hand. While it is true, the auto buttons
    /// stay visible but cannot be pressed.
    /// </summary>
    bool plMeUpBai;

    bool _isBet;

    /// <summary>
    /// Backing field for plMe, filled lazily by a name lookup.
    /// </summary>
    PlayersViewScript _plMe;

    [SerializeField]
    GameObject btnAutoTheoUp;
    [SerializeField]
    GameObject btnAutoTheo;
    [SerializeField]
    GameObject btnAutoTheoTatCa;

    /// <summary>
    /// Community card objects created by LatBai. Their count tells LatBai which incoming cards are
    /// new and which hand strength scorer applies.
    /// </summary>
    List<Card> listCardTrenBan = new List<Card>();

    [SerializeField]
    List<Card> cardTrenBan = new List<Card>();

    /// <summary>
    /// The local user's cards in sorted order, later passed to AutoChooseCard.ChooseCard on
    /// reconnect.
    /// </summary>
    List<int> listBaiCuaMinh = new List<int>();

    /// <summary>
    /// Name of the player in the latest bet event; cleared at each deal.
    /// </summary>
    string CaiDuaMaVuaDanh = string.Empty;

    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    /// <summary>
    /// Factory hook called by the base class; binds a PokerController to this view.
    /// </summary>
    protected override Interface.IController CreateController()
    {
        return new PokerController(this);
    }

    /// <summary>
    /// Hides the message and hand strength panels and clears chat history. It then starts setup one
    /// frame later and a reseat two seconds later.
    /// </summary>
    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();

        messagePanel.SetActive(false);
        message.text = string.Empty;

        StartCoroutine(WaitInit());
        StartCoroutine(ChoXepLaiCho());

        GameControl.instance.historyChat.Clear();

        handStrength.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs one frame after Start. It unloads the previous scenes, shows the background and starts
    /// the controller. Finally it moves the chat action image under the players panel and hides it
    /// until a chat action needs it.
    /// </summary>
    IEnumerator WaitInit()
    {
        yield return new WaitForEndOfFrame();
        Card.setCardType(99);
        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");

        GameControl.instance.UnloadSubScene();

        if (!bg_change_scene.activeSelf)
        {
            bg_change_scene.SetActive(true);
        }
        PopupAndLoadingScript.instance.SetPositionAlert(10f);

        Controller.StartController();

        objItemChatAction.transform.SetParent(objPanelPlayers.transform);
        objItemChatAction.gameObject.SetActive(false);
    }

    void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Reseats all views two seconds after Start, with no callback afterwards.
    /// </summary>
    IEnumerator ChoXepLaiCho()
    {
        yield return new WaitForSeconds(2f);
        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false);
    }

    #region events cubeia server

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void SetInfoTable(params object[] param)
    {
        // The table ID must arrive boxed as int and the bet as long, or these casts throw.
        AppConfig.GameConfig.TableID = (int)param[0];
        AppConfig.GameConfig.TableBet = (long)param[1];
        idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
        muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;
    }
    /// <summary>
    /// Handles the show message.
    /// </summary>
    /// <param name="param">Parameter.</param>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowMessage(params object[] param)
    {
        string message = (string)param[0];
        PopupAndLoadingScript.instance.toast.showToast(message);
    }

    /// <summary>
    /// An empty invite list closes any open invite view and shows the busy message instead of
    /// loading the invite scene.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleInvite(params object[] param)
    {
        ItemInvite[] list = (ItemInvite[])param[0];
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

	public List<PlayersViewScript> listPlayersView = new List<PlayersViewScript>();
    List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// Seat cap. No more than nine views are kept, and a duplicate or tenth view is destroyed right
    /// after creation.
    /// </summary>
    int nUser = 9;

    /// <summary>
    /// Used when the local user joins between hands. Players already shown are skipped by name.
    /// Each new player gets a view that starts inactive and is kept only if the name is new and
    /// fewer than nine views are seated.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanBinhThuong(params object[] param)
    {
        isDangXem = false;
        SetActiveButtonAuto(false);
        miniChatPanel.SetActive(true);
        List<DataPlayer> list = ((List<DataPlayer>)param[0]);

        for (int i = 0; i < list.Count; i++)
        {
            PlayersViewScript pl = GetPlayerViewWithName(list[i].displayName);
            if (pl != null)
            {
                continue;
            }

            GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
            objPlayer.transform.SetParent(objPanelPlayers.transform);
            objPlayer.transform.localPosition = Vector3.zero;
            objPlayer.transform.localScale = new Vector3(1, 1, 1);
            GameObject bkgInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;

            SetActiveButton(false, false, false, false);

            players.Add(objPlayer);

            pl = objPlayer.GetComponent<PlayersViewScript>();
            PlayerPokerDisplay infoPerDisplay = objPlayer.GetComponent<PlayerPokerDisplay>();
            infoPerDisplay.DisplayBetPanel(false);

            if (pl != null)
            {
                pl.SetInfoPlayers(list[i].displayName, list[i].moneyChip.ToString(), list[i].vip, list[i].avatarID, list[i].fId);
                pl.SetActiveMaster(list[i].isMaster);
                pl.CardHand.Init();
				pl.CardHand.SetTouchCardHand(false);

				pl.gameObject.SetActive(false);
				// Every player's playing flag follows isReady, but the ready mark is shown only
				// for non-masters.
				pl.SetPlaying(list[i].isReady);

				if(!list[i].isMaster)
				{
					pl.SetReady(list[i].isReady);
				}

                // The local user's hand accepts touches, and their master flag is copied to
                // IS_MASTER. Every other hand gets the narrower 390 width.
                if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
					pl.CardHand.SetTouchCardHand(true);
					AppConfig.ClientConfig.UserInfo.IS_MASTER = pl.isMaster;
                }
                else
                {
                    pl.CardHand.MaxWidth = 390f;
                }

                if ((!listPlayersView.Contains(pl)) && (listPlayersView.Count < nUser))
                {
                    listPlayersView.Add(pl);
                }
                else
                {
                    Destroy(pl.gameObject);
                }
            }
        }

		// Reorders listPlayersView to the order of the server list and drops views whose names the
		// list no longer contains. Seat positions then follow server order: views A, B with server
		// order B, A become B, A.
		List<PlayersViewScript> test = list.Select (o => listPlayersView.FirstOrDefault (x => x.GetNamePlayer ()==o.displayName)).Where(item => item != null).ToList();
		listPlayersView = test;

		// Seats are assigned first; the scale-in animation for all views runs only after seating
		// completes.
		GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () => {
			StartCoroutine(GameControl.instance.ScaleNhieuPlayerPoker(listPlayersView));
		});

		ThongBaoNguoiChoiVaoBanThoatBan (AppConfig.ClientConfig.UserInfo.UNAME, true);
    }
    /// <summary>
    /// thong bao cho nguoi choi biet ai vao ban , ai roi ban
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="isVaoBan">If set to <c>true</c> is vao ban.</param>
    void ThongBaoNguoiChoiVaoBanThoatBan(string name, bool isVaoBan)
    {
        // The local user's own join produces a two-line text with the table ID and the table bet.
        // Anyone else's join or leave is their name followed by a localized phrase. Both kinds go
        // to chat history under one fixed sender, and ON_CHAT is posted.
        StringBuilder sb = new StringBuilder();

        if (name.Equals(AppConfig.ClientConfig.UserInfo.UNAME) && isVaoBan)
        {
            sb.Append(AppConfig.ClientConfig.Language.GetText("poker_thong_bao_vao_ban_0"));
            sb.Append(AppConfig.GameConfig.TableID);
            sb.Append("\n");
            sb.Append(AppConfig.ClientConfig.Language.GetText("poker_thong_bao_vao_ban_2"));
            sb.Append(AppConfig.GameConfig.TableBet);
            GameControl.instance.SaveHistoryChat("Monica", sb.ToString(), string.Empty);
            this.postEvent(EventID.ON_CHAT);
        }
        else
        {
            sb.Append(name);
            if (isVaoBan)
            {
                sb.Append(AppConfig.ClientConfig.Language.GetText("poker_thong_bao_vao_ban_1"));
            }
            else
            {
                sb.Append(AppConfig.ClientConfig.Language.GetText("poker_thong_bao_thoat_ban"));
            }
            GameControl.instance.SaveHistoryChat("Monica", sb.ToString(), string.Empty);
            this.postEvent(EventID.ON_CHAT);
        }
    }
    /// <summary>
    /// Used when joining a hand already under way, so the user only watches. All existing views are
    /// destroyed and rebuilt from the server list, each showing its current bet and status.
    /// soNguoiChoiDaUp is recounted from the list.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanDangDanh(params object[] param)
    {
        isDangXem = true;
        SetActiveButtonAuto(false);

        miniChatPanel.SetActive(true);

		soNguoiChoiDaUp = 0;
		messagePanel.SetActive(true);
		message.text = AppConfig.ClientConfig.Language.GetText("ingame_dang_danh");
        SetActiveButton(false, false, false, false);

        List<DataPlayer> list = (List<DataPlayer>)param[0];

        if (listPlayersView.Count > 0)
        {
            for (int i = 0; i < listPlayersView.Count; i++)
            {
                GameObject go = listPlayersView[i].gameObject;
                Destroy(go);
            }
            listPlayersView.Clear();
        }

        for (int i = 0; i < list.Count; i++)
        {
            GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
            objPlayer.transform.SetParent(objPanelPlayers.transform);
            objPlayer.transform.localPosition = Vector3.zero;
            objPlayer.transform.localScale = new Vector3(1, 1, 1);
            GameObject bkgInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;

            players.Add(objPlayer);

            PlayersViewScript pl = objPlayer.GetComponent<PlayersViewScript>();
            PlayerPokerDisplay infoPerDisplay = objPlayer.GetComponent<PlayerPokerDisplay>();

            if (pl != null)
            {
                infoPerDisplay.Reset();
                pl.SetInfoPlayers(list[i].displayName, list[i].moneyChip.ToString(), list[i].vip, list[i].avatarID, list[i].fId);

				// Statuses are set in the order THEO, then CUOC_ALL when the chip count is zero,
				// then UP_BAI when the player has already reached it. The last call for a player
				// is the one made last.
				if (list[i].currAG > 0)
				{
					infoPerDisplay.DisPlayMoneyBet(list[i].currAG, list[i].currAG);
					infoPerDisplay.DisplayStatusBet(PlayerPokerDisplay.BetStatus.THEO);

					if (list[i].moneyChip == 0)
					{
						infoPerDisplay.DisplayStatusBet(PlayerPokerDisplay.BetStatus.CUOC_ALL);
					}

					if (!list[i].chuaUpBai)
					{
						infoPerDisplay.DisplayStatusBet(PlayerPokerDisplay.BetStatus.UP_BAI);
						soNguoiChoiDaUp++;
					}
				}

                pl.SetActiveMaster(list[i].isMaster);
                if (pl.isMaster)
                {
                    pl.SetPlaying(true);
                }
                pl.gameObject.SetActive(false);

                // Other players' hands are narrow, small and untouchable. The local user's hand is
                // initialized, and IS_MASTER is cleared.
                if (!pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    pl.CardHand.MaxWidth = 390f;
                    pl.CardHand.isSmall = true;
					pl.CardHand.SetTouchCardHand(false);
				}
                else
                {
                    pl.CardHand.Init();
                    AppConfig.ClientConfig.UserInfo.IS_MASTER = false;
                }

                if ((!listPlayersView.Contains(pl)) && (listPlayersView.Count < nUser))
                {
                    listPlayersView.Add(pl);
                }
                else
                {
                    Destroy(pl.gameObject);
                }
            }
        }

		// Chips for existing bets are thrown only after seating has finished.
		GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () => {
			StartCoroutine(GameControl.instance.ScaleNhieuPlayerPoker(listPlayersView));
			StartCoroutine(IENemChipVaoBanDangDanh());
		});

        // Set to one less than the seated views here, while HandleChiaBai uses the full count.
        soNguoiChoiHienTai = listPlayersView.Count - 1;
        isPlaying = true;

		ThongBaoNguoiChoiVaoBanThoatBan (AppConfig.ClientConfig.UserInfo.UNAME, true);
    }

	/// <summary>
	/// Runs 0.1 seconds after seating. Each other player's hand is set up with
	/// InitKhiVaoBanDangDanhPoker(2), and chips equal to their current bet are thrown to the table.
	/// The local user's view is skipped.
	/// </summary>
	IEnumerator IENemChipVaoBanDangDanh()
	{
		yield return new WaitForSeconds(0.1f);
		foreach (PlayersViewScript pl in listPlayersView)
		{
			if (!pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
			{
				pl.CardHand.InitKhiVaoBanDangDanhPoker(2);

				PlayerPokerDisplay infoPoker = pl.GetComponent<PlayerPokerDisplay>();
				if (infoPoker != null && infoPoker.currAg > 0)
				{
					pl.GetComponentInChildren<ArrayChip>().ThrowChipToTable(infoPoker.currAg, false);
				}
			}
		}
	}

    /// <summary>
    /// Restores a table after reconnecting. The parameters are the player list, the name whose turn
    /// it is, and the community cards, which are sorted first. Existing views are refreshed in
    /// place; if none exist, they are created and seated as on a normal join.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanReconnect(params object[] param)
    {
        List<DataPlayer> listPlayers = (List<DataPlayer>)param[0];
        string nameTurn = (string)param[1];
        int[] arrCards = AutoChooseCard.SortArrCard((int[])param [2]);

        SetActiveButton(false, false, false, false);

        if (listPlayersView.Count > 0)
        {
            for (int i = 0; i < listPlayers.Count; i++)
            {
                PlayersViewScript pls = GetPlayerViewWithName(listPlayers[i].displayName);
                if (pls != null)
                {
                    pls.SetInfoPlayers(listPlayers[i].displayName, listPlayers[i].moneyChip.ToString(), listPlayers[i].vip, listPlayers[i].avatarID, listPlayers[i].fId);
                    pls.SetActiveMaster(listPlayers[i].isMaster);
                    if (pls.isMaster)
                    {
                        pls.SetPlaying(true);
                    }
					pls.CardHand.SetTouchCardHand(false);
				}
            }
        }
        else
        {
            for (int i = 0; i < listPlayers.Count; i++)
            {
                GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
                objPlayer.transform.SetParent(objPanelPlayers.transform);
                objPlayer.transform.localScale = new Vector3(1, 1, 1);
                GameObject bkgInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;

                players.Add(objPlayer);

                PlayersViewScript pl = objPlayer.GetComponent<PlayersViewScript>();

                if (pl != null)
                {
                    pl.SetInfoPlayers(listPlayers[i].displayName, listPlayers[i].moneyChip.ToString(), listPlayers[i].vip, listPlayers[i].avatarID, listPlayers[i].fId);
                    pl.SetActiveMaster(listPlayers[i].isMaster);
                    if (pl.isMaster)
                    {
                        pl.SetPlaying(true);
                    }
                    pl.CardHand.Init();
					pl.CardHand.SetTouchCardHand(false);
					pl.gameObject.SetActive(false);

                    if ((!listPlayersView.Contains(pl)) && (listPlayersView.Count < nUser))
                    {
                        listPlayersView.Add(pl);
                    }
                    else
                    {
                        Destroy(pl.gameObject);
                    }
                }
            }

            GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () => {
                StartCoroutine(GameControl.instance.ScaleNhieuPlayerPoker(listPlayersView));
            });
        }


        // Each server entry is matched to its seat view by name; entries without a view are skipped.
        for (int j = 0; j < listPlayers.Count; j++)
        {
            PlayersViewScript plv = GetPlayerViewWithName(listPlayers[j].displayName);
            if (plv == null)
            {
                continue;
            }
            if (listPlayers[j].displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                // The local user's cards are reset, shown sorted and touchable, and copied into
                // listBaiCuaMinh. Other hands are shown in server order.
                plv.CardHand.ResetCard(true, false);
				plv.CardHand.SetBaiKhiKetNoiLai(AutoChooseCard.SortArrCard (listPlayers [j].cards), true);
				plv.CardHand.SetTouchCardHand(true);

                listBaiCuaMinh.Clear();
                listBaiCuaMinh.AddRange(listPlayers[j].cards);
            }
            else
            {
                plv.CardHand.MaxWidth = 390f;
				plv.CardHand.SetBaiKhiKetNoiLai(listPlayers [j].cards, false);
            }
        }

        PlayersViewScript pl2 = GetPlayerViewWithName(nameTurn);
        if (pl2 != null)
        {
            // The turn is resumed with 23, the same value used after the deal.
            pl2.SetTurn(true, 23f);
        }

        // AutoChooseCard keeps its own copy of the board, and it is replaced as a whole here.
        AutoChooseCard.CardTrenBan.Clear();

        AutoChooseCard.CardTrenBan.AddRange(arrCards);
        cardTableManager.SinhCardKhiKetNoiLai(arrCards);

        // The action buttons are enabled only on the user's own turn. When the board has cards,
        // ChooseCard preselects cards from the user's hand.
        if (nameTurn.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            SetActiveButton(true, true, true);
            if (AutoChooseCard.CardTrenBan.Count > 0)
            {
                int[] arrCardChon = AutoChooseCard.ChooseCard(listBaiCuaMinh.ToArray());
                if (pl2 != null)
                {
                    pl2.CardHand.SetChooseCard(arrCardChon);
                }
            }
        }

		isPlaying = true;
    }

    /// <summary>
    /// If no views exist yet, the event is retried after a second, again and again until some
    /// appear. During a hand it waits until isPlaying is false and then runs again. Otherwise
    /// queued departures are removed first, then a view is added if the name is new and fewer than
    /// nine are seated.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleNguoiChoiKhacVaoBan(params object[] param)
    {
        DataPlayer data = (DataPlayer)param[0];

		if (listPlayersView.Count <= 0)
		{
			StartCoroutine(ChoTatCaVaoDa(data));
			return;
		}

        if (isPlaying)
        {
            StartCoroutine(IENguoiChoiKhacVaoBan(data));
            return;
        }

        ThoatBanDelay();

        GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayerPoker);
        objPlayer.transform.SetParent(objPanelPlayers.transform);
        objPlayer.transform.localPosition = Vector3.zero;
        objPlayer.transform.localScale = new Vector3(1, 1, 1);
        GameObject bkgInfo = objPlayer.GetComponent<PlayerPokerDisplay>().bkgInfo;

        PlayersViewScript pl = objPlayer.GetComponent<PlayersViewScript>();

        if (pl != null)
        {
            pl.SetInfoPlayers(data.displayName, data.moneyChip.ToString(), data.vip, data.avatarID, data.fId);
            pl.SetActiveMaster(data.isMaster);
            pl.CardHand.Init();
			pl.CardHand.SetTouchCardHand(false);
			pl.CardHand.MaxWidth = 390f;
            pl.gameObject.SetActive(false);
            if ((GetPlayerViewWithName(data.displayName) == null) && listPlayersView.Count < nUser)
            {
                listPlayersView.Add(pl);
            }
            else
            {
                Destroy(pl.gameObject);
            }
        }

		GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () => {
			StartCoroutine(GameControl.instance.ScalePlayerPoker(objPlayer));
		});

        SoundControl.instance.PlaySound("knock", false);

		ThongBaoNguoiChoiVaoBanThoatBan (data.displayName, true);
    }

    /// <summary>
    /// Replays the join once the current hand has ended.
    /// </summary>
    IEnumerator IENguoiChoiKhacVaoBan(DataPlayer dataplayer)
    {
        yield return new WaitUntil(() => !isPlaying);
        HandleNguoiChoiKhacVaoBan(dataplayer);
    }

    /// <summary>
    /// Replays the join after one second; it keeps repeating while no views exist.
    /// </summary>
    IEnumerator ChoTatCaVaoDa(DataPlayer dataplayer)
    {
        yield return new WaitForSeconds(1f);
        HandleNguoiChoiKhacVaoBan(dataplayer);
    }

    /// <summary>
    /// Clears the previous hand. It resets hand strength, posts RESET_BET_PANEL, destroys the
    /// community cards, resets each card hand, turns off the highlight and hides the message. It
    /// runs three seconds after a hand ends, or at once when the next deal arrives.
    /// </summary>
    void DisableBetPanelPlayer()
    {
        handStrength.Reset();
        this.postEvent(EventID.RESET_BET_PANEL);

        for (int i = 0; i < listCardTrenBan.Count; i++)
        {
            Destroy(listCardTrenBan[i].gameObject);
        }
        listCardTrenBan.Clear();
        SetActiveCardHand();
        messagePanel.SetActive(false);
    }

	/// <summary>
	/// Marks a named player as ready and playing; unknown names are ignored.
	/// </summary>
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleNguoiChoiSanSang(params object[] param)
	{
		string displayName = (string)param [0];
		PlayersViewScript pl = GetPlayerViewWithName (displayName);
		if (pl != null)
		{
			pl.SetReady (true);
			pl.SetPlaying (true);
		}
	}

    /// <summary>
    /// All master marks are cleared before the new one is set, so only one view shows it. IS_MASTER
    /// is set to true when the name is the local user's.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChuyenChuBan(params object[] param)
    {
        string displayName = (string)param[0];

        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetActiveMaster(false);
        }

        PlayersViewScript plw = GetPlayerViewWithName(displayName);

        if (plw != null)
        {
            plw.SetActiveMaster(true);
            plw.SetPlaying(true);
            plw.SetReady(false);
        }

        if (displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            AppConfig.ClientConfig.UserInfo.IS_MASTER = true;
        }
    }

    /// <summary>
    /// Starts a hand. Pending cleanup and departure calls are cancelled and run immediately.
    /// Because isPlaying is already true, the departure coroutine waits until this hand ends.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChiaBai(params object[] param)
    {
        isPlaying = true;

        CancelInvoke("DisableBetPanelPlayer");
        CancelInvoke("ThoatBanDelay");
        DisableBetPanelPlayer();
		ThoatBanDelay();
        isBet = false;
        this.postEvent(EventID.CREATE_BET_PANEL);
        this.postEvent(EventID.DELETE_ALL_CHIP);

        // The round bet starts at twice TableBet, for example 200 for a table bet of 100, which is
        // the big blind posted below.
        mucCuocHientai = System.Convert.ToInt32(AppConfig.GameConfig.TableBet * 2);

        soNguoiChoiHienTai = listPlayersView.Count;
		soNguoiChoiDaUp = 0;

        // Hand strength is shown only to a seated player, never to a watcher, but it is reset in
        // both cases.
        if (!isDangXem)
        {
            handStrength.transform.parent.gameObject.SetActive(true);
        }
        handStrength.Reset();

        StartCoroutine(ChiaBaiHieuUng(param));
    }

    /// <summary>
    /// Runs one frame after the deal event. Parameter 0 holds the user's cards and parameter 1 the
    /// dealer's name. Every view is reset and dealt, and names here are compared without regard to
    /// case.
    /// </summary>
    IEnumerator ChiaBaiHieuUng(object[] param)
    {
        yield return new WaitForEndOfFrame();

        messagePanel.SetActive(false);

        SetActiveButton(false, false, false, false);

		// A new hand clears the UP_BAI mark and any auto choice before the auto buttons are shown.
		plMeUpBai = false;

		//Bat auto buttons
		SetActiveButtonAuto(true);
		tgGroup.SetAllTogglesOff();
		autoType = 0;
        int[] arrCards = AutoChooseCard.SortArrCard ((int[])param [0]);

        listBaiCuaMinh.Clear();
        listBaiCuaMinh.AddRange(arrCards.ToList());

        AutoChooseCard.CardTrenBan.Clear();

        string dealerName = (string)param[1];

        CaiDuaMaVuaDanh = string.Empty;

        int dealerIndex = -1;

        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetReady(false);

            PlayerPokerDisplay infPokerDisplay = listPlayersView[i].GetComponent<PlayerPokerDisplay>();

            infPokerDisplay.Reset();
            if (listPlayersView[i].GetNamePlayer().ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
            {
                listPlayersView[i].CardHand.ResetCard(true, false);
                listPlayersView[i].CardHand.ChiaBaiPoker(arrCards, true, dealerPos, i);

                foreach (int i1 in arrCards)
                {
                    handStrength.AddCardHand(i1);
                }
                // The slider starts with the pre-flop score of the hand cards added above.
                handStrength.ChangeSlider(handStrength.GetScorePreFlopTurn());
            }
            else
            {
                listPlayersView[i].CardHand.ChiaBaiPoker(arrCards, false, dealerPos, i);
            }

            if (listPlayersView[i].GetNamePlayer().ToLower().Equals(dealerName.ToLower()))
            {
				infPokerDisplay.DisplayStatusBet(PlayerPokerDisplay.BetStatus.DEALER);
				infPokerDisplay.DisPlayMoneyBet(0,0);
                dealerIndex = i;
            }
        }

        // The blinds and first turn follow the dealer in list order, wrapping by modulo. With four
        // players and the dealer at index 2, the small blind is 3, the big blind 0 and the first
        // turn 1. The small blind pays TableBet and the big blind twice that, and if no view
        // matches the dealer, none of this happens.
        if (dealerIndex != -1)
        {
            int sblindIndex = (dealerIndex + 1) % listPlayersView.Count;
            int bblindIndex = (dealerIndex + 2) % listPlayersView.Count;
            int celindIndex = (dealerIndex + 3) % listPlayersView.Count;
            DisplayBlind(listPlayersView[sblindIndex], Convert.ToInt32(AppConfig.GameConfig.TableBet), PlayerPokerDisplay.BetStatus.SBLIND);
            listPlayersView[sblindIndex].GetComponentInChildren<ArrayChip>().ThrowChipToTable(AppConfig.GameConfig.TableBet, false);
            DisplayBlind(listPlayersView[bblindIndex], Convert.ToInt32(AppConfig.GameConfig.TableBet * 2), PlayerPokerDisplay.BetStatus.BBLIND);
            listPlayersView[bblindIndex].GetComponentInChildren<ArrayChip>().ThrowChipToTable(AppConfig.GameConfig.TableBet * 2, false);
            listPlayersView[celindIndex].SetTurn(true, 23f);

            // When the first turn belongs to the user, the bet prompt and the auto action start.
            if (listPlayersView[celindIndex].GetNamePlayer().ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
            {
                DisplayMessageMucCuoc(listPlayersView[celindIndex]);
            }
        }
    }

    /// <summary>
    /// Handles one player's action. The parameters are the acting name, the next name, that
    /// player's bet this round and the pot total. A bet of 0 marks UP_BAI, while a positive bet
    /// moves the gap from the player's previous amount. Any exception is caught and ignored, so the
    /// auto buttons are still re-enabled at the end.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleDatCuoc(params object[] param)
    {
        try
        {
            string namePlayerRequest = (string)param[0];

            if (!namePlayerRequest.Equals(CaiDuaMaVuaDanh))
            {
                CaiDuaMaVuaDanh = namePlayerRequest;
            }

            string namePlayerNext = (string)param[1];
            int mucCuoc = (int)param[2];
            // A pot value of zero or less leaves totalAg unchanged.
            if ((int)param[3] > 0)
            {
                totalAg = (int)param[3];
            }

            PlayersViewScript pl = GetPlayerViewWithName(namePlayerRequest);

            PlayerPokerDisplay infoPoker = pl != null ? pl.GetComponent<PlayerPokerDisplay>() : null;

            ArrayChip arrayChip = pl != null ? pl.GetComponentInChildren<ArrayChip>() : null;

            if (infoPoker != null)
            {
                if (mucCuoc == 0)
                {
                    //Up Bài
                    infoPoker.DisplayStatusBet(PlayerPokerDisplay.BetStatus.UP_BAI);
                    if (pl == plMe)
                    {
                        plMeUpBai = true;
                    }
                    soNguoiChoiDaUp++;
                }
                else if (mucCuoc > 0)
                {
                    // Chips moved in this action are the gap between the new and the previous bet.
                    // Example: previous 200, new 500, round bet 200 gives a gap of 300. The round
                    // bet becomes 500, the status becomes TO, and 300 leaves the player's money.
                    int offsetBetMoney = Mathf.Abs(mucCuoc - infoPoker.currAg);
                    infoPoker.DisPlayMoneyBet(offsetBetMoney, mucCuoc);
                    if (mucCuoc == mucCuocHientai)
                    {
                        // Matching the round bet with no gap shows THEO without moving any chips.
                        if (offsetBetMoney > 0)
                        {
                            pl.money -= offsetBetMoney;
                            pl.SetTien(pl.money);
                            arrayChip.ThrowChipToTable(offsetBetMoney, false);
                        }
                        infoPoker.DisplayStatusBet(PlayerPokerDisplay.BetStatus.THEO);
                    }
                    else if (mucCuoc > mucCuocHientai)
                    {
                        mucCuocHientai = mucCuoc;
                        infoPoker.DisplayStatusBet(PlayerPokerDisplay.BetStatus.TO);
                        // Setting isBet relabels or clears the auto buttons through its setter.
                        isBet = true;
                        pl.money -= offsetBetMoney;
                        pl.SetTien(pl.money);
                        arrayChip.ThrowChipToTable(offsetBetMoney, false);
                    }
                    else
                    {
                        pl.money -= offsetBetMoney;
                        pl.SetTien(pl.money);
                        arrayChip.ThrowChipToTable(offsetBetMoney, false);
                    }

                    // If money is zero or below after paying, the status switches to CUOC_ALL and
                    // the all-in chip animation plays.
                    if (pl.money <= 0)
                    {
                        infoPoker.DisplayStatusBet(PlayerPokerDisplay.BetStatus.CUOC_ALL);
                        StartCoroutine(arrayChip.ThrowAllIn());
                    }
                }
            }

            if (pl != null)
            {
                pl.SetTurn(false, 20f);
                if (namePlayerRequest.ToLower().Equals(AppConfig.ClientConfig.UserInfo.UNAME.ToLower()))
                {
                    SetActiveButton(false, false, false, false);
                    messagePanel.SetActive(false);
                    message.text = string.Empty;
                }
            }

            // The turn passes to the next player only while the hand is still running.
            if (isPlaying) {
                PlayersViewScript plw = GetPlayerViewWithName(namePlayerNext);
                if (plw != null)
                {
                    plw.SetTurn(true, 25f);
                    if (namePlayerNext.ToLower ().Equals (AppConfig.ClientConfig.UserInfo.UNAME.ToLower ())) {
                        DisplayMessageMucCuoc (plw);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        SetActiveButtonAuto(true);

    }


    /// <summary>
    /// Builds the prompt for the user's turn from the amount still owed, which is the round bet
    /// minus what the user has put in. Example: round bet 500 and 200 put in leaves 300 owed. With
    /// money 250, 250 &lt;= 300, so only the first and third buttons show the all-in text; with
    /// money 1000 the call text shows 300, and with nothing owed the prompt offers both options
    /// before the auto action runs.
    /// </summary>
    void DisplayMessageMucCuoc(PlayersViewScript pl)
    {
        if (pl.money <= mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg)
        {
            SetActiveButton(true, false, true);
            messagePanel.SetActive(true);
            message.text = AppConfig.ClientConfig.Language.GetText("ingame_tat_tay") + "?";
            theoTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_tat_tay");
        }
        else
        {
            SetActiveButton(true, true, true);
            messagePanel.SetActive(true);
            if ((mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg) > 0)
            {
                int themMucCuoc = mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg;
                theoTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_theo") + " $" + MoneyHelper.FormatMoneyNormal(themMucCuoc);
                message.text = AppConfig.ClientConfig.Language.GetText("ingame_theo_message") + themMucCuoc + "?";
            }
            else
            {
                message.text = AppConfig.ClientConfig.Language.GetText("ingame_theo_hay_to");
                theoTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_theo");
            }
        }
        StartCoroutine (IEAutoDatCuocDelayActive());

    }

    /// <summary>
    /// Reveals community cards only while more than one player is not at UP_BAI. Example with 4
    /// players at the deal: with 2 at UP_BAI, 3 &gt; 2 and cards are revealed; with 3 at UP_BAI, 3
    /// &gt; 3 fails. After a reveal, chips for totalAg move toward the dealer.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleLatBaiLen(params object[] param)
    {
        this.postEvent(EventID.HIDE_STATUS);
        if (soNguoiChoiHienTai - 1 > soNguoiChoiDaUp)
        {
            LatBai(param);
            StartCoroutine(BetChipInTable.instance.ThrowChipToDealer(totalAg));
        }
    }

    /// <summary>
    /// Parameter 0 is the whole board so far. Only indices beyond the cards already shown are
    /// created, so a repeated list adds nothing. Each new card starts at the center, slides to
    /// W_Card times its index and flips to its value over half a second.
    /// </summary>
    void LatBai(object[] param)
    {
        List<int> arrCardChung = (List<int>)param[0];
        if (PopupAndLoadingScript.instance.objCard != null)
        {
            GameObject card_game = PopupAndLoadingScript.instance.objCard;

            for (int i = listCardTrenBan.Count; i < arrCardChung.Count; i++)
            {
                GameObject pcardcl = Instantiate(card_game, centerTable) as GameObject;
                Card member = pcardcl.GetComponent<Card>();

                pcardcl.transform.localScale = Vector3.one;
                member.setMedium();

                pcardcl.transform.localPosition = Vector3.zero;
                member.SetVisible(true);
                member.transform.DOLocalMove(Vector3.zero + new Vector3(member.W_Card * i, 0), 0.5f);
                member.LatBaiLen(arrCardChung[i], 0.5f, true);
                handStrength.AddComunityCard(arrCardChung[i]);
                listCardTrenBan.Add(member);
            }

            // Watchers are skipped. Otherwise the slider uses the scorer matching 3, 4 or 5 board
            // cards, and other counts leave it unchanged.
            if (!isDangXem)
            {
                if (listCardTrenBan.Count == 3)
                {
                    int score = handStrength.GetScoreFlopTurn();
                    handStrength.ChangeSlider(score);
                }
                else if (listCardTrenBan.Count == 4)
                {
                    int score = handStrength.GetScoreRoundTurn();
                    handStrength.ChangeSlider(score);
                }
                else if (listCardTrenBan.Count == 5)
                {
                    int score = handStrength.GetScoreRiverTurn();
                    handStrength.ChangeSlider(score);
                }
            }
        }
    }

    /// <summary>
    /// Reveal path for a watcher, with no player-count check and no chip move.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleLatBaiLenDangDanh(params object[] param)
    {
        LatBai(param);
    }

    /// <summary>
    /// The parameters are sender, target, text and emotion. Non-empty text is shown and saved.
    /// Otherwise an emotion from the eight listed codes animates from sender to target if the
    /// target is seated and is not saved, while any other emotion shows on the sender and is saved;
    /// senders without a view are ignored.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChatTrongGame(params object[] param)
    {
        string namePlayerRequest = (string)param[0];
        string namePlayerTarget = (string)param[1];
        string messText = (string)param[2];
        string emotionChat = (string)param[3];

        PlayersViewScript pl = GetPlayerViewWithName (namePlayerRequest);
        if (pl != null)
        {
            if (!string.IsNullOrEmpty(messText))
            {
				pl.SetChat(messText);
				GameControl.instance.SaveHistoryChat (namePlayerRequest, messText, string.Empty);
            }
            else
            {
				if (emotionChat.Equals("*f0") || emotionChat.Equals("*f1") || emotionChat.Equals("*f2") || emotionChat.Equals("*f3") || emotionChat.Equals("*f4") || emotionChat.Equals("*f5") || emotionChat.Equals("*f6") || emotionChat.Equals("*f7"))
				{
					PlayersViewScript plTarget = GetPlayerViewWithName(namePlayerTarget);
					if (plTarget != null)
					{
						GameControl.instance.GenChatAction(pl.transform, plTarget.transform, emotionChat, objItemChatAction);
					}
				}
				else {
					pl.SetChatEmotion(emotionChat);
					GameControl.instance.SaveHistoryChat(namePlayerRequest, string.Empty, emotionChat);
				}
            }
			this.postEvent(EventID.ON_CHAT);
        }
    }

    /// <summary>
    /// Public hook that hides the chat action on every seat.
    /// </summary>
    public void HideChatActionInPlayer()
    {
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].HideChatAction();
        }
    }
    
    /// <summary>
    /// End of hand. It clears the auto choice and buttons, reopens mini chat and runs the
    /// settlement sequence.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void KetThucGameRoiGameMoiThoi(params object[] param)
    {
        List<DataPlayer> listPlayers = (List<DataPlayer>)param[0];

        tgGroup.SetAllTogglesOff();

		SetActiveButtonAuto(false);

		autoType = 0;

        miniChatPanel.SetActive(true);

        StartCoroutine(KetThucGameHieuUng(listPlayers));
    }

    /// <summary>
    /// The pot is copied and zeroed before its chips go to the dealer. The hand is a draw when
    /// every listed player with a view has tienBiTru of zero; then all of them count as winners and
    /// DisplayWinType receives -1.
    /// </summary>
    IEnumerator KetThucGameHieuUng(List<DataPlayer> listPlayers)
    {
        int potTotal = totalAg;
        totalAg = 0;
        yield return BetChipInTable.instance.ThrowChipToDealer(potTotal);

        List<Transform> listWiner = new List<Transform>();

        bool hoabai = true;

        for (int i = 0; i < listPlayers.Count; i++)
        {
            PlayersViewScript pl = GetPlayerViewWithName(listPlayers[i].displayName);
            if (pl != null)
            {
                if (listPlayers[i].tienBiTru != 0)
                {
                    hoabai = false;
                    break;
                }
            }
        }

        // Holds the five values from the last player with positive tienBiTru at showdown. It stays
        // all zeros in a draw or when the hand ended with everyone else at UP_BAI.
        int[] arrayWin = new int[5];

        for (int i = 0; i < listPlayers.Count; i++)
        { 
            PlayersViewScript pl = GetPlayerViewWithName(listPlayers[i].displayName);
            if (pl != null)
            {
                int boTao = listPlayers[i].winType;

                if (hoabai)
                {
                    boTao = -1;
                    listWiner.Add(pl.gameObject.transform);
                }

                string mes = pl.GetComponent<PlayerPokerDisplay>().DisplayWinType(boTao);
                pl.SetTurn(false, 20f);

                if (listPlayers[i].tienBiTru > 0)
                {
					string name = pl.GetNamePlayer();
					int score = pl.GetComponent<PlayerPokerDisplay>().GetWinCardLengthPoker();
                    listWiner.Add(pl.gameObject.transform);
                    // When at most one player had not reached UP_BAI, the winner gets the
                    // lieng_win text instead of a hand type, and no cards are copied.
                    if (soNguoiChoiHienTai - 1 <= soNguoiChoiDaUp)
                    {
                        pl.GetComponent<PlayerPokerDisplay>().DisplayWinType(AppConfig.ClientConfig.Language.GetText("lieng_win"));
                        mes = String.Empty;
                    }
                    else
                    {
                        for (int j = 0; j < 5; j++)
                        {
                            arrayWin[j] = listPlayers[i].arrWin[j];
                        }
                    }
					// Each winner is written to chat history with their amount and the winning
					// card values.
					GameControl.instance.SaveHistoryChat(name, mes, String.Empty, (int)listPlayers[i].tienBiTru, arrayWin);
					this.postEvent(EventID.ON_CHAT);
                }

                if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {

                    string messageShow = pl.GetComponent<PlayerPokerDisplay>().DisplayWinType(boTao);
                    // Under the same condition, the user sees a win or lose text chosen by the
                    // sign of tienBiTru.
                    if (soNguoiChoiHienTai - 1 <= soNguoiChoiDaUp)
                    {
                        messageShow = (listPlayers[i].tienBiTru > 0) ? AppConfig.ClientConfig.Language.GetText("lieng_win") : AppConfig.ClientConfig.Language.GetText("lieng_lose");
                        pl.GetComponent<PlayerPokerDisplay>().DisplayWinType(messageShow);
                    }
                    // The user's silver cash becomes the server's final chip count.
                    AppConfig.ClientConfig.UserInfo.CASH_SILVER = listPlayers[i].moneyChip;
                    if (messageShow != String.Empty)
                    {
                        messagePanel.SetActive(true);
                    }
                    else
                    {
                        messagePanel.SetActive(false);
                    }
                    message.text = messageShow;
                }
                else
                { 
					// Another player's cards are shown only when their myStt is non-zero and the
					// hand reached showdown.
					if (pl.GetComponent<PlayerPokerDisplay>().myStt != 0 && soNguoiChoiDaUp < soNguoiChoiHienTai - 1)
                    {
                        pl.CardHand.SetCardKhiKetThucGamePoker(listPlayers[i].cards);
                    }
                }

            }
        }

        // The winning card values are posted before the pot chips move to the winners; with no
        // winners, the move is skipped.
        this.postEvent(EventID.DISPLAY_BORDER_CARD, arrayWin);
        if (listWiner.Count > 0)
        {
            BetChipInTable.instance.MoveToWiner(listWiner);
        }

        // After the chip move's totalWaitTime, each seat shows its gain or loss and counts its
        // money to the final value.
        yield return new WaitForSeconds(BetChipInTable.instance.totalWaitTime);
        for (int i = 0; i < listPlayers.Count; i++)
        {
            PlayersViewScript pl = GetPlayerViewWithName(listPlayers[i].displayName);
            if (pl == null)
            {
                continue;
            }
            pl.HienTienVaHieuUngKhiKetThucGame(listPlayers[i].tienBiTru);
            StartCoroutine(SetTienSmooth(pl, (int)listPlayers[i].moneyChip));
        }

        yield return new WaitForSeconds(0.5f);

        // Clearing isPlaying releases every coroutine waiting on it.
        isPlaying = false;

        // A leave requested during the hand is sent now.
        if (IsThoatBan)
        {
            Controller.OnHandleUIEvent("LeaveTableRequest");
        }


        SetActiveButton(false, false, false, false);


        // Cleanup waits three seconds; HandleChiaBai cancels it and runs it at once if a new hand
        // starts first.
        this.Invoke("DisableBetPanelPlayer", 3f);

    }

    /// <summary>
    /// Counts a seat's money display toward moneyTarget in about ten steps of 0.05 seconds.
    /// pl.money is set to the target before counting, so other code reads the final value at once.
    /// Example: from 1000 to 1230 the step is 23, giving ten steps; a step below 1 is raised to 1,
    /// and the last SetTien snaps to the exact target.
    /// </summary>
    IEnumerator SetTienSmooth(PlayersViewScript pl, int moneyTarget, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        if (pl == null)
        {
            yield break;
        }

        float offSet = Mathf.Abs(pl.money - moneyTarget);

        float percent = offSet / 10f;
        if (percent < 1f)
        {
            percent = 1f;
        }

        if (moneyTarget < pl.money)
        {
            percent *= -1;
        }

        int temp = (int)(pl.money);

        pl.money = moneyTarget;
        while (((temp) < moneyTarget && percent > 0) || ((temp) > moneyTarget && percent < 0))
        {
            yield return new WaitForSeconds(0.05f);

            temp += Mathf.RoundToInt(percent);
            pl.SetTien(temp);
        }
        pl.SetTien(moneyTarget);
    }

    void SetActiveCardHand()
    {
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetActiveCardHand();
        }

        View.HighLightViewScript.Instance.SetVisibleHighLight(false);
    }

    /// <summary>
    /// Deducts a blind from the view's money and shows it as both the new and the total bet, with
    /// the given status.
    /// </summary>
    void DisplayBlind(PlayersViewScript plw, int betMoney, PlayerPokerDisplay.BetStatus stt)
    {
        plw.SetTien(plw.money - betMoney);
        plw.money -= betMoney;
        PlayerPokerDisplay infoPoker = plw.GetComponent<PlayerPokerDisplay>();
        infoPoker.DisPlayMoneyBet(betMoney, betMoney);
        infoPoker.DisplayStatusBet(stt);
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void LeaveTable(params object[] param)
    {
        // The name equals the user's own name, or the table ID as text, when the user is the one
        // leaving. Then listeners are detached, the controller is stopped and the exit follows
        // after 1.5 seconds. Any other name is queued: removal runs after 3.5 seconds during a
        // hand, or at once otherwise, and earlier pending calls are cancelled so one call handles
        // the whole queue.
        string namePlayer = (string)param[0];

        Debug.LogError("Thoat ban   " + namePlayer);

        if (namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || namePlayer.Equals(AppConfig.GameConfig.TableID.ToString()))
        {
            GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
            GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
            GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);
            Controller.StopController();

            // With listeners detached no hand end can arrive, so the hand is treated as over.
            isPlaying = false;

            Invoke("DelayOutTable", 1.5f);

            // Reset so the guard in DelayOutTableWait lets the room load run.
            IsThoatBan = false;
        }
        else
        {
            PlayersViewScript pl = GetPlayerViewWithName(namePlayer);
            if (pl != null)
            {
                listThangThoatBan.Add(pl);
                CancelInvoke("ThoatBanDelay");
            }

            if (isPlaying)
            {
                Invoke("ThoatBanDelay", 3.5f);
            }
            else
            {
                ThoatBanDelay();
            }
        }
    }

	/// <summary>
	/// Players who have left but whose views are still shown; IEThoatBan empties it.
	/// </summary>
	List<PlayersViewScript> listThangThoatBan = new List<PlayersViewScript>();

	void ThoatBanDelay()
	{
		StartCoroutine(IEThoatBan());
	}

	/// <summary>
	/// Waits for the hand to end. For each queued view it then announces the departure, scales the
	/// view out and removes it from listPlayersView. The remaining views are reseated as each
	/// scale-out completes.
	/// </summary>
	IEnumerator IEThoatBan()
	{
		if (isPlaying)
		{
			yield return new WaitUntil (() => !isPlaying);
		}

		for (int i = 0; i < listThangThoatBan.Count; i++)
		{
			PlayersViewScript pl = listThangThoatBan [i];
			ThongBaoNguoiChoiVaoBanThoatBan(pl.GetNamePlayer(), false);
			StartCoroutine(GameControl.instance.ScalePlayerVeKhong(pl.gameObject, () => {
				GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, true);
			}));
			listPlayersView.Remove(pl);
		}
		listThangThoatBan.Clear ();
	}

	void DelayOutTable()
	{
		StartCoroutine (DelayOutTableWait ());
	}

	/// <summary>
	/// Waits for a running hand to end plus 1.5 seconds, or 0.5 seconds otherwise, then loads the
	/// room scene. IsThoatBan is set first, so a second call does nothing.
	/// </summary>
	IEnumerator DelayOutTableWait()
	{
		if (isPlaying && !isDangXem) {
			yield return new WaitUntil(() => !isPlaying);
			yield return new WaitForSeconds (1.5f);
		} else {
			yield return new WaitForSeconds (0.5f);
		}

		if (!IsThoatBan)
		{
			IsThoatBan = true;
			PopupAndLoadingScript.instance.messageSytem.onHide();
			PopupAndLoadingScript.instance.ShowLoading();
			LoadAssetBundle.LoadScene("room", "room");
		}
	}

    /// <summary>
    /// Linear search with an exact, case-sensitive comparison; returns null when no view has the
    /// name.
    /// </summary>
    PlayersViewScript GetPlayerViewWithName(string name_player)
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
    #endregion

    #region Buttons
    public void ClickInvite()
    {
        Controller.OnHandleUIEvent("InviteRequest");
    }
    /// <summary>
    /// When idle or watching, a confirmation popup sends the leave request. The state is checked
    /// again in its callback, since a hand may have started meanwhile; in that case only IsThoatBan
    /// is set. During play the user is told, and the leave is sent when the hand ends.
    /// </summary>
    public void Back()
    {
        if (!isPlaying || isDangXem)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quittable"), () =>
                                                               {
                if(!isPlaying||isDangXem){
                    Controller.OnHandleUIEvent("LeaveTableRequest");
                }else{
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("leave_table"));
                    IsThoatBan = true;
                }
            });


        }
        else
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("leave_table"));
            IsThoatBan = true;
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

    public void ClickTheo()
    {
        Controller.OnHandleUIEvent("TheoRequest");
    }
    /// <summary>
    /// Opens the raise panel with the slider running from 0 to the user's money. The presets use
    /// integer division, so 1234 gives 300, 600, 900 and 1234.
    /// </summary>
    public void ClickTo()
    {
        betPanel.SetActive(true);

        long totalAGPlayer = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).money;


        moneyBetTexts[0].text = "$ 0";
        moneyBetTexts[1].text = "$ " + totalAGPlayer / 100 * 25;
        moneyBetTexts[2].text = "$ " + totalAGPlayer / 100 * 50;
        moneyBetTexts[3].text = "$ " + totalAGPlayer / 100 * 75;
        moneyBetTexts[4].text = "$ " + totalAGPlayer;

        betSlider.maxValue = totalAGPlayer;
        betSlider.value = 0f;
    }

    /// <summary>
    /// A slider at 0 sends nothing and leaves the panel open. A value reaching the user's money
    /// sends CuocAllRequest, and anything in between sends ToRequest with the value.
    /// </summary>
    public void ClickXacNhan()
    {
        int raiseValue = Mathf.RoundToInt(betSlider.value);
        if (raiseValue <= 0)
        {
            return;
        }
        else if (raiseValue >= GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).money)
        {
            Controller.OnHandleUIEvent("CuocAllRequest");
        }
        else
        {
            Controller.OnHandleUIEvent("ToRequest", raiseValue);
        }

        betPanel.SetActive(false);
    }

    /// <summary>
    /// Steps up by TableBet, clamped to the slider's maximum.
    /// </summary>
    public void ClickAddBetBtn()
    {
        int temp = Mathf.RoundToInt(betSlider.value) + Convert.ToInt32(AppConfig.GameConfig.TableBet);
        if (temp > Mathf.RoundToInt(betSlider.maxValue))
        {
            temp = Mathf.RoundToInt(betSlider.maxValue);
        }
        betSlider.value = temp;
    }

    /// <summary>
    /// Steps down by TableBet, floored at 0.
    /// </summary>
    public void ClickSubBetBtn()
    {
        int temp = Mathf.RoundToInt(betSlider.value) - Convert.ToInt32(AppConfig.GameConfig.TableBet);
        if (temp < 0)
        {
            temp = 0;
        }
        betSlider.value = temp;
    }

    public void ClickUpBai()
    {
        Controller.OnHandleUIEvent("UpBaiRequest");
    }

    /// <summary>
    /// Shows the slider amount, the table bet, and a total of the slider plus the larger of the
    /// round bet and the user's own bet. Example: slider 300, round bet 500 and own bet 200 give
    /// 800.
    /// </summary>
    public void UpdateTextSlider()
    {
        betSliderText.text = "$ " + MoneyHelper.FormatMoneyNormal((int)betSlider.value);
        betHienTaiText.text = "$ " + AppConfig.GameConfig.TableBet;
        int temp = 0;
        PlayersViewScript pl = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);
        if (pl != null)
        {
            temp = pl.GetComponent<PlayerPokerDisplay>().currAg;
        }

        if (mucCuocHientai > temp)
        {
            currAgBetText.text = "$ " + MoneyHelper.FormatMoneyNormal((int)betSlider.value + mucCuocHientai);
        }
        else
        {
            currAgBetText.text = "$ " + MoneyHelper.FormatMoneyNormal((int)betSlider.value + temp);
        }
    }

    /// <summary>
    /// Each control changes only when its reference is set. The fourth flag controls the raise
    /// panel and defaults to hidden.
    /// </summary>
    public void SetActiveButton(bool isTheo, bool isTo, bool isBoLuot, bool isSliderBet = false)
    {
        if (objTheo != null)
        {
            objTheo.SetActive(isTheo);
        }

        if (objTo != null)
        {
            objTo.SetActive(isTo);
        }


        if (objBoLuot != null)
        {
            objBoLuot.SetActive(isBoLuot);
        }

        if (betSlider != null)
        {
            betPanel.SetActive(isSliderBet);
        }
    }
    #endregion


    /// <summary>
    /// Connect attempts made so far while trying to leave; reset on success or after the fourth
    /// attempt.
    /// </summary>
    int countWaitToLeaveTable = 0;
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void WaitConnectToLeaveTable(params object[] param)
    {
        // When connected, the leave request goes out at once. Otherwise up to four connect
        // attempts are made one second apart, with this method rerunning itself through
        // WaitConnect. After the fourth, loading is hidden and a retry popup restarts the cycle
        // when confirmed.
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
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("reconect_retry"), () =>
                                                                       {
                        StartCoroutine(WaitConnect());
                    });
                }
                return;
            }

        }
    }


    IEnumerator WaitConnect()
    {
        yield return new WaitForSeconds(1f);
        WaitConnectToLeaveTable();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void NhanTienTuSV(params object[] param)
    {
        StartCoroutine(NhanTienTuSeverDelay(param));
    }

    /// <summary>
    /// Adds the received amount to the seat's money only after the hand ends and one more second
    /// passes. The amount must be boxed as long, and unknown names are ignored.
    /// </summary>
    IEnumerator NhanTienTuSeverDelay(object[] param)
    {
        yield return new WaitUntil(() => !isPlaying);
        yield return new WaitForSeconds(1f);
        PlayersViewScript pl = GetPlayerViewWithName((string)param[0]);
        long money = (long)param[1];
        if (pl != null)
        {
            money += pl.money;
            pl.money = money;
            pl.SetTien(money);
        }
    }

    /// <summary>
    /// Sets the user's VIP display to 1 and shows the VIP popup.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowUpVip(params object[] param)
    {
        GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME).SetVip(1);
        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
    }

    /// <summary>
    /// Applies a new table bet by updating the header and leaving only the master marked as
    /// playing. Every ready flag is cleared, a toast shows the amount, and the bet change scene is
    /// unloaded.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ChangeBetTable(params object[] param)
    {
        long betMoney = (long)param[0];

        SetInfoTable(AppConfig.GameConfig.TableID, betMoney);

        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
            listPlayersView[i].SetReady(false);
        }


        PopupAndLoadingScript.instance.toast.showToast(String.Format(AppConfig.ClientConfig.Language.GetText("change_bet_table"), betMoney));

        GameControl.instance.UnloadScene("change_bet");
    }

	/// <summary>
	/// Setting true updates the auto buttons according to autoType. Type 1 relabels btnAutoTheoUp.
	/// Type 2 clears the auto choice, shows the amount still owed, and when money is below the
	/// round bet hides btnAutoTheo and relabels btnAutoTheoTatCa; types 0 and 3 change nothing, and
	/// setting false restores all three default labels.
	/// </summary>
	bool isBet
	{
		get{ return _isBet; }
		set {
			_isBet = value;
			if(_isBet)
			{
				switch(autoType)
				{
				case 0:
					break;
				case 1:
					btnAutoTheoUp.GetComponentInChildren<Text>(true).text = AppConfig.ClientConfig.Language.GetText("ingame_auto_up");
					break;
				case 2:
					tgGroup.SetAllTogglesOff();
					autoType = 0;
					if (mucCuocHientai - plMe.GetComponent<PlayerPokerDisplay>().currAg > 0)
					{
						int themMucCuoc = mucCuocHientai - plMe.GetComponent<PlayerPokerDisplay>().currAg;
						btnAutoTheo.GetComponentInChildren<Text>(true).text = AppConfig.ClientConfig.Language.GetText("ingame_auto_theo") + " $" + MoneyHelper.FormatMoneyNormal(themMucCuoc);
					}

					if (plMe.money < mucCuocHientai)
					{
						btnAutoTheo.SetActive(false);
						btnAutoTheoTatCa.GetComponentInChildren<Text>(true).text = AppConfig.ClientConfig.Language.GetText("ingame_tat_tay");
					}
					break;
				case 3:
					break;
				}
			}
			else
			{
				btnAutoTheoUp.GetComponentInChildren<Text>(true).text = AppConfig.ClientConfig.Language.GetText("ingame_theo_up");
				btnAutoTheo.GetComponentInChildren<Text>(true).text = AppConfig.ClientConfig.Language.GetText("ingame_auto_theo");
				btnAutoTheoTatCa.GetComponentInChildren<Text>(true).text = AppConfig.ClientConfig.Language.GetText("ingame_theo_tat");
			}
		}
	}

	/// <summary>
	/// Looked up once by the user's name and then cached. A destroyed view compares equal to null
	/// under Unity's equality, which triggers a new lookup, and a failed lookup returns null.
	/// </summary>
	PlayersViewScript plMe
	{
		get
		{ 
			if (_plMe == null)
			{
				_plMe = GetPlayerViewWithName (AppConfig.ClientConfig.UserInfo.UNAME);
			}
			return _plMe;
		}
		set
		{
			_plMe = value;
		}
	}

	/// <summary>
	/// Selecting the active type again clears it to 0, so each toggle switches on and off.
	/// </summary>
	public void DoiButtonKhiChuaDenLuot(int type)
	{
		if (autoType != type)
		{
			autoType = type;
		}
		else
		{
			autoType = 0;
		}
	}
	/// <summary>
	/// Plays the chosen auto action by invoking a button's onClick. Type 1 uses objBoLuot after a
	/// raise and objTheo otherwise, and type 2 always uses objTheo. Type 3 uses objTheo after
	/// marking UP_BAI when money is below the round bet.
	/// </summary>
	void AutoDatCuoc()
	{
		if (plMe != null)
		{
			switch(autoType)
			{
			case 0:
				break;
			case 1:
				if (isBet)
				{
					objBoLuot.GetComponent<Button>().onClick.Invoke();
				}
				else
				{
					objTheo.GetComponent<Button>().onClick.Invoke();
				}
				break;
			case 2:
				objTheo.GetComponent<Button>().onClick.Invoke();
				break;
			case 3:
				if (plMe.money < mucCuocHientai)
				{
					plMeUpBai = true;
				}
				objTheo.GetComponent<Button>().onClick.Invoke();
				break;
			}
		}
	}

	/// <summary>
	/// Each auto choice is used once. The buttons are disabled, the action fires after 0.5 seconds,
	/// and 0.5 seconds later isBet, the toggles and autoType are reset.
	/// </summary>
	IEnumerator IEAutoDatCuocDelayActive()
	{
		SetActiveButtonAuto(false);
		yield return new WaitForSeconds (0.5f);
		AutoDatCuoc();
		yield return new WaitForSeconds (0.5f);
		isBet = false;
		tgGroup.SetAllTogglesOff ();
		autoType = 0;
	}

	/// <summary>
	/// Watchers never see the auto buttons, and after UP_BAI the buttons keep their visibility but
	/// stop responding. Otherwise both visibility and interaction follow active.
	/// </summary>
	void SetActiveButtonAuto(bool active)
	{
		if (isDangXem) {
			btnAutoTheo.SetActive (false);
			btnAutoTheoUp.SetActive (false);
			btnAutoTheoTatCa.SetActive (false);
		} else if (plMeUpBai) {
			SetInteractButtonAuto (false);
		}
		else {
			btnAutoTheo.SetActive (active);
			btnAutoTheoUp.SetActive (active);
			btnAutoTheoTatCa.SetActive (active);
			SetInteractButtonAuto (active);
		}
	}

	void SetInteractButtonAuto(bool isCanInteract)
	{
		btnAutoTheo.GetComponent<Toggle> ().interactable = isCanInteract;
		btnAutoTheoUp.GetComponent<Toggle> ().interactable = isCanInteract;
		btnAutoTheoTatCa.GetComponent<Toggle> ().interactable = isCanInteract;
	}
}
