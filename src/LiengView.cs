/*
 * Drives the table screen of a multiplayer card game with betting rounds. Server events arrive
 * through the methods tagged HandleUpdateEvent, which create, seat, update and remove the
 * PlayersViewScript seats in listPlayersView. Button clicks go back out as requests through
 * Controller.OnHandleUIEvent. Handlers and coroutines coordinate through shared flags:
 * vaobanxongchua holds dealing until seating has finished; isPlaying holds back seat removal, late
 * joins, delayed payouts and the local exit until a hand ends; isDangXem marks entry into a hand
 * already under way. Seats are found by display name and compared with the local UNAME to decide
 * whose cards are touchable and who gets the action buttons.
 */
using System.Collections.Generic;
using Interface;
using UnityEngine;
using Us.Mobile.CoreBase;
using UnityEngine.UI;
using Us.Mobile.Utilites;
using System.Collections;
using UnityEngine.Events;
using System.Linq;
using DG.Tweening;
using System;

public class LiengView : BaseAppScript
{
	/// <summary>
	/// Assigned in InitGameScriptInAwake, so it refers to the most recently awakened view.
	/// </summary>
	public static LiengView instance;

	[SerializeField] private Text idTableTxt;
	[SerializeField] private Text muccuocTxt;
	[SerializeField] private GameObject objTheo;
	[SerializeField] private GameObject objTo;
	[SerializeField] private GameObject objBoLuot;
	[SerializeField] private GameObject objCardTable;
	[SerializeField] private GameObject objPanelPlayers; // panel chua playerpokerview
	[SerializeField] private CardTableManager cardTableManager;

	[SerializeField] private GameObject bg_change_scene;
	[SerializeField] private Transform[] tf_pos_player;
	public Transform[] tf_pos_arraychip; // vi tri de tien bay tu hand cua player len bàn

	[SerializeField] private Text typeCardTxt; // kiểu bài của người chơi chính

	private bool isCuocAll = false;

	[SerializeField] private Text totalAGTxt; // tổng tiền trên giữa bàn

	[SerializeField] private Transform centerTable;

	/// <summary>
	/// The only seats that receive updates: every lookup by name searches this list. Each add
	/// checks Count against nUser, so with 9 seats listed a tenth player's object is destroyed
	/// instead of added.
	/// </summary>
	public List<PlayersViewScript> listPlayersView = new List<PlayersViewScript> ();
	List<GameObject> players = new List<GameObject> ();
	/// <summary>
	/// Emptied, and its card objects destroyed, only in DisableBetPanelPlayer.
	/// </summary>
	List<Card> listCardTrenBan = new List<Card> ();
	[SerializeField] private List<Card> cardTrenBan = new List<Card> (); // card bot
	/// <summary>
	/// Seats of players who left, held here until IEThoatBan can scale them out once no hand is in
	/// progress.
	/// </summary>
	List<PlayersViewScript> listThangThoatBan = new List<PlayersViewScript> ();
	/// <summary>
	/// The local player's cards. Refilled on each deal and on reconnect, and passed to
	/// AutoChooseCard.ChooseCard for suggestions.
	/// </summary>
	List<int> listBaiCuaMinh = new List<int> ();

	[SerializeField] private Text message;

	[SerializeField] private Text betSliderText;
	[SerializeField] private Text theoTxt;

	[SerializeField] private GameObject messagePanel;
	[SerializeField] private Slider betSlider;
	[SerializeField] private GameObject betPanel;

	/// <summary>
	/// Set true only in the callbacks of XepChoNgoi after seating. HieuUngChiaBai waits on it, so a
	/// deal that arrives before seating completes is animated afterwards.
	/// </summary>
	private bool vaobanxongchua = false;

	[SerializeField] private Text[] moneyBetTexts;

	[SerializeField] private Text currAgBetText;
	[SerializeField] private Text betHientaiText;

	[SerializeField] private Transform dealerPos;

	/// <summary>
	/// Upper bound on listPlayersView.Count; extra seat objects are destroyed rather than listed.
	/// </summary>
	private int nUser = 9;
	/// <summary>
	/// Pot total taken from bet events; only positive values replace it. KetThucGameHieuUng reads
	/// it and sets it back to zero.
	/// </summary>
	private int totalAg = 0;
	/// <summary>
	/// Highest total bet of the current hand. Reset to TableBet when cards are dealt, and raised
	/// only by a bet above it in HandleDatCuoc.
	/// </summary>
	private int mucCuocHientai = 0;

	/// <summary>
	/// True after entering a hand already in progress. It lets Back offer leaving, and it lets
	/// DelayOutTableWait skip waiting for the hand to end.
	/// </summary>
	private bool isDangXem = false;

	[SerializeField] private Image objItemChatAction;

	/// <summary>
	/// Set by dealing, by entry into a running hand and by reconnect. Cleared at the end of a hand
	/// and on the local player's leave. Several coroutines wait until it is false.
	/// </summary>
	private bool isPlaying = false; // dang trong tran
	private bool batDauGameDuocChua = false;
	/// <summary>
	/// Makes sure the room scene is loaded only once, even if DelayOutTableWait runs more than
	/// once.
	/// </summary>
	private bool IsThoatBan = false;
	/// <summary>
	/// Connection attempts made by WaitConnectToLeaveTable, up to 4 before the retry popup appears.
	/// </summary>
	private int countWaitToLeaveTable;
	/// <summary>
	/// Name from the latest bet event; cleared when a new hand is dealt.
	/// </summary>
	private  string  CaiDuaMaVuaDanh = string.Empty;

	/// <summary>
	/// Publishes the singleton after the base class has done its own Awake work.
	/// </summary>
	protected override void InitGameScriptInAwake ()
	{
		base.InitGameScriptInAwake ();
		instance = this;
	}

	protected override IController CreateController ()
	{
		return new LiengController (this);
	}

	/// <summary>
	/// Hides the message panel, then starts the deferred init and a re-seat two seconds later, and
	/// clears the shared chat history.
	/// </summary>
	protected override void InitGameScriptInStart ()
	{
		base.InitGameScriptInStart ();
		messagePanel.SetActive (false);
		message.text = string.Empty;

		StartCoroutine (WaitInit ());

		StartCoroutine (ChoXepLaiCho ()); // tại vì là xuất hiện view từng play ở vị trí index 0, cho coroutine xếp lại

		GameControl.instance.historyChat.Clear ();
	}

	IEnumerator WaitInit ()
	{
		// Resuming at end of frame places the scene unloading and the controller start after the
		// rest of this frame's work.
		yield return new WaitForEndOfFrame ();
		Card.setCardType (99);
		GameControl.instance.UnloadScene ("login");
		GameControl.instance.UnloadScene ("room");
		GameControl.instance.UnloadSubScene ();
		if (!bg_change_scene.activeSelf)
		{
			bg_change_scene.SetActive (true);
		}
		PopupAndLoadingScript.instance.SetPositionAlert (10f);
		Controller.StartController ();

		// The chat-action image is moved under the players panel and hidden until GenChatAction
		// uses it.
		objItemChatAction.transform.SetParent (objPanelPlayers.transform);
		objItemChatAction.gameObject.SetActive (false);
	}

	private void Update ()
	{
		base.Update ();
	}

	/// <summary>
	/// Re-seats whatever is in listPlayersView two seconds after Start, without the animated flag.
	/// </summary>
	IEnumerator ChoXepLaiCho ()
	{
		yield return new WaitForSeconds (2f);
		GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false);
	}

	//==============================================================
	// nhận thông tin bàn
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void SetInfoTable (params object[] param)
	{
		// The casts unbox, so param[0] must be a boxed int and param[1] a boxed long.
		// ChangeBetTable calls this directly with exactly those types.
		AppConfig.GameConfig.TableID = (int)param [0];
		AppConfig.GameConfig.TableBet = (long)param [1];
		idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
		muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleInvite (params object[] param)
	{
		// An empty list closes the invite view and shows a busy message. Otherwise the invite
		// scene is loaded and initialised with the list once loading finishes.
		ItemInvite[] list = (ItemInvite[])param [0];
		if (list.Length <= 0)
		{
			PopupAndLoadingScript.instance.HideLoading ();
			if (InviteFriendViewScript.instance != null)
			{
				InviteFriendViewScript.instance.OnHide ();
			}
			PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("invite_friend_busy"));
		}
		else
		{
			LoadAssetBundle.LoadScene ("invite_friend", "invite_friend", delegate
			{
				InviteFriendViewScript.instance.Init (list);
			});
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void ShowMessage (params object[] param)
	{
		string msg = (string)param [0];
		PopupAndLoadingScript.instance.toast.showToast (msg);
	}


	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleVaoBanBinhThuong (params object[] param)
	{
		// Normal entry. A seat is created for each name not already listed; each new seat starts
		// hidden with its info panel at zero scale. XepChoNgoi then positions the seats, and its
		// callback scales them in and releases any waiting deal.
		isDangXem = false;
		List<DataPlayer> listPlayers = (List<DataPlayer>)param [0];
		for (int i = 0; i < listPlayers.Count; i++)
		{
			// Names already seated are skipped, so a repeated entry event never duplicates a seat.
			PlayersViewScript pls = GetPlayerViewWithName (listPlayers [i].displayName);
			if (pls != null)
			{
				continue;
			}
			GameObject objPlayer = (GameObject)Instantiate (PopupAndLoadingScript.instance.objPlayerPoker);
			objPlayer.transform.SetParent (objPanelPlayers.transform);
			objPlayer.transform.localPosition = Vector3.zero;
			objPlayer.transform.localScale = new Vector3 (1f, 1f, 1f);
			GameObject infoPlayer = objPlayer.GetComponent<PlayerPokerDisplay> ().bkgInfo;
			infoPlayer.transform.localScale = Vector3.zero;
			SetActiveButton (false, false, false);
			players.Add (objPlayer);
			pls = objPlayer.GetComponent<PlayersViewScript> ();
			PlayerPokerDisplay plspoker = objPlayer.GetComponent<PlayerPokerDisplay> ();
			plspoker.DisplayBetPanel (false);

			if (pls != null)
			{
				pls.SetInfoPlayers (listPlayers [i].displayName, listPlayers [i].moneyChip.ToString (), listPlayers [i].vip,
					listPlayers [i].avatarID, listPlayers [i].fId);
				pls.SetActiveMaster (listPlayers [i].isMaster);
				pls.CardHand.Init ();
				pls.CardHand.SetTouchCardHand (false);
				pls.gameObject.SetActive (false); // default đang ẩn hết cả player đi
				// Playing state follows the ready flag. The master never gets SetReady here.
				pls.SetPlaying (listPlayers [i].isReady);
				if (!listPlayers [i].isMaster)
				{
					pls.SetReady (listPlayers [i].isReady);
				}

				if (pls.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME))
				{
					pls.CardHand.SetTouchCardHand (true);
				}
				else
				{
					pls.CardHand.MaxWidth = 390f;
				}
				// A component just taken from a new object is never already in the list, so in
				// practice only the nUser cap decides.
				if (!listPlayersView.Contains (pls) && listPlayersView.Count < nUser)
				{
					listPlayersView.Add (pls);
				}
				else
				{
					Destroy (pls.gameObject);
				}
			}
		}

		GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, () =>
		{
			StartCoroutine (GameControl.instance.ScaleNhieuPlayerPoker (listPlayersView));
			vaobanxongchua = true;
		});
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleVaoBanDangDanh (params object[] param)
	{
		// Entry into a hand already under way. All existing seats are destroyed and rebuilt from
		// the list, and bet status is restored from currAG, moneyChip and chuaUpBai. isPlaying is
		// set at the end of this method, before seating has finished.
		isDangXem = true;
		messagePanel.SetActive (true);
		message.text = AppConfig.ClientConfig.Language.GetText ("ingame_dang_danh");
		SetActiveButton (false, false, false);
		List<DataPlayer> listPlayers = (List<DataPlayer>)param [0];
		if (listPlayersView.Count > 0)
		{
			for (int i = 0; i < listPlayersView.Count; i++)
			{
				GameObject obj = listPlayersView [i].gameObject;
				Destroy (obj);
			}
			listPlayersView.Clear ();
		}
		for (int i = 0; i < listPlayers.Count; i++)
		{
			GameObject objPlayer = (GameObject)Instantiate (PopupAndLoadingScript.instance.objPlayerPoker);
			objPlayer.transform.SetParent (objPanelPlayers.transform);
			objPlayer.transform.localPosition = Vector3.zero;
			objPlayer.transform.localScale = new Vector3 (1f, 1f, 1f);
			GameObject info = objPlayer.GetComponent<PlayerPokerDisplay> ().bkgInfo;
			info.transform.localScale = Vector3.zero;
			players.Add (objPlayer);
			PlayersViewScript pls = objPlayer.GetComponent<PlayersViewScript> ();
			PlayerPokerDisplay plspoker = objPlayer.GetComponent<PlayerPokerDisplay> ();
			if (pls != null)
			{
				plspoker.Reset ();
				pls.SetInfoPlayers (listPlayers [i].displayName, listPlayers [i].moneyChip.ToString (), listPlayers [i].vip,
					listPlayers [i].avatarID, listPlayers [i].fId);
				// Only players with a bet get a status. It is applied in sequence: THEO, then
				// CUOC_ALL when no chips remain, then UP_BAI when chuaUpBai is false.
				if (listPlayers [i].currAG > 0)
				{
					plspoker.DisPlayMoneyBet (listPlayers [i].currAG, listPlayers [i].currAG);
					plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.THEO);
					if (listPlayers [i].moneyChip == 0)
					{
						plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.CUOC_ALL);
					}
					if (!listPlayers [i].chuaUpBai)
					{
						plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.UP_BAI);
					}
				}
				pls.SetActiveMaster (listPlayers [i].isMaster);
				if (pls.isMaster)
				{
					pls.SetPlaying (true);
				}

				pls.gameObject.SetActive (false); // default đang ẩn hết cả player đi
				// Other hands are small and not touchable; only the local hand is re-initialised.
				if (!pls.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME))
				{
					pls.CardHand.MaxWidth = 390f;
					pls.CardHand.isSmall = true;
					pls.CardHand.SetTouchCardHand (false);
				}
				else
				{
					pls.CardHand.Init ();
				}
				if (!listPlayersView.Contains (pls) && listPlayersView.Count < nUser)
				{
					listPlayersView.Add (pls);
				}
				else
				{
					Destroy (pls.gameObject);
				}
			}
		}

		GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, () =>
		{
			StartCoroutine (GameControl.instance.ScaleNhieuPlayerPoker (listPlayersView));
			// The chips are thrown only after seating, so they start from the positioned seats.
			StartCoroutine (IENemChipVaoBanDangDanh ());
			vaobanxongchua = true;
		});

		isPlaying = true;
	}

	/// <summary>
	/// After 0.1 s, each other player's hand is initialised and their current bet, read from
	/// PlayerPokerDisplay.currAg, is thrown to the table. The local player is skipped.
	/// </summary>
	IEnumerator IENemChipVaoBanDangDanh ()
	{
		yield return new WaitForSeconds (0.1f);
		foreach (PlayersViewScript pl in listPlayersView)
		{
			if (!pl.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME))
			{
				pl.CardHand.InitKhiVaoBanDangDanhPoker (2);
				PlayerPokerDisplay pld = pl.GetComponent<PlayerPokerDisplay> ();
				if (pld != null && pld.currAg > 0)
				{
					pl.GetComponentInChildren<ArrayChip> ().ThrowChipToTable (pld.currAg);
				}
			}
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleVaoBanReconnect (params object[] param)
	{
		// Reconnect. param holds the players, the name of the player holding the turn, and the
		// board cards. The steps are: create or refresh seats, show all hands, mark the turn,
		// rebuild the board, and give the local player buttons and suggestions if the turn is
		// theirs.
		List<DataPlayer> listPlayers = (List<DataPlayer>)param [0];
		string namePlayerDangDanh = (string)param [1];
		int[] cardsTrenBan = AutoChooseCard.SortArrCard ((int[])param [2]);

		SetActiveButton (false, false, false);

		//===================================
		// step 2: Xác định vị trí của các người chơi
		if (listPlayersView.Count <= 0)
		{
			for (int i = 0; i < listPlayers.Count; i++)
			{
				GameObject objPlayer = (GameObject)Instantiate (PopupAndLoadingScript.instance.objPlayerPoker);
				objPlayer.transform.SetParent (objPanelPlayers.transform);
				objPlayer.transform.localScale = new Vector3 (1f, 1f, 1f);
				GameObject infoPlayer = objPlayer.GetComponent<PlayerPokerDisplay> ().bkgInfo;
				infoPlayer.transform.localScale = Vector3.zero;
				players.Add (objPlayer);
				PlayersViewScript pls = objPlayer.GetComponent<PlayersViewScript> ();
				
				if (pls != null)
				{
					pls.SetInfoPlayers (listPlayers [i].displayName, listPlayers [i].moneyChip.ToString (), listPlayers [i].vip,
						listPlayers [i].avatarID, listPlayers [i].fId);
					pls.SetActiveMaster (listPlayers [i].isMaster);
					if (pls.isMaster)
					{
						pls.SetPlaying (true);
					}
					pls.CardHand.Init ();
					pls.CardHand.SetTouchCardHand (false);
					pls.gameObject.SetActive (false); // default đang ẩn hết cả player đi

					if (!listPlayersView.Contains (pls) && listPlayersView.Count < nUser)
					{
						listPlayersView.Add (pls);
					}
					else
					{
						Destroy (pls.gameObject);
					}
				}
			}
			GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, () =>
			{
				StartCoroutine (GameControl.instance.ScaleNhieuPlayerPoker (listPlayersView));
				vaobanxongchua = true;
			});
		}
		else
		{
			for (int i = 0; i < listPlayers.Count; i++)
			{
				PlayersViewScript pls = GetPlayerViewWithName (listPlayers [i].displayName);
				if (pls != null)
				{
					pls.SetInfoPlayers (listPlayers [i].displayName, listPlayers [i].moneyChip.ToString (), listPlayers [i].vip,
						listPlayers [i].avatarID, listPlayers [i].fId);
					pls.SetActiveMaster (listPlayers [i].isMaster);
					if (pls.isMaster)
					{
						pls.SetPlaying (true);
					}
					pls.CardHand.SetTouchCardHand (false);
				}
			}
		}

		//===================================
		// step 3: Hiển thị bài của người chơi và bài trên bàn
		for (int i = 0; i < listPlayers.Count; i++)
		{
			PlayersViewScript plv = GetPlayerViewWithName (listPlayers [i].displayName);
			if (plv == null)
			{
				continue;
			}
			if (listPlayers [i].displayName.Equals (AppConfig.ClientConfig.UserInfo.UNAME))
			{
				// The hand is shown sorted, while listBaiCuaMinh keeps the server's order.
				plv.CardHand.ResetCard (true);
				plv.CardHand.SetBaiKhiKetNoiLai (AutoChooseCard.SortArrCard (listPlayers [i].cards), true);
				plv.CardHand.SetTouchCardHand (true);
				listBaiCuaMinh.Clear ();
				listBaiCuaMinh.AddRange (listPlayers [i].cards);
			}
			else
			{
				plv.CardHand.MaxWidth = 390f;
				plv.CardHand.SetBaiKhiKetNoiLai (listPlayers [i].cards, false);
			}
		}

		//========step 4: Xác định vị trí người chơi cầm lượt
		PlayersViewScript pl = GetPlayerViewWithName (namePlayerDangDanh);
		if (pl != null)
		{
			pl.SetTurn (true, 25f);
		}

		//========step 5: Hiển thị 5 lá bài trên bàn
		AutoChooseCard.CardTrenBan.Clear ();
		AutoChooseCard.CardTrenBan.AddRange (cardsTrenBan);
		cardTableManager.SinhCardKhiKetNoiLai (cardsTrenBan);
		if (namePlayerDangDanh.Equals (AppConfig.ClientConfig.UserInfo.UNAME))
		{
			// Theo, To and pass buttons are shown; the bet panel stays hidden.
			SetActiveButton (true, true, true, false);

			//  hiển thị những lá bài đề xuất
			if (AutoChooseCard.CardTrenBan.Count > 0)
			{
				int[] deXuat = AutoChooseCard.ChooseCard (listBaiCuaMinh.ToArray ());
				if (pl != null)
				{
					pl.CardHand.SetChooseCard (deXuat);
				}
			}
		}
		isPlaying = true;
	}


	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleNguoiChoiKhacVaoBan (params object[] param)
	{
		// There are three paths. With no seats yet, the same event is retried every second through
		// ChoTatCaVaoDa until seats exist. During a hand it is replayed once isPlaying clears.
		// Otherwise the seat is created and positioned at once.
		DataPlayer pdata = (DataPlayer)param [0];

		// check hiệu ứng chỗ ngồi người chơi

		if (listPlayersView.Count <= 0)
		{
			StartCoroutine (ChoTatCaVaoDa (pdata));
		}
		else
		{
			if (isPlaying)
			{
				StartCoroutine (IENguoiChoiKhacVaoBan (pdata));
			}
			else
			{
				// Starts removing any seats already queued as departed before the new seat is
				// added.
				ThoatBanDelay ();
				GameObject objPlayer = (GameObject)Instantiate (PopupAndLoadingScript.instance.objPlayerPoker);
				objPlayer.transform.SetParent (objPanelPlayers.transform);
				objPlayer.transform.localPosition = Vector3.zero;
				objPlayer.transform.localScale = new Vector3 (1f, 1f, 1f);

				GameObject info = objPlayer.GetComponent<PlayerPokerDisplay> ().bkgInfo;
				info.transform.localScale = Vector3.zero;

				PlayersViewScript pls = objPlayer.GetComponent<PlayersViewScript> ();

				if (pls != null)
				{
					pls.SetInfoPlayers (pdata.displayName, pdata.moneyChip.ToString (), pdata.vip, pdata.avatarID, pdata.fId);
					pls.SetActiveMaster (pdata.isMaster);
					pls.CardHand.Init ();
					pls.CardHand.SetTouchCardHand (false);
					pls.CardHand.MaxWidth = 390f;
					pls.gameObject.SetActive (false); // default đang ẩn hết cả player đi
					// Adds the seat only if the name is not already seated and the cap is not
					// reached.
					if (GetPlayerViewWithName (pdata.displayName) == null && listPlayersView.Count < nUser)
					{
						listPlayersView.Add (pls);
					}
					else
					{
						Destroy (pls.gameObject);
					}
					Debug.LogError ("count:" + listPlayersView.Count);
				}

				GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, () =>
				{
					StartCoroutine (GameControl.instance.ScalePlayerPoker (objPlayer));
				});

				SoundControl.instance.PlaySound ("knock", false);
			}
		}
	}

	IEnumerator IENguoiChoiKhacVaoBan (DataPlayer dataplayer)
	{
		yield return new WaitUntil (() => !isPlaying);
		HandleNguoiChoiKhacVaoBan (dataplayer);
	}

	IEnumerator ChoTatCaVaoDa (DataPlayer dataplayer)
	{
		yield return new WaitForSeconds (1f);
		HandleNguoiChoiKhacVaoBan (dataplayer);
	}

	/// <summary>
	/// Called by name through Invoke 5 s after a hand ends, and cancelled by HandleChiaBai, which
	/// calls it directly instead. Renaming it breaks the string-based Invoke and CancelInvoke. It
	/// resets bet panels, destroys leftover cards and hides the message.
	/// </summary>
	void DisableBetPanelPlayer ()
	{
		EventDispatcherExtendsion.postEvent (this, EventID.RESET_BET_PANEL);
		for (int i = 0; i < listCardTrenBan.Count; i++)
		{
			Destroy (listCardTrenBan [i].gameObject);
		}
		listCardTrenBan.Clear ();
		SetActiveCardHand ();
		messagePanel.SetActive (false);
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleNguoiChoiSanSang (params object[] param)
	{

		string name = (string)param[0];
		PlayersViewScript pl = GetPlayerViewWithName (name);
		if (pl != null)
		{
			pl.SetReady (true);
			pl.SetPlaying (true);
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleChuyenChuBan (params object[] param)
	{
		// Master marks are cleared on every seat first, so only the named player keeps one; that
		// player is set playing and not ready.
		string name = (string)param [0];
		for (int i = 0; i < listPlayersView.Count; i++)
		{
			listPlayersView [i].SetActiveMaster (false);
		}
		PlayersViewScript pl = GetPlayerViewWithName (name);
		if (pl != null)
		{
			pl.SetActiveMaster (true);
			pl.SetPlaying (true);
			pl.SetReady (false);
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleChiaBai (params object[] param)
	{
		// isPlaying is set before ThoatBanDelay runs, so departed seats queued at this point are
		// removed only after this new hand ends.
		isPlaying = true;
		CancelInvoke ("DisableBetPanelPlayer");
		CancelInvoke ("ThoatBanDelay");
		DisableBetPanelPlayer ();
		ThoatBanDelay ();
		EventDispatcherExtendsion.postEvent (this, EventID.DELETE_ALL_CHIP);
		EventDispatcherExtendsion.postEvent (this, EventID.CREATE_BET_PANEL);

		StartCoroutine (HieuUngChiaBai (param));
	}

	/// <summary>
	/// param[0] is the local player's cards and param[1] the dealer's name. Each seat loses its
	/// ready flag, has its display reset, gets cards dealt and is charged TableBet as a blind. The
	/// dealer then receives the turn.
	/// </summary>
	IEnumerator HieuUngChiaBai (object[] param)
	{
		yield return new WaitUntil (() => vaobanxongchua == true);

		// TableBet is a long; Convert.ToInt32 throws OverflowException if it is outside the int
		// range.
		mucCuocHientai = System.Convert.ToInt32 (AppConfig.GameConfig.TableBet);

		messagePanel.SetActive (false);
		SetActiveButton (false, false, false);
		int[] arrCards = AutoChooseCard.SortArrCard ((int[])param [0]);
		listBaiCuaMinh.Clear ();
		listBaiCuaMinh.AddRange (arrCards.ToList ());

		AutoChooseCard.CardTrenBan.Clear ();

		string dealerName = (string)param [1];
		
		CaiDuaMaVuaDanh = string.Empty;

		int dealerIndex = -1;
		for (int i = 0; i < listPlayersView.Count; i++)
		{
			listPlayersView [i].SetReady (false);
			PlayerPokerDisplay plspoker = listPlayersView [i].GetComponent<PlayerPokerDisplay> ();
			plspoker.Reset ();
			if (listPlayersView [i].GetNamePlayer ().ToLower ().Equals (AppConfig.ClientConfig.UserInfo.UNAME.ToLower ()))
			{
				listPlayersView [i].CardHand.ResetCard (true);
				listPlayersView [i].CardHand.ChiaBaiPoker (arrCards, true, dealerPos, i);
			}
			else
			{
				// Other seats receive the same card array, with the flag set to false.
				listPlayersView [i].CardHand.ChiaBaiPoker (arrCards, false, dealerPos, i);
			}
			if (listPlayersView [i].GetNamePlayer ().ToLower ().Equals (dealerName.ToLower ()))
			{
				// DisplayBlind runs right after for every seat, the dealer included, and sets the
				// bet display and status again.
				plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.DEALER);
				plspoker.DisPlayMoneyBet (0, 0);
				dealerIndex = i;
			}

			DisplayBlind (listPlayersView [i], System.Convert.ToInt32 (AppConfig.GameConfig.TableBet));

			listPlayersView [i].GetComponentInChildren<ArrayChip> ().ThrowChipToTable (AppConfig.GameConfig.TableBet);
		}
		// If the dealer's name is not seated, dealerIndex stays -1 and no turn is shown.
		if (dealerIndex != -1)
		{
			listPlayersView [dealerIndex].SetTurn (true, 25f);
			if (listPlayersView [dealerIndex].GetNamePlayer ().ToLower ().Equals (AppConfig.ClientConfig.UserInfo.UNAME.ToLower ()))
			{
				DisplayMessageMucCuoc (listPlayersView [dealerIndex]);
			}
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleDatCuoc (params object[] param)
	{
		
		// param: bettor, next player, bettor's total bet this round (int), pot (int). A total of 0
		// sets UP_BAI. Otherwise the change from currAg is charged: equal to the top bet gives
		// THEO, above it gives TO and raises the top bet, below it only charges. Example: top 100,
		// currAg 100, total 300 gives change 200, status TO, top 300. Any exception is swallowed,
		// skipping the remaining steps.
		try
		{
			string namePlayerDangDanh = (string)param [0];
			if (!namePlayerDangDanh.Equals (CaiDuaMaVuaDanh))
			{
				CaiDuaMaVuaDanh = namePlayerDangDanh;
			
			}
			string nameNextPlayer = (string)param [1];
			int mucCuocNguoiChoi = (int)param [2];
			if ((int)param [3] > 0)
			{
				totalAg = (int)param [3];
			}
			PlayersViewScript pl = GetPlayerViewWithName (namePlayerDangDanh);
			// If the name is unknown, no bet is shown, and the turn still moves on.
			PlayerPokerDisplay plspoker = pl != null ? pl.GetComponent<PlayerPokerDisplay> () : null;
			ArrayChip arrchip = pl != null ? pl.GetComponentInChildren<ArrayChip> () : null;
			if (plspoker != null)
			{
				if (mucCuocNguoiChoi == 0)
				{
					plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.UP_BAI);
				}
				else
				if (mucCuocNguoiChoi > 0)
				{
					// Abs keeps the charge positive; total 50 against currAg 80 charges 30.
					int mucCuocTiepTheo = Mathf.Abs (mucCuocNguoiChoi - plspoker.currAg);
					plspoker.DisPlayMoneyBet (mucCuocTiepTheo, mucCuocNguoiChoi);
					if (mucCuocNguoiChoi == mucCuocHientai)
					{
						if (mucCuocTiepTheo > 0)
						{
							pl.money -= mucCuocTiepTheo;
							pl.SetTien (pl.money);
							arrchip.ThrowChipToTable (mucCuocTiepTheo);
						}
						plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.THEO);
					}
					else
					if (mucCuocNguoiChoi > mucCuocHientai)
					{
						mucCuocHientai = mucCuocNguoiChoi;
						plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.TO);
						pl.money -= mucCuocTiepTheo;
						pl.SetTien (pl.money);
						arrchip.ThrowChipToTable (mucCuocTiepTheo);
					}
					else
					{
						pl.money -= mucCuocTiepTheo;
						pl.SetTien (pl.money);
						arrchip.ThrowChipToTable (mucCuocTiepTheo);
					}
					// Checked after every positive bet, including THEO with no charge, so a seat
					// with no money left always shows CUOC_ALL.
					if (pl.money <= 0)
					{
						plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.CUOC_ALL);
						StartCoroutine (arrchip.ThrowAllIn ());
					}
				}
			}
			if (pl != null)
			{
				pl.SetTurn (false, 20f);
				if (namePlayerDangDanh.ToLower ().Equals (AppConfig.ClientConfig.UserInfo.UNAME.ToLower ()))
				{
					SetActiveButton (false, false, false);
					messagePanel.SetActive (false);
					message.text = string.Empty;
				}
			}

			// The turn moves on only while a hand is in progress.
			if (isPlaying)
			{
				PlayersViewScript plnext = GetPlayerViewWithName (nameNextPlayer);
				if (plnext != null)
				{
					plnext.SetTurn (true, 25f);
					if (nameNextPlayer.ToLower ().Equals (AppConfig.ClientConfig.UserInfo.UNAME.ToLower ()))
					{
						DisplayMessageMucCuoc (plnext);
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}


	/// <summary>
	/// Let need be the top bet minus this seat's currAg. If money is at most need, only Theo and
	/// pass are offered, with an all-in prompt. Otherwise all three buttons are shown, with need in
	/// the text when it is positive. Example: top 500, currAg 200, money 1000 gives need 300 on
	/// both the message and the Theo button.
	/// </summary>
	void DisplayMessageMucCuoc (PlayersViewScript pl)
	{
		if (pl.money <= mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg)
		{
			SetActiveButton (true, false, true, false);
			messagePanel.SetActive (true);
			message.text = AppConfig.ClientConfig.Language.GetText ("ingame_tat_tay") + "?";
		}
		else
		{
			SetActiveButton (true, true, true, false);
			messagePanel.SetActive (true);
			if (mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg > 0)
			{
				int mucCuocTiepTheo = (mucCuocHientai - pl.GetComponent<PlayerPokerDisplay>().currAg);
				message.text = AppConfig.ClientConfig.Language.GetText ("ingame_theo_message") + mucCuocTiepTheo + "?";
				theoTxt.text = AppConfig.ClientConfig.Language.GetText ("ingame_theo") + " $" + MoneyHelper.FormatMoneyNormal (mucCuocTiepTheo);
			}
			else
			{
				message.text = AppConfig.ClientConfig.Language.GetText ("ingame_theo_hay_to");
				theoTxt.text = AppConfig.ClientConfig.Language.GetText ("ingame_theo");
			}
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleLatBaiLen (params object[] param)
	{
	}

	//===========================================================================================
	// CÁC HIỆU ỨNG KHÁC
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void HandleChatTrongGame (params object[] param)
	{
		// param: sender, receiver, text, action. Text shows a bubble and is saved to history.
		// Actions *f1 to *f7 animate from sender to receiver and are not saved. Any other action
		// is shown as an emotion and saved. ON_CHAT is posted only when the sender is seated.
		string namePlayer = (string)param [0];
		string nameReceive = (string)param [1];
		string text = (string)param [2];
		string action = (string)param [3];
		PlayersViewScript pl = GetPlayerViewWithName (namePlayer);
		if (pl != null)
		{
			if (!string.IsNullOrEmpty (text))
			{
				pl.SetChat (text);
				GameControl.instance.SaveHistoryChat (namePlayer, text, string.Empty, 0);
			}
			else if (action.Equals ("*f1") || action.Equals ("*f2") || action.Equals ("*f3") || action.Equals ("*f4") ||
						 action.Equals ("*f5") || action.Equals ("*f6") ||
						 action.Equals ("*f7"))
			{ // neu action hành động thì code
				PlayersViewScript plView = GetPlayerViewWithName (nameReceive);
				if (plView != null)
				{
					GameControl.instance.GenChatAction (pl.transform, plView.transform, action, objItemChatAction);
				}
			}
			else
			{
				pl.SetChatEmotion (action);
				GameControl.instance.SaveHistoryChat (namePlayer, string.Empty, action, 0);
			}
			EventDispatcherExtendsion.postEvent (this, EventID.ON_CHAT);
		}
	}

	//=========================
	// CÁC HÀM CHUNG
	public void HideChatActionInPlayer ()
	{
		for (int i = 0; i < listPlayersView.Count; i++)
		{
			listPlayersView [i].HideChatAction ();
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void KetThucGameRoiGameMoiThoi (params object[] param)
	{
		List<DataPlayer> listPlayers = (List<DataPlayer>)param [0];
		StartCoroutine (KetThucGameHieuUng (listPlayers));
	}

	/// <summary>
	/// The pot is taken and zeroed, then sent to the dealer. Winners, or every seat on a draw, get
	/// the chips. Results are shown, balances are counted up, and after 0.5 s isPlaying clears.
	/// </summary>
	IEnumerator KetThucGameHieuUng (List<DataPlayer> listPlayers)
	{
		int potTotal = totalAg;
		totalAg = 0;
		yield return BetChipInTable.instance.ThrowChipToDealer(potTotal);

		// Stays true when every seated player's tienBiTru is 0, or when no listed player is
		// seated. For example, 0 and 0 is a draw, while 200 and -200 makes only the first player a
		// winner.
		bool hoabai = true; // nếu tất cả trừ tiền về 0 là hòa bài 
		List<Transform> listWiner = new List<Transform> ();
		for (int i = 0; i < listPlayers.Count; i++)
		{
			PlayersViewScript pls = GetPlayerViewWithName (listPlayers [i].displayName);
			if (pls != null && listPlayers [i].tienBiTru != 0)
			{
				hoabai = false;
				break;
			}
		}

		for (int i = 0; i < listPlayers.Count; i++)
		{
			PlayersViewScript pl = GetPlayerViewWithName (listPlayers [i].displayName);
			if (pl != null)
			{
				// Sets the shown balance now; SetTienSmooth later counts the display from pl.money
				// to moneyChip.
				pl.SetTien (listPlayers [i].moneyChip);

				string win_type = TypeCardLieng.GetWinType (listPlayers [i].cards);

				if (listPlayers [i].tienBiTru > 0)
				{
					listWiner.Add (pl.gameObject.transform);
				}

				if (hoabai)
				{
					win_type = AppConfig.ClientConfig.Language.GetText ("poker_hoa_bai");
					listWiner.Add (pl.gameObject.transform);
				}

				pl.GetComponent<PlayerPokerDisplay> ().DisplayWinType (win_type);
				pl.SetTurn (false, 20f);
				if (pl.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME))
				{
					string temp = win_type;
					// The local balance in UserInfo is updated, and the message panel shows the
					// win type unless it is empty.
					AppConfig.ClientConfig.UserInfo.CASH_SILVER = listPlayers [i].moneyChip;
					if (temp != string.Empty)
					{
						messagePanel.SetActive (true);
					}
					else
					{
						messagePanel.SetActive (false);
					}
					message.text = temp;
				}
				else if (pl.GetComponent<PlayerPokerDisplay> ().myStt != PlayerPokerDisplay.BetStatus.UP_BAI)
				{
					pl.CardHand.SetCardKhiKetThucGamePoker (listPlayers [i].cards, 0.1f);
				}
				else
				{
					pl.GetComponent<PlayerPokerDisplay> ().DisplayWinType (AppConfig.ClientConfig.Language.GetText ("lieng_lose"));
				}
			}
		}

		if (listWiner.Count > 0)
		{
			BetChipInTable.instance.MoveToWiner (listWiner);
		}

		yield return new WaitForSeconds (BetChipInTable.instance.totalWaitTime);

		for (int i = 0; i < listPlayers.Count; i++)
		{
			// GetPlayerViewWithName can return null here when a player has left during the
			// animation, and that player is skipped.
			PlayersViewScript pl = GetPlayerViewWithName (listPlayers [i].displayName);
			if (pl == null)
			{
				continue;
			}
			pl.HienTienVaHieuUngKhiKetThucGame(listPlayers[i].tienBiTru);
			StartCoroutine (SetTienSmooth (pl, (int)listPlayers [i].moneyChip));
		}

		yield return new WaitForSeconds (0.5f);

		// Clearing isPlaying releases every coroutine waiting on it: queued removals, late joins,
		// delayed payouts and a pending exit.
		isPlaying = false;
		SetActiveButton (false, false, false);
		Invoke ("DisableBetPanelPlayer", 5f);
	}

	/// <summary>
	/// pl.money takes the target at once, and the display then steps there every 0.05 s. The step
	/// is a tenth of the gap, at least 1, signed toward the target. Example: 1000 to 1250 steps by
	/// 25 over ten ticks. 1000 to 1255 rounds 25.5 to 26 and passes the target, and the final
	/// SetTien corrects it to 1255.
	/// </summary>
	IEnumerator SetTienSmooth (PlayersViewScript pl, int moneyTarget, float delay = 0f)
	{
		yield return new WaitForSeconds (delay);
		float offSet = Mathf.Abs ((float)pl.money - (float)moneyTarget);
		float percent = offSet / 10f;
		if (percent < 1f)
		{
			percent = 1f;
		}
		if (moneyTarget < pl.money)
		{
			percent *= -1f;
		}
		// The start value is captured before pl.money is overwritten, so other code reading
		// pl.money during the count sees the target.
		int temp = (int)pl.money;
		pl.money = moneyTarget;
		while ((temp < moneyTarget && percent > 0f) || (temp > moneyTarget && percent < 0f))
		{
			yield return new WaitForSeconds (0.05f);
			temp += Mathf.RoundToInt (percent);
			pl.SetTien (temp);
		}
		pl.SetTien (moneyTarget);
	}

	private void SetActiveCardHand ()
	{
		for (int i = 0; i < listPlayersView.Count; i++)
		{
			listPlayersView [i].SetActiveCardHand ();
		}
		View.HighLightViewScript.Instance.SetVisibleHighLight (false);
	}

	/// <summary>
	/// Takes the blind from both the shown and the stored balance, shows it as this seat's bet and
	/// marks THEO.
	/// </summary>
	private void DisplayBlind (PlayersViewScript plw, int betMoney)
	{
		plw.SetTien (plw.money - betMoney);
		plw.money -= betMoney;

		PlayerPokerDisplay plspoker = plw.GetComponent<PlayerPokerDisplay> ();
		plspoker.DisPlayMoneyBet (betMoney, betMoney);
		plspoker.DisplayStatusBet (PlayerPokerDisplay.BetStatus.THEO);
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void LeaveTable (params object[] param)
	{
		// param[0] is a player name, or the table ID as text. For the local player or the table,
		// listeners are detached, the controller stops and the scene change is scheduled. For
		// another player, the seat is queued for removal.
		string nameConfirm = (string)param [0];
		if (nameConfirm.Equals (AppConfig.ClientConfig.UserInfo.UNAME) || nameConfirm.Equals (AppConfig.GameConfig.TableID.ToString ()))
		{
			Debug.LogError ("nhan lenh thoat" + nameConfirm);
			Debug.LogError ("bat dau ngat ket noi");
			GameControl.instance.cubeia.SetDataListenerServiceInGame (null);
			GameControl.instance.cubeia.SetDataListenerGameTransportInGame (null);
			GameControl.instance.cubeia.SetDataListenerLeaveTableInGame (null);
			Controller.StopController ();
			// With listeners detached no hand end can arrive, so the hand is treated as over.
			isPlaying = false;
			Invoke ("DelayOutTable", 1.5f);
		}
		else
		{
			PlayersViewScript pl = GetPlayerViewWithName (nameConfirm);
			if (pl != null)
			{ // phải nhận được thì không thể thoát cho tới khi xong việc
				listThangThoatBan.Add (pl);
				CancelInvoke ("ThoatBanDelay"); // tại vì nếu thoát liên tục, đang là ngắt ngay lập tức mà lại chưa ngắt được
			}
			// During a hand the removal is rescheduled 3.5 s ahead, and IEThoatBan still waits for
			// isPlaying to clear.
			if (isPlaying)
			{
				Invoke ("ThoatBanDelay", 3.5f);
			}
			else
			{
				ThoatBanDelay ();
			}
		}
	}

	/// <summary>
	/// Wraps the coroutine so that Invoke, which works by method name, can start it.
	/// </summary>
	private void ThoatBanDelay ()
	{
		
		StartCoroutine (IEThoatBan ());
	}

	/// <summary>
	/// Each queued seat scales out and is removed from listPlayersView at once, so the re-seat run
	/// in its callback sees the list without it.
	/// </summary>
	IEnumerator IEThoatBan ()
	{
		yield return new WaitUntil (() => !isPlaying);
		Debug.LogError("bat dau thoat ban: "+Time.time+"dang choi: "+isPlaying+"so thang thoat:"+listThangThoatBan.Count);
		for (int i = 0; i < listThangThoatBan.Count; i++)
		{
			PlayersViewScript pl = listThangThoatBan [i];
			StartCoroutine (GameControl.instance.ScalePlayerVeKhong (pl.gameObject, () =>
			{
				GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, true, null);
			}));
			listPlayersView.Remove (pl);
		}
		listThangThoatBan.Clear ();
	}

	/// <summary>
	/// Cancels other pending invokes of itself so one exit sequence runs.
	/// </summary>
	private void DelayOutTable ()
	{
		CancelInvoke ("DelayOutTable");
		StartCoroutine (DelayOutTableWait ());
	}

	IEnumerator DelayOutTableWait ()
	{
		// When reached through LeaveTable, isPlaying is already false, so the 0.5 s branch runs.
		if (isPlaying && !isDangXem)
		{
			yield return new WaitUntil (() => !isPlaying);
			yield return new WaitForSeconds (1.5f);
		}
		else
		{
			yield return new WaitForSeconds (0.5f);
		}
		if (!IsThoatBan)
		{
			IsThoatBan = true;
			PopupAndLoadingScript.instance.messageSytem.onHide ();
			PopupAndLoadingScript.instance.ShowLoading ();
			LoadAssetBundle.LoadScene ("room", "room", null);
		}
	}

	/// <summary>
	/// Linear, case-sensitive search that returns the first seat whose name matches, or null. A
	/// null name throws NullReferenceException.
	/// </summary>
	private PlayersViewScript GetPlayerViewWithName (string name_player)
	{
		for (int i = 0; i < listPlayersView.Count; i++)
		{
			if (name_player.Equals (listPlayersView [i].GetNamePlayer ()))
			{
				return listPlayersView [i];
			}
		}
		return null;
	}

	//========================
	// CÁC HÀM KHI SETACTIVE VÀ CLICK GIAO DIỆN

	public void ClickInvite ()
	{
		Controller.OnHandleUIEvent ("InviteRequest");
	}

	/// <summary>
	/// Leaving is offered only outside a hand or while in the isDangXem state. The condition is
	/// checked again in the confirm callback because the state can change while the popup is open.
	/// </summary>
	public void Back ()
	{
		if (!isPlaying || isDangXem)
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("popup_quittable"), delegate
			{
				if (!isPlaying || isDangXem)
				{
					Controller.OnHandleUIEvent ("LeaveTableRequest");
				}
				else
				{
					PopupAndLoadingScript.instance.messageSytem.OnShow ("Bàn đang chơi. Bạn không thể thoát bàn!");
				}
			});
		}
		else
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow ("Bàn đang chơi. Bạn không thể thoát bàn!");
		}
	}

	public void ClickSetting ()
	{
		LoadAssetBundle.LoadScene ("setting", "setting");
	}

	public void ClickChat ()
	{
		LoadAssetBundle.LoadScene ("chat", "chat");
	}

	public void ClickTheo ()
	{
		Controller.OnHandleUIEvent ("TheoRequest");
	}

	/// <summary>
	/// Opens the bet panel with labels at 0, 25, 50, 75 and 100% of money. The division comes
	/// first, so 1234 gives 300, 600, 900 and 1234. The local seat must be listed.
	/// </summary>
	public void ClickTo ()
	{
		betPanel.SetActive (true);

		long money = GetPlayerViewWithName (AppConfig.ClientConfig.UserInfo.UNAME).money;
		moneyBetTexts [0].text = "$ 0";
		moneyBetTexts [1].text = "$ " + money / 100 * 25;
		moneyBetTexts [2].text = "$ " + money / 100 * 50;
		moneyBetTexts [3].text = "$ " + money / 100 * 75;
		moneyBetTexts [4].text = "$ " + money;
		betSlider.maxValue = money;
		betSlider.value = 0;
	}

	/// <summary>
	/// The slider value is rounded. Zero does nothing and leaves the panel open. A value at or
	/// above the local balance sends CuocAllRequest; anything else sends ToRequest with the amount.
	/// </summary>
	public void ClickXacNhan ()
	{
		int muccuocTo = Mathf.RoundToInt (betSlider.value);
		if (muccuocTo <= 0)
		{
			return;
		}
		if (muccuocTo >= GetPlayerViewWithName (AppConfig.ClientConfig.UserInfo.UNAME).money)
		{
			Controller.OnHandleUIEvent ("CuocAllRequest");
		}
		else
		{
			Controller.OnHandleUIEvent ("ToRequest", muccuocTo);
		}
		betPanel.SetActive (false);
	}

	/// <summary>
	/// Adds one TableBet, clamped to the slider maximum; TableBet 100, value 950 and maximum 1000
	/// give 1000.
	/// </summary>
	public void ClickAddBetBtn ()
	{
		int tempMoney = Mathf.RoundToInt (betSlider.value) + System.Convert.ToInt32 (AppConfig.GameConfig.TableBet);
		if (tempMoney > Mathf.RoundToInt (betSlider.maxValue))
		{
			tempMoney = Mathf.RoundToInt (betSlider.maxValue);
		}
		betSlider.value = tempMoney;
	}

	/// <summary>
	/// Removes one TableBet, clamped at zero.
	/// </summary>
	public void ClickSubBetBtn ()
	{
		int tempMoney = Mathf.RoundToInt (betSlider.value) - System.Convert.ToInt32 (AppConfig.GameConfig.TableBet);
		if (tempMoney < 0)
		{
			tempMoney = 0;
		}
		betSlider.value = tempMoney;
	}

	public void ClickUpBai ()
	{
		Controller.OnHandleUIEvent ("UpBaiRequest");
	}

	public void UpdateTextSlider ()
	{
		betSliderText.text = "$ " + MoneyHelper.FormatMoneyNormal ((int)betSlider.value);
		betHientaiText.text = "$ " + MoneyHelper.FormatMoneyNormal ((int)betSlider.value);
		int mucCuocPlayerChinh = 0;
		PlayersViewScript pl = GetPlayerViewWithName (AppConfig.ClientConfig.UserInfo.UNAME);
		if (pl != null)
		{
			mucCuocPlayerChinh = pl.GetComponent<PlayerPokerDisplay> ().currAg;
		}
		// The total shown is the slider plus whichever is larger, the top bet or the local currAg.
		// For example, top 500, own 200 and slider 300 show 800.
		if (mucCuocHientai > mucCuocPlayerChinh)
		{
			currAgBetText.text = "$ " + MoneyHelper.FormatMoneyNormal ((int)betSlider.value + mucCuocHientai);
		}
		else
		{
			currAgBetText.text = "$ " + MoneyHelper.FormatMoneyNormal ((int)betSlider.value + mucCuocPlayerChinh);
		}
	}

	/// <summary>
	/// isSliderBet defaults to false, so most calls also hide the bet panel. The panel is toggled
	/// only when betSlider is assigned.
	/// </summary>
	public void SetActiveButton (bool isTheo, bool isTo, bool isBoLuot, bool isSliderBet = false)
	{
		if (objTheo != null)
		{
			objTheo.SetActive (isTheo);
		}
		if (objTo != null)
		{
			objTo.SetActive (isTo);
		}
		if (objBoLuot != null)
		{
			objBoLuot.SetActive (isBoLuot);
		}
		if (betSlider != null)
		{
			betPanel.SetActive (isSliderBet);
		}
	}

	/// <summary>
	/// Reads the master flag of the local seat, which must be listed.
	/// </summary>
	public bool GettShowKick () // show nút kick người chơi
	{
		return GetPlayerViewWithName (AppConfig.ClientConfig.UserInfo.UNAME).isMaster;
	}

	//==================================
	// hiệu ứng đổi bàn
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void WaitConnectToLeaveTable (params object[] param)
	{
		// When connected, the leave request is sent and the counter reset. Otherwise a connect is
		// attempted and re-checked one second later, up to 4 times. On the next failure the
		// counter resets, loading hides, and a retry popup can restart the cycle.
		if (GameControl.instance.cubeia.isConnected ())
		{
			Controller.OnHandleUIEvent ("LeaveTableRequest");
			countWaitToLeaveTable = 0;
		}
		else
		{
			if (countWaitToLeaveTable < 4)
			{
				GameControl.instance.cubeia.Connect (AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
				countWaitToLeaveTable++;
				StartCoroutine (WaitConnect ());
			}
			else
			{
				StopCoroutine (WaitConnect ());
				countWaitToLeaveTable = 0;
				PopupAndLoadingScript.instance.HideLoading ();
				if (PopupAndLoadingScript.instance.messageSytem != null)
				{
					PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("reconect_retry"), delegate
					{
						StartCoroutine (WaitConnect ());
					});
				}
				return;
			}
		}
	}

	IEnumerator WaitConnect ()
	{
		yield return new WaitForSeconds (1f);
		// Called with no arguments; params supplies an empty array.
		WaitConnectToLeaveTable ();
	}

	//===============================
	// hiệu ứng thắng khi load chậm
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void NhanTienTuSV (params object[] param)
	{
		// param[0] is the name and param[1] a boxed long amount, added to that seat's balance once
		// no hand is in progress.
		StartCoroutine (NhanTienTuSeverDelay (param));
	}

	IEnumerator NhanTienTuSeverDelay (object[] param)
	{
		yield return new WaitUntil (() => !isPlaying);
		yield return new WaitForSeconds (1f); // doi mot chut cong tiên nếu ván bài diễn ra quá nhanh
		PlayersViewScript pl = GetPlayerViewWithName ((string)param [0]);
		long m = (long)param [1];
		if (pl != null)
		{
			m += pl.money;
			pl.money = m;
			pl.SetTien (m);
		}
	}

	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void ShowUpVip(params object[] param)
	{
		// Sets the local seat's VIP to 1 and shows the upgrade popup.
		GetPlayerViewWithName (AppConfig.ClientConfig.UserInfo.UNAME).SetVip (1);
		PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("popup_msg_up_vip"));
	}

	//=========================
	// hiệu ứng khi chuyển đổi bàn
	[HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	private void ChangeBetTable (params object[] param)
	{
		// The current TableID is kept and only the bet changes. Every seat becomes not ready, and
		// only the master stays playing.
		long bettable = (long)param [0];
		SetInfoTable (AppConfig.GameConfig.TableID, bettable);
		for (int i = 0; i < listPlayersView.Count; i++)
		{
			listPlayersView[i].SetPlaying (listPlayersView[i].isMaster);
			listPlayersView[i].SetReady (false);
		}
		PopupAndLoadingScript.instance.toast.showToast (string.Format (AppConfig.ClientConfig.Language.GetText ("change_bet_table"), bettable));
		GameControl.instance.UnloadScene ("change_bet");
	}
}
