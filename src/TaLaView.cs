/*
 * Drives the table screen of a card game in Unity. Server updates arrive as methods tagged
 * HandleUpdateEvent, each unpacking a positional object array, and button clicks leave as named
 * requests through Controller.OnHandleUIEvent on the TaLaController made in CreateController. Each
 * seated player is a PlayerViewTaLa found by display name in listPlayersView, and its
 * cardTaLaManager animates deals and fired, taken, moved and laid-down cards. The handlers share
 * plMe, cayConLaiTrongLoc, ListIdCardAn, isPlaying and batDauGameDuocChua, and SetActiveButton
 * decides which action buttons show after each step. The local player's hand can also be reordered
 * by dragging, through HasBeginDrag, HasDrag and HasDrop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Us.Mobile.CoreBase;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Handlers cast param entries by position and type, so the values sent for each event must match
/// these casts exactly or an exception is thrown; only HandleDanhBai catches one.
/// </summary>
public class TaLaView : BaseAppScript, IHasChanged
{
	/// <summary>
	/// Set in InitGameScriptInAwake; holds the view that awoke most recently.
	/// </summary>
	public static TaLaView instance;

	/// <summary>
	/// The view whose name equals UserInfo.UNAME, set by the three list-based join handlers. It
	/// stays null until one of them sees the local name, yet ClickDanh, ClickXepBai,
	/// SetActiveCardHand, DelayOutTable and the drag methods dereference it.
	/// </summary>
	private PlayerViewTaLa plMe;

	/// <summary>
	/// Seated views, kept at most nUser long and without duplicates. XepChoNgoiTaLa receives the
	/// list in this order together with tf_pos_player, and GetPlayerViewWithName searches it by
	/// name.
	/// </summary>
	public List<PlayerViewTaLa> listPlayersView = new List<PlayerViewTaLa>();
	[SerializeField]
	Text idTableTxt;
	[SerializeField]
	Text muccuocTxt;
	[SerializeField]
	Text txt_game_name;

	[SerializeField]
	GameObject objSanSang;
	[SerializeField]
	GameObject objBatdau;
	[SerializeField]
	GameObject objDanh;
	[SerializeField]
	GameObject objBocBai;
	[SerializeField]
	GameObject objAnBai;
	[SerializeField]
	GameObject objHaBai;
	[SerializeField]
	GameObject objPanelPlayers;
	[SerializeField]
	GameObject objXepBai;
	[SerializeField]
	GameObject objGuiBai;
	[SerializeField]
	GameObject bg_change_scene;
	[SerializeField]
	Transform[] tf_pos_player;
	/// <summary>
	/// Shared chat-action sprite: WaitInit moves it under objPanelPlayers and hides it, and
	/// HandleChatTrongGame passes it to GenChatAction.
	/// </summary>
	[SerializeField]
	Image objItemChatAction;
    [SerializeField]
    Toggle tg_auto_choose_card;
    bool isPlaying = false;
    [SerializeField]
    Text txt_num_card_loc;
    /// <summary>
    /// Id of the card fired last in HandleDanhBai; ClickAnBai sends it with AnBaiRequest.
    /// </summary>
    private int cardCuaThangTruocDanh = 0;
    [SerializeField]
    Card card_show_mb;
    [SerializeField]
    UIPopUp popup_habai;
    [SerializeField]
    Toggle tg_ha_bai_td;
    /// <summary>
    /// Set once by DelayOutTable, so repeated calls load the room scene only one time.
    /// </summary>
    private bool IsThoatBan = false;
    /// <summary>
    /// Reconnect attempts made by WaitConnectToLeaveTable; reset to 0 after a successful leave
    /// request or after giving up at 4.
    /// </summary>
    private int countWaitToLeaveTable = 0;
    /// <summary>
    /// Seconds passed to SetTurn when a turn starts; calls that end a turn pass false with 20f.
    /// </summary>
    private const float TIME_TURN = 40f;
    private List<Card> listCardTrenBan = new List<Card>();
    /// <summary>
    /// Filled with the sorted hand at each deal.
    /// </summary>
    private List<int> listBaiCuaMinh = new List<int>();
    private int nUser = 4;
    /// <summary>
    /// Gate for ClickBatDau: cleared when a game ends, and set again when the master's start button
    /// is shown or when SetActiveCardHand resets the hands.
    /// </summary>
    private bool batDauGameDuocChua = true;
    /// <summary>
    /// Ids of cards the local player has taken, appended in HandleAnBai's callback and cleared at
    /// each deal. ClickDanh refuses to fire them, and SortCard, HaBai and GetPhomAnDuoc receive
    /// them.
    /// </summary>
    private List<int> ListIdCardAn = new List<int>();
    /// <summary>
    /// Assigned from the local hand only on the first HasBeginDrag; later drags reuse that list
    /// reference.
    /// </summary>
    private List<Card> listCard;
	/// <summary>
	/// Rebuilt on every HasBeginDrag, with one entry per hand slot holding its index, its starting
	/// local position and the card that currently occupies it. HasDrag moves cards between these
	/// slots.
	/// </summary>
	public List<CardDragEntity> listCardEntity;
	private int indexCurrent;
    /// <summary>
    /// Objects created by the list-based join handlers, handed to ScaleNhieuPlayer after seating.
    /// </summary>
    private List<GameObject> players = new List<GameObject>();
    /// <summary>
    /// Name of the player who fired last; HandleAnBai shows the take amount deducted from that
    /// player.
    /// </summary>
    private string CaiDuaMaVuaDanh = string.Empty;
    /// <summary>
    /// Cards left in the pile. A deal sets it to seats * 4 - 1, so 15 for 4 seats. HandleBocBai
    /// lowers it by one, and SetActiveButton hides objBocBai while it is 0 or less.
    /// </summary>
    private int cayConLaiTrongLoc = 15;

    #region Unity

    protected override void InitGameScriptInAwake()
	{
		base.InitGameScriptInAwake();
		// Published for static access once base setup has run.
		instance = this;
	}

	/// <summary>
	/// The controller built here is the Controller that every request from this view goes through.
	/// </summary>
	protected override Interface.IController CreateController ()
	{
		return new TaLaController (this);
	}

	protected override void InitGameScriptInStart()
	{
		base.InitGameScriptInStart();
        // Both coroutines start now: WaitInit finishes at the end of this frame, and ChoXepLaiCho
        // after two seconds.
        StartCoroutine(WaitInit());
        StartCoroutine(ChoXepLaiCho());
        GameControl.instance.historyChat.Clear();
    }

    /// <summary>
    /// At the end of the first frame, unloads the login, room and sub scenes and shows
    /// bg_change_scene. Only then does it start the controller and park objItemChatAction.
    /// </summary>
    private IEnumerator WaitInit()
    {
        yield return new WaitForEndOfFrame();
        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");
        GameControl.instance.UnloadSubScene();
        if (!bg_change_scene.activeSelf)
            bg_change_scene.SetActive(true);
        PopupAndLoadingScript.instance.SetPositionAlert(10);
        Controller.StartController();
        objItemChatAction.transform.SetParent(objPanelPlayers.transform);
        objItemChatAction.gameObject.SetActive(false);
    }

    /// <summary>
    /// Seats the current views again two seconds after start, with no completion callback.
    /// </summary>
    private IEnumerator ChoXepLaiCho()
    {
        yield return new WaitForSeconds(2f);
        GameControl.instance.XepChoNgoiTaLa(listPlayersView, tf_pos_player, false, null);
    }

	void Update()
	{
		base.Update();
	}

    #endregion

    /// <summary>
    /// Linear search that returns the first view whose GetNamePlayer equals the name, or null; a
    /// null name throws. Some callers dereference the result directly, so the name they pass must
    /// be seated.
    /// </summary>
    private PlayerViewTaLa GetPlayerViewWithName(string name_player)
	{
		for (int i = 0; i < listPlayersView.Count; i++) {
			if (name_player.Equals (listPlayersView [i].GetNamePlayer ())) {
				return listPlayersView [i];
			}
		}
		return null;
	}

    #region Nhan data

    /// <summary>
    /// param[0] is the int table id and param[1] the long bet; both are written into
    /// AppConfig.GameConfig before the labels are set. The game-name label keeps its text when
    /// CURRENT_GAME_ID has no entry or an empty one.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void SetInfoTable(params object[] param)
    {
        AppConfig.GameConfig.TableID = (int)param[0];
        AppConfig.GameConfig.TableBet = (long)param[1];
        idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
        muccuocTxt.text = "Mức cược "+AppConfig.GameConfig.TableBet;
        if (card_show_mb != null)
        {
            card_show_mb.setSmall(false);
            card_show_mb.SetVisible(false);
        }
        string gameName;
        AppConfig.GameConfig.ListGameName.TryGetValue(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID, out gameName);
        if (!string.IsNullOrEmpty(gameName))
        {
            txt_game_name.text = gameName;
        }
    }

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void ShowMessage(params object[] param)
	{
		string msg = (string)param [0];
		PopupAndLoadingScript.instance.toast.showToast (msg);
	}
	/// <summary>
	/// param[0] is the player list for a table not in play. Known names are refreshed in place; new
	/// names get a view created inactive at zero scale. A master is shown as playing, and other
	/// players as ready and playing only when isReady is set. Views past nUser, or already listed,
	/// are destroyed.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleVaoBanBinhThuong(params object[] param)
	{
        GameControl.instance.IsView = false;
        List<DataPlayer> list = (List<DataPlayer>)param [0];
		for (int i = 0; i < list.Count; i++) {
			PlayerViewTaLa _player = GetPlayerViewWithName (list [i].displayName);
			if (_player == null) {
				GameObject player = Instantiate (PopupAndLoadingScript.instance.objPlayerTaLa) as GameObject;
                player.transform.SetParent(objPanelPlayers.transform);
                player.transform.localPosition = Vector3.zero;
                player.transform.localScale = Vector3.zero;
                players.Add(player);
				_player = player.GetComponent<PlayerViewTaLa> ();
				if (_player != null) {
					_player.SetInfoPlayers (list [i].displayName, list [i].moneyChip.ToString (), list [i].vip, list [i].avatarID, list[i].fId, null, null);
					_player.SetActiveMaster (list [i].isMaster);
					if (list [i].isMaster)
						_player.SetPlaying (true);
					else {
						_player.SetReady (list [i].isReady);
						_player.SetPlaying (list [i].isReady);
					}
                    player.SetActive(false);
					if (_player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
					{
						plMe = _player;
                        _player.cardTaLaManager.Init(true);
						// The local player's default is the ready button. A master replaces it
						// with the start button when list.Count > 1, or with no button when alone.
						SetActiveButton (false, true, false, false, false, false, false, false);
						if (_player.isMaster) {
                            if (list.Count > 1)
                            {
                                SetActiveButton(true, false, false, false, false, false, false, false);
                                batDauGameDuocChua = true;
                            }
                            else SetActiveButton(false, false, false, false, false, false, false, false);
						}

                        AppConfig.ClientConfig.UserInfo.IS_MASTER = _player.isMaster;
                    }
                    else _player.cardTaLaManager.Init(false);

                    if (!listPlayersView.Contains(_player) && listPlayersView.Count < nUser)
                        listPlayersView.Add(_player);
                    else
                        Destroy(_player.gameObject);
                }
			} else {
				_player.SetInfoPlayers (list [i].displayName, list [i].moneyChip.ToString (), list [i].vip, list [i].avatarID, list[i].fId, null, null);
				_player.SetActiveMaster (list [i].isMaster);
				if (list [i].isMaster)
					_player.SetPlaying (true);
				else {
					_player.SetReady (list [i].isReady);
					_player.SetPlaying (list [i].isReady);
				}
				// Unlike the new-view branch, a master here gets the start button without a check
				// on the player count.
				if (_player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
				{
                    plMe = _player;
                    if (_player.isMaster)
						SetActiveButton (true, false, false, false, false, false, false, false);
					else
						SetActiveButton (false, true, false, false, false, false, false, false);
					AppConfig.ClientConfig.UserInfo.IS_MASTER = _player.isMaster;
				}
			}
		}
        // The new objects were created inactive at zero scale; once seating completes, the
        // callback runs ScaleNhieuPlayer over players.
        GameControl.instance.XepChoNgoiTaLa(listPlayersView, tf_pos_player, false, delegate {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
        });
	}
	/// <summary>
	/// param[0] is the player list of a game already in progress. The local client becomes a
	/// viewer: IsView is set, every button hides and IS_MASTER is cleared. All existing views are
	/// destroyed and rebuilt at full scale with each player's fired and laid-down cards.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleVaoBanDangDanh(params object[] param)
	{
        GameControl.instance.IsView = true;
        SetActiveButton (false, false, false, false, false, false, false, false);
		List<DataPlayer> listplayers = (List<DataPlayer>)param [0];
		if (listPlayersView.Count > 0) {
			for (int i = 0; i < listPlayersView.Count; i++) {
                GameObject objPlayer = listPlayersView[i].gameObject;
				Destroy (objPlayer);
			}
			listPlayersView.Clear ();
		}
		AppConfig.ClientConfig.UserInfo.IS_MASTER = false;
        int num = 0;
        for (int i = 0; i < listplayers.Count; i++) {
			GameObject player = Instantiate (PopupAndLoadingScript.instance.objPlayerTaLa) as GameObject;

            player.transform.SetParent(objPanelPlayers.transform);
            player.transform.localPosition = Vector3.zero;
            player.transform.localScale = Vector3.one;
            players.Add(player);
            PlayerViewTaLa _player = player.GetComponent<PlayerViewTaLa> ();
			if (_player != null) {
				_player.SetInfoPlayers (listplayers [i].displayName, listplayers [i].moneyChip.ToString (), listplayers [i].vip, listplayers [i].avatarID, listplayers[i].fId, listplayers[i].cardsDanh, listplayers[i].cardsHa);
				_player.SetActiveMaster (listplayers [i].isMaster);
                if (_player.isMaster)
                    _player.SetPlaying(true);
                player.SetActive(false);
                bool chkMe = _player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME);
                if (chkMe)
                {
                    plMe = _player;
                }
                _player.cardTaLaManager.Init(chkMe);
                if (listplayers[i].cardsDanh != null)
                    num += listplayers[i].cardsDanh.Length;
                if (!listPlayersView.Contains(_player) && listPlayersView.Count < nUser)
                    listPlayersView.Add(_player);
                else
                    Destroy(_player.gameObject);
            }
		}
        // Pile estimate from seats and fired cards: (seats - 1) * 4 - 1 - fired. With 4 seats and
        // 5 cards fired in all, 3 * 4 - 1 - 5 = 6.
        cayConLaiTrongLoc = (listPlayersView.Count - 1) * 4 - 1 - num;
        SetNumCardLoc(cayConLaiTrongLoc);
        // InitDangDanh restores the card piles only after seating. Each listed name must still
        // have a view, because the lookup result is used without a null check.
        GameControl.instance.XepChoNgoiTaLa(listPlayersView, tf_pos_player, false, delegate
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
            for (int j = 0; j < listplayers.Count; j++)
            {
                PlayerViewTaLa _player = GetPlayerViewWithName(listplayers[j].displayName);
                _player.cardTaLaManager.InitDangDanh(listplayers[j].cardsDanh, listplayers[j].cardsHa, _player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME));
            }
        });
        
	}

	/// <summary>
	/// param[0] is the player list, param[1] the name whose turn it is and param[2] the pile count.
	/// Views are built only when none exist; otherwise known names are refreshed. Then each hand,
	/// fired pile and laid-down group is restored, the turn timer restarts, and objBocBai is
	/// offered when the turn is the local player's. isPlaying is set.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleVaoBanReconnect(params object[] param)
	{
		List<DataPlayer> list = (List<DataPlayer>)param [0];
		string name_chang_dang_choi = (string)param [1];
		int card_conlai = (int)param [2];
		SetActiveButton (false, false, false, false, false, false, false, false);
		if (listPlayersView.Count <= 0) {
			for (int i = 0; i < list.Count; i++) {
				GameObject player = Instantiate (PopupAndLoadingScript.instance.objPlayerTaLa) as GameObject;
				player.transform.SetParent (objPanelPlayers.transform);
                player.transform.localScale = Vector3.zero;
                players.Add(player);
				PlayerViewTaLa _player = player.GetComponent<PlayerViewTaLa> ();
				if (_player != null) {
					_player.SetInfoPlayers (list [i].displayName, list [i].moneyChip.ToString (), list [i].vip, list [i].avatarID, list[i].fId, list[i].cardsDanh, list[i].cardsHa);
					_player.SetActiveMaster (list [i].isMaster);
					if (_player.isMaster)
						_player.SetPlaying (true);
					bool chkMe = _player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME);
					if (chkMe)
					{
                        plMe = _player;
                        AppConfig.ClientConfig.UserInfo.IS_MASTER = _player.isMaster;
                    }
                    _player.cardTaLaManager.Init(chkMe);
                    player.SetActive(false);
					if (!listPlayersView.Contains(_player) && listPlayersView.Count < nUser)
						listPlayersView.Add(_player);
                    else
                        Destroy(_player.gameObject);
                }
			}
            GameControl.instance.XepChoNgoiTaLa(listPlayersView, tf_pos_player, false, delegate {
                StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
            });

        }
		else {
			for (int i = 0; i < list.Count; i++) {
				PlayerViewTaLa _player = GetPlayerViewWithName (list [i].displayName);
				if (_player != null) {
					_player.SetInfoPlayers (list [i].displayName, list [i].moneyChip.ToString (), list [i].vip, list [i].avatarID, list[i].fId, list[i].cardsDanh, list[i].cardsHa);
					_player.SetActiveMaster (list [i].isMaster);
					if (_player.isMaster)
						_player.SetPlaying (true);
				}
			}
		}

		for (int i = 0; i < list.Count; i++) {
			PlayerViewTaLa _player = GetPlayerViewWithName (list [i].displayName);
			if (_player != null) {
				// Views not at seat 0 first reset their hand cards to the origin; the second
				// argument below is true only for seat 0.
				if (_player.sitNumber != 0) {
					_player.cardTaLaManager.ArrayCardHand.SetLaiHetCardVeToaDo0 ();
				}

				_player.cardTaLaManager.ArrayCardHand.SetActiveCardWithArrID (list [i].cards, _player.sitNumber == 0);
				_player.cardTaLaManager.ArrayCardFire.SetActiveCardWithArrID (list [i].cardsDanh, false);
				// cardsHa holds one id array per laid-down group, so it must be non-null and no
				// longer than ArrayCardPhom.
				for (int j = 0; j < list[i].cardsHa.Length; j++) 
				{
					_player.cardTaLaManager.ArrayCardPhom [j].SetActiveCardWithArrID (list [i].cardsHa[j], false);
				}
			}
		}

        GameControl.instance.InitInfoPlayer_TaLa(listPlayersView);

        PlayerViewTaLa pladdTurn = GetPlayerViewWithName(name_chang_dang_choi);
		if (pladdTurn != null) {
			pladdTurn.SetTurn (true, TIME_TURN);
		}
		if (name_chang_dang_choi.Equals (AppConfig.ClientConfig.UserInfo.UNAME)) {
			SetActiveButton (false, false, false, true, false, false, false, false);
		}
		isPlaying = true;
		SetNumCardLoc (card_conlai);
	}

	/// <summary>
	/// param[0] is one DataPlayer. With no views yet, ChoTatCaVaoDa retries the same player every
	/// second until a view exists. Otherwise the newcomer gets an inactive zero-scale view with
	/// Init(false), only its own object is scaled after seating, and a local master with company
	/// gets the start button.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleNguoiChoiKhacVaoBan(params object[] param)
	{
        DataPlayer listplayers = (DataPlayer)param[0];
        if (listPlayersView.Count <= 0)
        {
            StartCoroutine(ChoTatCaVaoDa(listplayers));
        }
        else
        {
            StopCoroutine("ChoTatCaVaoDa");
            GameObject player = Instantiate(PopupAndLoadingScript.instance.objPlayerTaLa) as GameObject;

            player.transform.SetParent(objPanelPlayers.transform);
            player.transform.localPosition = Vector3.zero;
            player.transform.localScale = Vector3.zero;
            PlayerViewTaLa _player = player.GetComponent<PlayerViewTaLa>();
            if (_player != null)
            {
                _player.SetInfoPlayers(listplayers.displayName, listplayers.moneyChip.ToString(), listplayers.vip, listplayers.avatarID, listplayers.fId, null, null);
                _player.SetActiveMaster(listplayers.isMaster);
                _player.cardTaLaManager.Init(false);
                player.SetActive(false);
                if (!listPlayersView.Contains(_player) && listPlayersView.Count < nUser)
                    listPlayersView.Add(_player);
                else
                    Destroy(_player.gameObject);
            }
            GameControl.instance.XepChoNgoiTaLa(listPlayersView, tf_pos_player, false, delegate {
                StartCoroutine(GameControl.instance.ScalePlayer(player));
            });
            #region Active start
            if (listPlayersView.Count > 1)
            {
                if (plMe != null && plMe.isMaster)
                {
                    SetActiveButton(true, false, false, false, false, false, false, false);
                    batDauGameDuocChua = true;
                }
            }
            #endregion
            SoundControl.instance.PlaySound("knock");
            
        }
    }

    /// <summary>
    /// Re-enters the handler with the DataPlayer as the only params element, which matches the
    /// param[0] cast.
    /// </summary>
    private IEnumerator ChoTatCaVaoDa(DataPlayer dataplayer)
    {
        yield return new WaitForSeconds(1f);
        HandleNguoiChoiKhacVaoBan(dataplayer);
    }

	/// <summary>
	/// Hides every button when the local player is the one who became ready. A master is marked
	/// playing but never ready.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleNguoiChoiSanSang(params object[] param)
	{
		string name_nguoisansang = (string)param [0];
		if (name_nguoisansang.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
			SetActiveButton (false, false, false, false, false, false, false, false);
		PlayerViewTaLa _player = GetPlayerViewWithName (name_nguoisansang);
		if (_player != null) {
			if (!_player.isMaster)
				_player.SetReady (true);
			_player.SetPlaying (true);
		}
	}

	/// <summary>
	/// The master flag is cleared on every view before the new master is marked playing and not
	/// ready. IS_MASTER ends true only when the local name matches; in that case the start button
	/// shows and batDauGameDuocChua is set.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleChuyenChuBan(params object[] param)
	{
		string name_chuban = (string)param [0];
		for (int i = 0; i < listPlayersView.Count; i++) {
			listPlayersView [i].SetActiveMaster (false);
		}
		PlayerViewTaLa _player = GetPlayerViewWithName (name_chuban);
		if (_player != null) {
			_player.SetActiveMaster (true);
			_player.SetPlaying (true);
			_player.SetReady (false);
		}
		AppConfig.ClientConfig.UserInfo.IS_MASTER = false;
		if (name_chuban.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
		{
			SetActiveButton (true, false, false, false, false, false, false, false);
			batDauGameDuocChua = true;
			AppConfig.ClientConfig.UserInfo.IS_MASTER = true;
		}
	}

	/// <summary>
	/// param[0] is the local hand and param[1] the name that moves first. The hand is sorted by
	/// AutoChooseCard.SortArrCard and copied to listBaiCuaMinh, the taken ids are cleared, and the
	/// pile becomes seats * 4 - 1, so 7 for 2 seats.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleChiaBai(params object[] param)
	{
		isPlaying = true;
		SetActiveButton (false, false, false, false, false, false, false, false);
		int[] cardIDin = (int[])param [0];
		string turnname = (string)param [1];
		int[] cardID = AutoChooseCard.SortArrCard (cardIDin);
        listBaiCuaMinh.Clear();
        listBaiCuaMinh.AddRange(cardID);
        ListIdCardAn.Clear();
		cayConLaiTrongLoc = listPlayersView.Count * 4 - 1;
		SetNumCardLoc (cayConLaiTrongLoc);

		// Cancels any SetActiveCardHand still pending from the last game's end, which
		// IEKetThucGame schedules four seconds later, so it cannot reset the hands after this
		// deal.
		CancelInvoke ("SetActiveCardHand");
		// Only views marked playing are dealt. Every view receives the same array, but only the
		// local one passes true.
		for (int i = 0; i < listPlayersView.Count; i++) {
			if (listPlayersView [i].isPlaying) {
				listPlayersView [i].SetReady (false);
				if (listPlayersView [i].GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME)) {
                    // Only this callback starts the turn timer and shows the buttons: objDanh with
                    // objXepBai on the local turn, otherwise objXepBai alone. It then auto-sorts
                    // the hand through ClickXepBai. If the local player is not dealt, none of this
                    // runs.
                    listPlayersView[i].cardTaLaManager.SetChiaBai(cardID, true, delegate {
                        GetPlayerViewWithName(turnname).SetTurn(true, TIME_TURN);
                        if (turnname.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                            SetActiveButton(false, false, true, false, false, false, true, false);
                        else SetActiveButton(false, false, false, false, false, false, true, false);
                        ClickXepBai();
                    });
					
				} else
					listPlayersView [i].cardTaLaManager.SetChiaBai (cardID, false, null);
			}
		}
	}

	/// <summary>
	/// param[0] is who fired, param[1] who moves next, param[2] the card id, and param[3] is 1 when
	/// the card may be taken. Any exception, such as a bad cast, is logged and the rest of the
	/// handler is skipped.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleDanhBai(params object[] param)
	{
        try
        {
            CaiDuaMaVuaDanh = (string)param[0];
            string turnnaname = (string)param[1];
            int cardID = (int)param[2];
            int canan = (int)param[3];
            cardCuaThangTruocDanh = cardID;
            PlayerViewTaLa _player = GetPlayerViewWithName(CaiDuaMaVuaDanh);
            if (_player != null)
            {
                // The firer's turn timer stops before the card animates onto their fired pile.
                _player.SetTurn(false, 20f);
                if (CaiDuaMaVuaDanh.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    _player.cardTaLaManager.OnFireCard(cardID, true);
                    SoundControl.instance.PlaySound("danhbai");
                }
                else
                    _player.cardTaLaManager.OnFireCard(cardID, false);
            }
            if (isPlaying)
            {
                PlayerViewTaLa _pldanh = GetPlayerViewWithName(turnnaname);
                if (_pldanh != null)
                {
                    _pldanh.SetTurn(true, TIME_TURN);
                    // A local next player, while the pile still has cards, gets objBocBai and
                    // objXepBai, plus objAnBai when param[3] is 1. In that case the hand
                    // preselects the ids GetPhomAnDuoc returns from the hand, the fired card and
                    // the taken ids; null selects nothing.
                    if (turnnaname.Equals(AppConfig.ClientConfig.UserInfo.UNAME) && cayConLaiTrongLoc > 0)
                    {
                        SetActiveButton(false, false, false, true, canan == 1, false, true, false);
                        if (canan == 1)
                        {
                            int[] intss = AutoChooseCardTaLa.GetPhomAnDuoc(_pldanh.cardTaLaManager.GetCardIdCardHand(), cardID, ListIdCardAn.ToArray());
                            if (intss != null)
                                _pldanh.cardTaLaManager.ArrayCardHand.SetChooseCard(intss);
                        }
                    }

                }
                // When the local player fired, the buttons shrink to objXepBai.
                if (CaiDuaMaVuaDanh.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                    SetActiveButton(false, false, false, false, false, false, true, false);
            }
        }catch(Exception e)
        {
            Debug.LogException(e);
        }
	}

	/// <summary>
	/// param[0] is the drawer and param[1] the drawn card id. The pile count drops and its label
	/// updates at once, but the buttons wait for the draw callback.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleBocBai(params object[] param)
	{
		string turnname = (string)param [0];
		int cardid = (int)param [1];
		cayConLaiTrongLoc--;
		PlayerViewTaLa pl = GetPlayerViewWithName (turnname);
		if (pl != null) {
			bool isTao = turnname.Equals (AppConfig.ClientConfig.UserInfo.UNAME);
			pl.cardTaLaManager.BocBai (cardid, isTao, delegate {
				if(isTao)
				{
					// From three fired cards on: when GetPhomTrenTayOneArray returns nothing for
					// the hand, objDanh and objGuiBai show. Otherwise popup_habai opens, only
					// objHaBai shows and AutoHaBaiKhiKhongChon is armed. With fewer fired cards,
					// objDanh and objXepBai show.
					if(pl.cardTaLaManager.NumCardFire() >= 3)
                    {
                        int[] bskjsad = AutoChooseCardTaLa.GetPhomTrenTayOneArray(pl.cardTaLaManager.GetCardIdCardHand());
                        if (bskjsad.Length <= 0)
                            SetActiveButton(false, false, true, false, false, false, false, true);
                        else
                        {
                            popup_habai.ShowDialog();
                            SetActiveButton(false, false, false, false, false, true, false, false);
                            coAutoHaBai = StartCoroutine(AutoHaBaiKhiKhongChon());
                        }
                            
                    }
					else
						SetActiveButton(false, false, true, false, false, false, true, false);
				}

			});
		}
        SetNumCardLoc(cayConLaiTrongLoc);
    }

    /// <summary>
    /// Handle of the pending automatic lay-down; HandleHaBai and the game-end handler stop it.
    /// </summary>
    private Coroutine coAutoHaBai;
    /// <summary>
    /// After ten seconds, closes popup_habai. Its close callback turns tg_ha_bai_td on, so
    /// ClickHaBaiTuDong takes the branch that sends SendHaBai with 1.
    /// </summary>
    private IEnumerator AutoHaBaiKhiKhongChon()
    {
        yield return new WaitForSeconds(10f);
        popup_habai.HideDialog(delegate {
            tg_ha_bai_td.isOn = true;
            ClickHaBaiTuDong();
        });
    }

    /// <summary>
    /// param[0] is the taker and param[1] the taken card id. The card object is the first match
    /// across all fired piles, or null. The score is read before SetEatCard runs, and a score of 4
    /// also calls SetAnChot. TableBet * score is shown as a gain on the taker and a loss on
    /// CaiDuaMaVuaDanh: a bet of 1000 and a score of 2 give +2000 and -2000.
    /// </summary>
    [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleAnBai(params object[] param)
	{
		string turnname = (string)param [0];
		int idCard = (int)param [1];
		Card cardAn = null;
		for (int i = 0; i < listPlayersView.Count; i++) {
			cardAn = listPlayersView [i].cardTaLaManager.ArrayCardFire.GetCardbyIDCard (idCard);
			if (cardAn != null) {
				break;
			}
		}
		long tienanbai = 0;

		PlayerViewTaLa _pl = GetPlayerViewWithName (turnname);
		if (_pl != null) {
			int score = _pl.cardTaLaManager.GetScoreEatCard ();
            Debug.LogError("---------------====Score:    " + score);
            if (score == 4)
                _pl.SetAnChot();
            bool isTao = turnname.Equals (AppConfig.ClientConfig.UserInfo.UNAME);
			_pl.cardTaLaManager.SetEatCard
			(idCard, isTao, cardAn, delegate {
				// For a local take, the hand selection resets and the id joins ListIdCardAn. Then
				// objHaBai shows from three fired cards on; otherwise objDanh and objXepBai show.
				if (isTao) {

					plMe.cardTaLaManager.ArrayCardHand.ResetCard (true);
					ListIdCardAn.Add (idCard);
					if (plMe.cardTaLaManager.NumCardFire () >= 3)
						SetActiveButton (false, false, false, false, false, true, false, false);
					else
						SetActiveButton (false, false, true, false, false, false, true, false);
				}


			});
			tienanbai = AppConfig.GameConfig.TableBet * score;
			_pl.HienTienBiTruHoacDuocCong (tienanbai);
		}
		// If the taker has no view, the amount stays 0 and the firer shows a change of 0.
		PlayerViewTaLa plTruTien = GetPlayerViewWithName (CaiDuaMaVuaDanh);
		if (plTruTien != null) {
			plTruTien.HienTienBiTruHoacDuocCong (-tienanbai);
		}
	}

	/// <summary>
	/// param[0] is the player cards move from, param[1] the one whose manager receives them and
	/// param[2] the card id. Nothing happens unless both names are seated. Afterwards, a local
	/// source player whose turn it is gets the same buttons as after a take.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleChuyenBai(params object[] param)
	{
		string chuyenBaiTuThangNay = (string)param [0];
		string chuyenBaiHaThangKia = (string)param [1];
		int idCardBocDuoc = (int)param [2];
		PlayerViewTaLa plChuyenBaiT = GetPlayerViewWithName (chuyenBaiTuThangNay);
		PlayerViewTaLa plHaBai = GetPlayerViewWithName (chuyenBaiHaThangKia);
		if (plChuyenBaiT != null && plHaBai != null) {
			plHaBai.cardTaLaManager.ChuyenBai (idCardBocDuoc, plChuyenBaiT, delegate {
				if (chuyenBaiTuThangNay.Equals (AppConfig.ClientConfig.UserInfo.UNAME)&&plMe.isTurn) {
					if (plMe.cardTaLaManager.NumCardFire () >= 3)
						SetActiveButton (false, false, false, false, false, true, false, false);
					else
						SetActiveButton (false, false, true, false, false, false, true, false);
				}

			});
		}
	}
	/// <summary>
	/// param[0] is who laid down and param[1] the card ids. For the local player plHaBai must
	/// exist, since its hand is read without a null check. objDanh and objGuiBai then show, and
	/// objHaBai too while GetPhomTrenTayOneArray still finds cards in the hand.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleHaBai(params object[] param)
	{
		string nameHaBai = (string)param [0];
		int[] listIDCardHaBai = (int[])param [1];
		PlayerViewTaLa plHaBai = GetPlayerViewWithName (nameHaBai);
		if (plHaBai != null) {
			plHaBai.cardTaLaManager.HaBai (listIDCardHaBai, nameHaBai.Equals (AppConfig.ClientConfig.UserInfo.UNAME), ListIdCardAn);
		}
		if (nameHaBai.Equals (AppConfig.ClientConfig.UserInfo.UNAME)) {
            int[] wowoowow = AutoChooseCardTaLa.GetPhomTrenTayOneArray(plHaBai.cardTaLaManager.GetCardIdCardHand());
            if (wowoowow.Length <= 0)
                SetActiveButton(false, false, true, false, false, false, false, true);
            else
                SetActiveButton (false, false, true, false, false, true, false, true);


			// The automatic lay-down is stopped and the popup closed: the player has laid down.
			if (coAutoHaBai != null) StopCoroutine (coAutoHaBai);
			popup_habai.HideDialog ();
		}
	}
	/// <summary>
	/// param[0] sends, param[1] receives and param[2] holds the card ids. The receiver's manager
	/// animates them from the sender's view, flagged when the sender is local. Unseated names do
	/// nothing.
	/// </summary>
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleGuiBai(params object[] param)
    {
        string nameGui = (string)param[0];
        string nameNhan = (string)param[1];
        int[] cardGui = (int[])param[2];
        PlayerViewTaLa plGui = GetPlayerViewWithName(nameGui);
        PlayerViewTaLa plNhan = GetPlayerViewWithName(nameNhan);
        if (plGui != null && plNhan != null)
        {

            plNhan.cardTaLaManager.GuiBai(cardGui, plGui, nameGui.Equals(AppConfig.ClientConfig.UserInfo.UNAME));
        }
    }
    /// <summary>
    /// param[0] is the sender, param[1] the receiver, param[2] the text and param[3] the action.
    /// Non-empty text becomes a bubble and a history entry. Otherwise *f1 to *f7 animate
    /// objItemChatAction from sender to receiver without a history entry, and any other action is
    /// shown as an emotion and saved. ON_CHAT is posted whenever the sender has a view.
    /// </summary>
    [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleChatTrongGame(params object[] param)
	{
		string nameSend = (string)param [0];
		string nameReceive = (string)param [1];
		string msg = (string)param [2];
		string action = (string)param [3];
		PlayerViewTaLa pl = GetPlayerViewWithName (nameSend);
		if (pl != null) {
			if (!string.IsNullOrEmpty(msg)) {
				pl.SetChat (msg);
				GameControl.instance.SaveHistoryChat (nameSend, msg, string.Empty, 0);
			}
			else {
				// These seven codes need a seated receiver; without one the action is dropped.
				if (action.Equals ("*f1") || action.Equals ("*f2") || action.Equals ("*f3") || action.Equals ("*f4") || action.Equals ("*f5") || action.Equals ("*f6") || action.Equals ("*f7")) {
                    PlayerViewTaLa plReceive = GetPlayerViewWithName(nameReceive);
                    if (plReceive != null)
                        GameControl.instance.GenChatAction(pl.transform, plReceive.transform, action, objItemChatAction);
				}
				else {
					pl.SetChatEmotion (action);
					GameControl.instance.SaveHistoryChat (nameSend, string.Empty, action, 0);
				}
			}
			EventDispatcherExtendsion.postEvent (this, EventID.ON_CHAT);
		}
	}
    /// <summary>
    /// Hides the chat action on every seated view.
    /// </summary>
    public void HideChatActionInPlayer()
    {
		for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].HideChatAction();
        }
    }
    /// <summary>
    /// param[0] is the invite array. When it is empty, loading hides, any open invite view closes
    /// and the invite_friend_busy text shows. Otherwise the invite_friend scene loads and its view
    /// is initialised with the array in the load callback.
    /// </summary>
    [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void HandleInvite(params object[] param){
		ItemInvite[] list = (ItemInvite[])param [0];
		if (list.Length <= 0) {
			PopupAndLoadingScript.instance.HideLoading ();
			if (InviteFriendViewScript.instance != null)
				InviteFriendViewScript.instance.OnHide ();
			PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("invite_friend_busy"));
		} else {
			LoadAssetBundle.LoadScene ("invite_friend", "invite_friend", delegate {
				InviteFriendViewScript.instance.Init (list);
			}, 0.01f);
		}

	}

    /// <summary>
    /// param[0] is the result list and param[1] a flag passed on to SetRank. Play state ends at
    /// once: starting is blocked, timers stop, the drag card hides, and any automatic lay-down is
    /// cancelled with its popup closed. Results show 1.4 seconds later in IEKetThucGame.
    /// </summary>
    [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void KetThucGameRoiGameMoiThoi(params object[] param)
	{
		
		List<DataPlayer> listPlayers = (List<DataPlayer>)param [0];
        bool chkU = (bool)param[1];
        batDauGameDuocChua = false;
		isPlaying = false;
		for (int i = 0; i < listPlayers.Count; i++) {
			PlayerViewTaLa _player = GetPlayerViewWithName (listPlayers [i].displayName);
			if (_player != null) {
				_player.SetTurn(false, 20f);
			}
		}
		card_show_mb.SetVisible(false);
        if (coAutoHaBai != null) StopCoroutine(coAutoHaBai);
        popup_habai.HideDialog();
        StartCoroutine(IEKetThucGame(listPlayers, chkU));
	}

	/// <summary>
	/// For each result, the money effect shows tienBiTru, stored and shown money become moneyChip
	/// (and CASH_SILVER for the local player), the final cards are revealed and the rank is set
	/// with the player count. The hands reset four seconds later; CancelInvoke first keeps only one
	/// reset pending.
	/// </summary>
	private IEnumerator IEKetThucGame(List<DataPlayer> listPlayers , bool chkU)
	{
		yield return new WaitForSeconds (1.4f);
		SetActiveButton (false, false, false, false, false, false, false, false);
		int cou = listPlayers.Count;
		for (int i = 0; i < cou; i++) {
			PlayerViewTaLa _player = GetPlayerViewWithName (listPlayers [i].displayName);
			if (_player != null) {
				_player.HienTienVaHieuUngKhiKetThucGame (listPlayers[i].tienBiTru);
				_player.SetTien (listPlayers [i].moneyChip);
				_player.money = listPlayers [i].moneyChip;
				if(_player.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
				{
					AppConfig.ClientConfig.UserInfo.CASH_SILVER = listPlayers [i].moneyChip;
				}
				_player.cardTaLaManager.SetCardKhiHetGame(listPlayers [i].cards);
                _player.SetRank(listPlayers[i].winType, cou, chkU);
			}
		}
		CancelInvoke ("SetActiveCardHand");
		Invoke ("SetActiveCardHand", 4 );
	}

	/// <summary>
	/// Runs after each game end. At level 0 or below, NumGamesXD resets and NumGames rises, and
	/// from the second such game on every reset sends UpVipRequest. Then money effects clear, hands
	/// reset, the master gets start and others get ready, starting is allowed again, and the pile
	/// counter and highlight hide.
	/// </summary>
	private void SetActiveCardHand()
	{

        if (AppConfig.ClientConfig.UserInfo.LEVEL <= 0)
        {
            GameControl.instance.NumGamesXD = 0;
            GameControl.instance.NumGames++;
            if (GameControl.instance.NumGames >= 2)
            {
                Controller.OnHandleUIEvent("UpVipRequest");
            }
        }
		for (int i = 0; i < listPlayersView.Count; i++) {
			listPlayersView [i].HienTienVaHieuUngKhiKetThucGame (0);
			listPlayersView [i].cardTaLaManager.SetActiveCardHand ();
		}

		if (plMe.isMaster)
			SetActiveButton (true, false, false, false, false, false, false, false);
		else
			SetActiveButton (false, true, false, false, false, false, false, false);

		batDauGameDuocChua = true;
        txt_num_card_loc.transform.parent.gameObject.SetActive(false);
        View.HighLightViewScript.Instance.SetVisibleHighLight(false);
	}
    /// <summary>
    /// param[0] is who left. The local name, or the table id as text, means this client leaves: the
    /// three in-game listeners are cleared, the controller stops and DelayOutTable runs after 1.5
    /// seconds. For another player, that view shrinks and the rest are reseated; with one or no
    /// players left, every button hides.
    /// </summary>
    [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void LeaveTable(params object[] param)
	{
		string nameRoiBan = (string)param [0];
		if (nameRoiBan.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || nameRoiBan.Equals(AppConfig.GameConfig.TableID.ToString()))
		{
			GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
			GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
			GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);
			Controller.StopController ();
			Invoke("DelayOutTable", 1.5f);
		}
		else {
			PlayerViewTaLa _playerLeave = GetPlayerViewWithName (nameRoiBan);
            if (_playerLeave != null)
            {
                StartCoroutine(GameControl.instance.ScalePlayerVeKhong(_playerLeave.gameObject, ()=> {
                    GameControl.instance.XepChoNgoiTaLa(listPlayersView, tf_pos_player, true, null);
                }));
                // The view is removed at once, before the shrink callback reseats, so the reseat
                // sees the shorter list.
                listPlayersView.Remove(_playerLeave);
                
            }
			if (listPlayersView.Count <= 1)
				SetActiveButton (false, false, false, false, false, false, false, false);
		}
	}

	#endregion

	/// <summary>
	/// IsThoatBan makes this act only once: it hides the message, shows loading, loads the room
	/// scene, and then shows the start button again for a master.
	/// </summary>
	void DelayOutTable()
	{
		if (!IsThoatBan) {
			IsThoatBan = true;
			PopupAndLoadingScript.instance.messageSytem.onHide ();
			PopupAndLoadingScript.instance.ShowLoading ();
			LoadAssetBundle.LoadScene ("room", "room");
			if (plMe.isMaster) {
				SetActiveButton (true, false, false, false, false, false, false, false);
				batDauGameDuocChua = true;
			}
		}
	}

	#region ButtonEvent

	//active button
	public void SetActiveButton(bool isBatDau, bool isSanSang, bool isDanh, bool isBocBai, bool isAnBai, bool isHaBai, bool isXepBai = false, bool isGuiBai = false)
	{
		// The flags map in order to objBatdau, objSanSang, objDanh, objBocBai, objAnBai, objHaBai,
		// objXepBai and objGuiBai; any missing object is skipped.
		if (objBatdau != null)
			objBatdau.SetActive (isBatDau);
		if (objSanSang != null)
			objSanSang.SetActive (isSanSang);
		if (objDanh != null)
			objDanh.SetActive (isDanh);
		// objBocBai stays hidden, whatever isBocBai says, while the pile count is 0 or below.
		if (objBocBai != null)
			objBocBai.SetActive (cayConLaiTrongLoc > 0 ? isBocBai : false);
		if (objAnBai != null)
			objAnBai.SetActive (isAnBai);
		if (objHaBai != null)
			objHaBai.SetActive (isHaBai);
       if (objXepBai != null)
            objXepBai.SetActive(isXepBai);
        if (objGuiBai != null)
            objGuiBai.SetActive(isGuiBai);
    }
	public void ClickSanSang()
	{
        Controller.OnHandleUIEvent ("SanSangRequest");
		SoundControl.instance.PlaySound ("click");
	}
	public void ClickSetting()
	{
		LoadAssetBundle.LoadScene ("setting", "setting");
	}
    public void ClickChat()
    {
        LoadAssetBundle.LoadScene("chat", "chat");
    }
    /// <summary>
    /// isPlaying is checked when the confirm opens and again in its callback, because play can
    /// start while the popup is up.
    /// </summary>
    public void Back()
    {
        if (!isPlaying)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quittable"), delegate {
                if (!isPlaying)
                    Controller.OnHandleUIEvent("LeaveTableRequest");
                else
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_ban_dang_choi_ko_thoat"));
            });
        }
        else PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_ban_dang_choi_ko_thoat"));
    }
	/// <summary>
	/// Start is sent only while batDauGameDuocChua holds and every seat is playing. A seat that is
	/// not playing shows popup_tat_ca_san_sang and returns before the click sound.
	/// </summary>
	public void ClickBatDau()
	{
		if(batDauGameDuocChua)
		{
			for (int i = 0; i < listPlayersView.Count; i++) {
				if (!listPlayersView [i].isPlaying) {
					PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_tat_ca_san_sang"));
					return;
				}
			}
			
			Controller.OnHandleUIEvent ("BatDauRequest");
		}

		SoundControl.instance.PlaySound ("click");
	}
	public void ClickBocBai()
	{
		Controller.OnHandleUIEvent ("SendBocBai");
		SoundControl.instance.PlaySound ("click");
	}
	public void ClickAnBai()
	{
		Controller.OnHandleUIEvent ("AnBaiRequest", cardCuaThangTruocDanh);
		SoundControl.instance.PlaySound ("click");

	}
	/// <summary>
	/// Exactly one selected card that is not in ListIdCardAn is sent with DanhBaiRequest. No
	/// selection, several cards or a taken card show a toast and return without the click sound.
	/// </summary>
	public void ClickDanh()
	{
		int[] idCardDanh = plMe.cardTaLaManager.GetCardChooseInHand ();
        if (idCardDanh.Length <= 0)
        {
            PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("phom_chua_chon_bai"));
            return;
        }
        if (idCardDanh.Length > 1)
        {
            PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("phom_chi_danh_1bai"));
            return;
        }
        for (int i = 0; i < idCardDanh.Length; i++) {
			if (ListIdCardAn.Contains (idCardDanh [i])) {
                PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("phom_ko_danh_bai_an"));
                return;
			}
		}
        Controller.OnHandleUIEvent("DanhBaiRequest", idCardDanh[0]);
		SoundControl.instance.PlaySound ("click");
	}
    /// <summary>
    /// With tg_ha_bai_td off, the selected cards are grouped by GetPhomTrenTayMultiArray and sent
    /// as SendHaBai with 0 and the groups. With it on, SendHaBai is sent with 1 alone.
    /// </summary>
    public void ClickHaBaiTuDong()
    {
        if (!tg_ha_bai_td.isOn) {
            int[] idCardHaBai = plMe.cardTaLaManager.GetCardChooseInHand();
            List<int[]> list = AutoChooseCardTaLa.GetPhomTrenTayMultiArray(idCardHaBai);
            if (idCardHaBai.Length <= 0) {
                PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("ha_bai_chua_chon"));
            }
            Controller.OnHandleUIEvent("SendHaBai", 0, list);
        }
        else
        {
            Controller.OnHandleUIEvent("SendHaBai", 1);
        }
        SoundControl.instance.PlaySound ("click");
    }
    /// <summary>
    /// Sends the selected ids as SendGuiBaiTuDong, after logging their GetValue values.
    /// </summary>
    public void ClickGuiBaiTuDong()
    {
        int[] idCardHaBai = plMe.cardTaLaManager.GetCardChooseInHand();
        string haha = "View:  ";
        for(int i = 0; i < idCardHaBai.Length; i++)
        {
            haha += AutoChooseCardTaLa.GetValue(idCardHaBai[i])+", ";
        }
        Debug.LogError(haha);
        Controller.OnHandleUIEvent("SendGuiBaiTuDong", idCardHaBai);
        SoundControl.instance.PlaySound ("click");
    }
    /// <summary>
    /// Also runs after each deal's animation; ListIdCardAn is passed to SortCard.
    /// </summary>
    public void ClickXepBai()
	{
		plMe.cardTaLaManager.SortCard (ListIdCardAn);
		SoundControl.instance.PlaySound ("xepbai");

    }

    public void ClickInvite()
    {
        Controller.OnHandleUIEvent("InviteRequest");
		SoundControl.instance.PlaySound ("click");
	}
    #endregion

    /// <summary>
    /// True when the local view is master; throws if the local name has no view.
    /// </summary>
    public bool GettShowKick()
	{
		return GetPlayerViewWithName (AppConfig.ClientConfig.UserInfo.UNAME).isMaster;
	}

    #region OutTable

    /// <summary>
    /// If the connection is up, LeaveTableRequest is sent and the count resets. Otherwise up to
    /// four reconnects are tried, each followed by a re-check one second later. Checks one to four
    /// reconnect; the fifth gives up, resets the count, hides loading and offers reconect_retry,
    /// whose callback restarts the loop.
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
				if(PopupAndLoadingScript.instance.messageSytem != null)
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
    /// Re-enters the handler with an empty params array.
    /// </summary>
    private IEnumerator WaitConnect()
    {
        yield return new WaitForSeconds(1);
        WaitConnectToLeaveTable();
    }

    #endregion

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void NhanTienTuSV(params object[] param)
    {
        string factionName = (string)param[0];
        PlayerViewTaLa _player = GetPlayerViewWithName(factionName);
        long add = (long)param[1];
        Debug.LogError(factionName + "  Nhan tien " + add);
        if (_player != null)
        {
            _player.HienTienBiTruHoacDuocCong(add);
            // add is the amount received. The stored money and the displayed balance both become
            // the stored money plus add.
            add += _player.money;
            _player.money = add;
            _player.SetTien(add);
        }
    }

    public void HasDrop()
	{
		
	}

	/// <summary>
	/// Reorders the local hand list after a drop. Indexes come from the list before any removal,
	/// and startIndex counts the cards whose isBatHayChua is set. A leftward move puts the card
	/// just after the target: dragging D (index 3) onto B (index 1) in A B C D E gives indexDrop 2
	/// and A B D C E. A rightward move appends the card when indexDrag is at least startIndex - 1,
	/// and otherwise inserts it at indexDrop + 1.
	/// </summary>
	public void HasDrop(Card idDrag, Card idDrop)
    {
        card_show_mb.SetVisible(false);
        
		var currentList = plMe.cardTaLaManager.ArrayCardHand.listCardHand;
		int startIndex = currentList.Count(c => c.isBatHayChua);
        int indexDrag = currentList.FindIndex (c => c.ID == idDrag.ID);
		int indexDrop = currentList.FindIndex (c => c.ID == idDrop.ID);
        if (indexDrag > indexDrop)
            indexDrop++;
        else if (indexDrag < indexDrop)
            indexDrop--;
        
		Card moveCard = new Card ();
		moveCard = idDrag;
		if (indexDrag < indexDrop) {
			if (indexDrag >= startIndex - 1) {
				currentList.Remove (idDrag);
				currentList.Add (moveCard);
			} else {
				// Insert runs before Remove. The original stays at indexDrag, ahead of the new
				// entry, and List.Remove drops the first match, which is that original.
				currentList.Insert (indexDrop + 1, moveCard);
				currentList.Remove (idDrag);
			}
		} else {
			currentList.Remove (idDrag);
			currentList.Insert (indexDrop, moveCard);
		}

		// Lays out the reordered hand again over 0.2 seconds.
		plMe.cardTaLaManager.ArrayCardHand.SortCardActive (true, 0.2f);
    }
    /// <summary>
    /// Shows the floating card for the id and records each hand slot's position and card into
    /// listCardEntity for HasDrag.
    /// </summary>
    public void HasBeginDrag(int id)
    {
        card_show_mb.SetVisible(true);
        card_show_mb.SetCardWithId(id);
		if (listCard == null) {
			listCard = plMe.cardTaLaManager.ArrayCardHand.listCardHand;
		}
		listCardEntity = new List<CardDragEntity> ();
		for (int i = 0; i < listCard.Count; i++){
			CardDragEntity cEntity = new CardDragEntity ();
			cEntity.currIndex = i;
			cEntity.pos = new Vector2 (listCard [i].transform.localPosition.x, listCard [i].transform.localPosition.y);
			cEntity.currCard = listCard [i];
			listCardEntity.Add (cEntity);
		}
    }

	public void HasDrag (Vector3 vtPos)
	{
        card_show_mb.transform.position = vtPos;
    }

	/// <summary>
	/// Live preview while dragging over another card. Cards between the two slots slide one slot
	/// toward the dragged card's slot, tweened over 0.3 seconds to that slot's x with y 0, and the
	/// dragged card is recorded at the target slot. With slots 0 to 4, dragging slot 4 over slot 1
	/// sets crossIndex to 2, the cards in slots 3 and 2 move into 4 and 3, and slot 2 records the
	/// dragged card. Hovering over its own slot returns.
	/// </summary>
	public void HasDrag(Card cardDrag , Card cardHover)
	{
		Card currentCard = new Card ();
		int crossIndex = listCardEntity.FindIndex (c => c.currCard.ID == cardHover.ID);  //Index Hover.
		indexCurrent = listCardEntity.FindIndex (c => c.currCard.ID == cardDrag.ID);  //Index Drag.
		currentCard = listCardEntity [indexCurrent].currCard;

		if (crossIndex < indexCurrent) {
			crossIndex += 1;
			for(int i = indexCurrent; i >= crossIndex ; i--){
				Vector3 pos = Vector3.zero;
				if (i != indexCurrent){
					pos.x = listCardEntity [i + 1].pos.x;
					Card currCard = new Card ();
					currCard = listCardEntity [i].currCard;
					currCard.transform.DOLocalMove (pos, 0.3f, false);
					listCardEntity [i + 1].currCard = listCardEntity [i].currCard;
				}
			}
			listCardEntity [crossIndex].currCard = currentCard;
		} else if (crossIndex > indexCurrent) {
			crossIndex -= 1;
			for (int i = indexCurrent; i <= crossIndex; i++) {
				Vector3 pos = Vector3.zero;
				if (i != indexCurrent) {
					pos.x = listCardEntity [i - 1].pos.x;
					Card currCard = new Card ();
					currCard = listCardEntity [i].currCard;
					currCard.transform.DOLocalMove (pos, 0.3f, false);
					listCardEntity [i - 1].currCard = listCardEntity [i].currCard;
				}
			}
		} else {
			return;
		}
		listCardEntity [crossIndex].currCard = currentCard;
	}

	public void HasEndDrag()
    {
        card_show_mb.SetVisible(false);
    }

	private Camera GetCamera()
	{
		Camera cam = null;
		foreach (Camera c in Camera.allCameras) {
			if (c.name.Equals ("Camera")) {
				cam = c;
				break;
			}
		}
		return cam;
	}

	# region SetRemainTexas

	/// <summary>
	/// A count of zero or less hides objBocBai and the counter and leaves cayConLaiTrongLoc
	/// unchanged; a positive count is stored and shown.
	/// </summary>
	public void SetNumCardLoc(int NumCard)
	{
		if (NumCard <= 0) {
			objBocBai.SetActive (false);
			txt_num_card_loc.transform.parent.gameObject.SetActive (false);
		}
		else
		{
			txt_num_card_loc.transform.parent.gameObject.SetActive (true);
			cayConLaiTrongLoc = NumCard;
			txt_num_card_loc.text = ""+NumCard;
		}
	}
    #endregion

    #region UpUpVip

    /// <summary>
    /// Sets the local VIP level to 1 and shows popup_msg_up_vip; plMe must be set.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowUpVip(params object[] param)
    {
        plMe.SetVip(1);
        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
        
    }

    #endregion

    #region ChangeBetTable

    /// <summary>
    /// param[0] is the new long bet. SetInfoTable is reused with the current table id, so its int
    /// and long casts still match. Each seat is then shown playing only if it is master, and none
    /// as ready. A toast formats the bet into change_bet_table, and the change_bet scene unloads.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ChangeBetTable(params object[] param)
    {
        long muccuoc = (long)param[0];
        SetInfoTable(AppConfig.GameConfig.TableID, muccuoc);
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
            listPlayersView[i].SetReady(false);
        }
		PopupAndLoadingScript.instance.toast.showToast(string.Format(AppConfig.ClientConfig.Language.GetText("change_bet_table"), muccuoc));
        GameControl.instance.UnloadScene("change_bet");
    }

#endregion
    public void Demo()
    {
        int[] demo1 = new int[] { 1, 2, 4, 6, 7, 8, 33, 44, 34 };
        int[] demo2 = new int[] { 11, 12, 13, 14 };
        int[] demo3 = new int[] { 15, 16, 17, 18 };
        int[] demo4 = new int[] { 19, 20, 21, 22 };
        int[] demo5 = new int[] { 23, 24, 25, 26 };
        plMe.cardTaLaManager.SetChiaBai(demo1, true, null);
        objXepBai.SetActive(true);
        int[] demo6 = new int[] { 23, 2, 17 };
    }
    public void DemoNguoiVao()
    {
        
    }

    public void DemoGuiBai()
    {
        
        
       
    }
}
