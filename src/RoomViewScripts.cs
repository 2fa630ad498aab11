/*
 * Runs the room screen for the current game. After one frame it unloads the lobby, game and sub
 * scenes, fills the money, mail and title labels, shows or hides buttons and the solo toggle by
 * game id, and then builds the bet grid. The bet list comes from the cache in GameControl or, when
 * that is empty, from a controller request. Methods tagged HandleUpdateEvent receive their
 * arguments as an object array, so each one casts by position. Picking a bet checks the network,
 * the connection and the player's money before the controller sends the request. All shared state
 * sits in the AppConfig and GameControl singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Us.Mobile.CoreBase;
using UnityEngine.UI;
using Us.Mobile.Utilites;
using DG.Tweening;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class RoomViewScripts : BaseAppScript
{
	/// <summary>
	/// Set in InitGameScriptInAwake, so other scripts can reach this screen; the last instance to
	/// wake overwrites it.
	/// </summary>
	public static RoomViewScripts instance;
	[SerializeField] GameObject img_chip;
	[SerializeField] GameObject img_gold;
	[SerializeField] Transform parent_Bet;

	[SerializeField] Text txt_chip;
	[SerializeField] Text txt_gold;
	[SerializeField] Text txt_game_name;

	[SerializeField] GameObject objSearchTableTheoId;
	[SerializeField] InputField inputIdTable;
	[SerializeField] Text txt_num_mail;
	[SerializeField] GameObject objNumberMailBanh;

	/// <summary>
	/// The bet object that was clicked. OnClickBet sets it only once the connection and network
	/// checks pass, and RunEffect reads it.
	/// </summary>
	private GameObject itemBetSelect;
	[SerializeField] GameObject btn_caothu;
	[SerializeField] GameObject btn_hu;
	[SerializeField] Toggle tg_solo;
	protected override void InitGameScriptInAwake()
	{
		base.InitGameScriptInAwake();
		instance = this;
	}

	protected override Interface.IController CreateController()
	{
		return new RoomController(this);
	}

	protected override void InitGameScriptInStart()
	{
		base.InitGameScriptInStart();

		StartCoroutine(Init());
	}
	IEnumerator Init()
	{
		// Waiting until the end of the frame puts unloading and setup after the first frame of
		// this scene.
		yield return new WaitForEndOfFrame();

		GameControl.instance.UnloadScene("lobby");
		GameControl.instance.UnloadGameScene();
		GameControl.instance.UnloadSubScene();

		StartCoroutine(CallSetInfo());
		StartCoroutine(CallUpdateSoMailConLaiTrongNganHang());
		// CURRENT_GAME_ID is a string, so the id is compared with the number's string form.
		if (AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID.Equals(8013.ToString())
			|| AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID.Equals(8027.ToString()))
        {
			btn_caothu.SetActive(false);
		}

		btn_hu.SetActive(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID.Equals(8004.ToString()));

		PopupAndLoadingScript.instance.SetPositionAlert(120);

		AppConfig.GameConfig.NUM_USER = 0;

        // The solo toggle appears only for games 8005 and 8012. Each restores its own saved
        // choice, and OnClickBet writes the choice back into the same field.
        if (AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID.Equals(8005.ToString()))
        {
			tg_solo.gameObject.SetActive(true);
			tg_solo.isOn = AppConfig.ClientConfig.UserInfo.TYPE_PLAY_GAME_TLMN == 1;
        }
		else if (AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID.Equals(8012.ToString()))
        {
			tg_solo.gameObject.SetActive(true);
			tg_solo.isOn = AppConfig.ClientConfig.UserInfo.TYPE_PLAY_GAME_SAM == 1;
		}
        else
        {
			tg_solo.gameObject.SetActive(false);
		}

		StartCoroutine(GetListBet());
	}
	IEnumerator GetListBet()
	{
		yield return new WaitForEndOfFrame();
		PopupAndLoadingScript.instance.ShowLoading();
		// A non-empty cache is laid out at once. Otherwise the controller is asked for the list,
		// and the loading popup shown here stays up until InitBet or setInfo hides it.
		if (GameControl.instance.lItemBet.Count > 0)
		{
			LoadListBet(GameControl.instance.lItemBet);
			yield return null;
		}
		else
		{
			Controller.OnHandleUIEvent("SendSelectGame");
		}
	}
	IEnumerator CallSetInfo()
	{
		yield return new WaitForEndOfFrame();
		setInfo();
	}
	public void setInfo()
	{
		UpdateUIMoney();
		SetTextNumMail();
		string name;
		// TryGetValue leaves name null when the id is missing, so the title label keeps its
		// current text.
		AppConfig.GameConfig.ListGameName.TryGetValue(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID, out name);
		if (!string.IsNullOrEmpty(name))
		{
			txt_game_name.text = name;
		}
		PopupAndLoadingScript.instance.HideLoading();
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void UpdateInfo(params object[] parameters)
	{
		UpdateUIMoney();
	}

	public void UpdateUIMoney()
	{
		txt_chip.text = MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
	}

	public void SetTextNumMail()
	{
		// The badge's parent object is hidden whenever NUM_MAIL is zero or negative.
		if (AppConfig.GameConfig.NUM_MAIL > 0)
		{
			txt_num_mail.transform.parent.gameObject.SetActive(true);
			txt_num_mail.text = AppConfig.GameConfig.NUM_MAIL + "";
		}
		else
		{
			txt_num_mail.transform.parent.gameObject.SetActive(false);
		}
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void LoadListBet(params object[] paramster)
	{
		// The bets are sorted ascending by Mark into a copy, and the shared list is cleared and
		// refilled in place. Other code reads that same list object afterwards.
		List<ItemBet> lTemp = new List<ItemBet>();
		lTemp.AddRange(GameControl.instance.lItemBet.OrderBy(x => x.Mark).ToList());

		GameControl.instance.lItemBet.Clear();

		// With more than 8 bets the four cheapest come first, then every bet above sorted index 7,
		// then indices 4 to 7. For example, 10 bets give the order 0,1,2,3,8,9,4,5,6,7. Eight or
		// fewer bets keep plain sorted order.
		if (lTemp.Count > 8)
		{
			int j = 1;
			for (int i = 0; i <= lTemp.Count / 2; i++)
			{
				if (i < 4)
				{
					GameControl.instance.lItemBet.Add(lTemp[i]);
				}
				else
				{
					GameControl.instance.lItemBet.Add(lTemp[7 + j]);
					j++;
				}
			}

			int l = j;
			for (int k = 4; k <= lTemp.Count - j; k++)
			{
				if (k < 8)
				{
					GameControl.instance.lItemBet.Add(lTemp[k]);
				}
				else
				{
					GameControl.instance.lItemBet.Add(lTemp[7 + l]);
					l++;
				}
			}
		}
		else
		{
			GameControl.instance.lItemBet.AddRange(lTemp);
		}

		// For XOCDIA and MINIDICE, the first bet in list order whose Mark is below the cash gets
		// the hint.
		if (int.Parse(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID) == AppConfig.DefineGameID.XOCDIA 
			|| int.Parse(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID) == AppConfig.DefineGameID.MINIDICE)
		{
			for (int i = 0; i < GameControl.instance.lItemBet.Count; i++)
			{
				if (GameControl.instance.lItemBet[i].Mark < AppConfig.ClientConfig.UserInfo.CASH_SILVER)
				{
					GameControl.instance.lItemBet[i].IsHint = true;
					break;
				}
			}
		}
		else
		{
			// For other games the scan runs from the end, and the last bet in list order with Mark
			// times 20 at or below the cash gets the hint. With cash 1000, that means a Mark of 50
			// or less.
			for (int i = GameControl.instance.lItemBet.Count - 1; i >= 0; i--)
			{
				if (GameControl.instance.lItemBet[i].Mark * 20 <= AppConfig.ClientConfig.UserInfo.CASH_SILVER)
				{
					GameControl.instance.lItemBet[i].IsHint = true;
					break;
				}
			}
		}

		// After the first asset-bundle load the prefab is cached on PopupAndLoadingScript, so
		// later calls skip the load.
		if (PopupAndLoadingScript.instance.objItemBet == null)
		{
			LoadAssetBundle.LoadPrefab("prefabs", "ItemBet", delegate (GameObject objPre)
			{
				PopupAndLoadingScript.instance.objItemBet = objPre;
				StartCoroutine(InitBet(objPre));
			});

		}
		else
		{
			StartCoroutine(InitBet(PopupAndLoadingScript.instance.objItemBet));
		}
	}

	IEnumerator InitBet(GameObject objPre)
	{
		yield return new WaitForEndOfFrame();

		// On the first build, one item is created per bet at zero scale. Each item then grows to
		// full size over 0.2 s, with a 0.05 s gap between items.
		if (parent_Bet.childCount <= 0)
		{
			List<GameObject> llll = new List<GameObject>();
			for (int i = 0; i < GameControl.instance.lItemBet.Count; i++)
			{
				GameObject item = GameObject.Instantiate(objPre) as GameObject;
				item.SetActive(true);
				item.transform.SetParent(parent_Bet);
				item.transform.localScale = Vector3.zero;
				llll.Add(item);
			}
			for (int j = 0; j < llll.Count; j++)
			{
				if (j < GameControl.instance.lItemBet.Count)
				{
					ItemBetUI it = llll[j].GetComponent<ItemBetUI>();
					it.itemBet = GameControl.instance.lItemBet[j];
					it.setUI();
					it.transform.DOScale(1, 0.2f);
					yield return new WaitForSeconds(0.05f);
				}
			}
		}
		else
		{
			// On a rebuild the existing children are reused and any child beyond the list length
			// is hidden. No new items are created in this branch.
			for (int i = 0; i < parent_Bet.childCount; i++)
			{
				GameObject obj = parent_Bet.GetChild(i).gameObject;
				if (i < GameControl.instance.lItemBet.Count)
				{
					obj.SetActive(true);
					ItemBetUI it = obj.GetComponent<ItemBetUI>();
					it.itemBet = GameControl.instance.lItemBet[i];
					it.setUI();

					yield return new WaitForSeconds(0.05f);
				}
				else
				{
					obj.SetActive(false);
				}
			}
		}

		// The template is deactivated, but the copies stay visible because each one was activated
		// explicitly when it was created.
		objPre.SetActive(false);

		PopupAndLoadingScript.instance.HideLoading();
	}

	void UpdateItemBet(GameObject obj, int index)
	{
		// A null object or an index past the list end is ignored. The scale-in delay is index
		// times 0.05 s, so index 3 starts after 0.15 s.
		if (obj != null&& index < GameControl.instance.lItemBet.Count)
		{
			obj.name = index + "";
			ItemBetUI it = obj.GetComponent<ItemBetUI>();
			it.itemBet = GameControl.instance.lItemBet[index];
			it.setUI();

			it.transform.DOScale(1, 0.2f).SetDelay(index * 0.05f);
		}
	}

	void ClearBet()
	{
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void UpdateMoney(params object[] parameters)
	{
		// parameters[0] must be a boxed long, or the cast throws. Only a positive amount is added
		// to the cash and announced; the label is refreshed in every case.
		long money = (long)parameters[0];
		if (money > 0)
		{
			AppConfig.ClientConfig.UserInfo.CASH_SILVER += money;
			
			if (BanhViewScript.instance != null)
			{
				BanhViewScript.instance.UpdateItemNhanGold();
			}

			PopupAndLoadingScript.instance.messageSytem.OnShow(string.Format(AppConfig.ClientConfig.Language.GetText("popup_nhan_tien"), MoneyHelper.FormatMoneyNormal(money)));
		}

		txt_chip.text = MoneyHelper.FormatMoneyNormal(AppConfig.ClientConfig.UserInfo.CASH_SILVER);
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void UpdateName(params object[] parameters)
	{
		string name = (string)parameters[0];
		// The success message and the stored name change only when the new name differs from
		// UNAME.
		if (!name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_doiten_thanhcong"));
			AppConfig.ClientConfig.UserInfo.UNAME = name;
		}
		PopupAndLoadingScript.instance.HideLoading();
	}

	public void OnClickBet(GameObject obj)
	{
		// While offline, the popup's callback reruns this method and the reconnect counter is
		// reset.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupAndLoadingScript.instance.HideLoading();
			PopupAndLoadingScript.instance.messageSytem.OnShow2(AppConfig.ClientConfig.Language.GetText("reconect_disconnect"), delegate
			{
				OnClickBet(obj);
			});
			countReconnect1 = 0;
			return;
		}

		// When disconnected, each call starts a connect and then IEWaitConnect calls this method
		// again after 1 s. The counter therefore rises on each pass until the connection is up or
		// four attempts have run, and then the retry popup is shown.
		if (!GameControl.instance.cubeia.isConnected())
		{
			if (countReconnect1 < 4)
			{
				GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
				StartCoroutine(IEWaitConnect(obj));
				countReconnect1++;
			}
			else
			{
				StopCoroutine(IEWaitConnect(obj));
				countReconnect1 = 0;
				if (PopupAndLoadingScript.instance.messageSytem != null)
				{
					PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("reconect_retry"), delegate
					{
						StartCoroutine(IEWaitConnect(obj));
					});
				}
			}
			return;
		}

		// Once connected the counter is cleared, so a later drop gets four fresh attempts.
		countReconnect1 = 0;

		itemBetSelect = null;
		itemBetSelect = obj;

		// Entering needs cash of at least ten times the bet's Mark; for example, a Mark of 500
		// needs 5000.
		if (AppConfig.ClientConfig.UserInfo.CASH_SILVER < (itemBetSelect.GetComponent<ItemBetUI>().itemBet.Mark * 10))
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_emty_money"));
			return;
		}

		// The play type defaults to 0, and only games 8005 and 8012 take it from the solo toggle.
		AppConfig.GameConfig.TYPE_PLAY_GAME = 0;

		PopupAndLoadingScript.instance.ShowLoading();

		if (AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID.Equals(8005.ToString()))
        {
			AppConfig.GameConfig.TYPE_PLAY_GAME = tg_solo.isOn ? 1 : 0;
			AppConfig.ClientConfig.UserInfo.TYPE_PLAY_GAME_TLMN = AppConfig.GameConfig.TYPE_PLAY_GAME;
		}
		else if (AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID.Equals(8012.ToString()))
        {
			AppConfig.GameConfig.TYPE_PLAY_GAME = tg_solo.isOn ? 1 : 0;
			AppConfig.ClientConfig.UserInfo.TYPE_PLAY_GAME_SAM = AppConfig.GameConfig.TYPE_PLAY_GAME;
		}
		
		RunEffect();
	}

	IEnumerator IEWaitConnect(GameObject obj)
	{
		yield return new WaitForSeconds(1.0f);
		OnClickBet(obj);
	}
	public void RunEffect()
	{
		// If no bet is selected, nothing is sent. Otherwise the selected ItemBet is passed through
		// SendSelectBetRequest to the controller.
		if (itemBetSelect != null)
		{
			ItemBetUI it = itemBetSelect.GetComponent<ItemBetUI>();
			SendSelectBetRequest(it.itemBet);
			PopupAndLoadingScript.instance.ShowLoading();
		}
	}
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void SendSelectBetRequest(params object[] parameters)
	{
		// parameters[0] must be an ItemBet, or the cast throws.
		ItemBet msg = (ItemBet)parameters[0];
		Controller.OnHandleUIEvent("SendSelectBetRequest", msg);
	}

	public void OnClickBack()
	{
		// The room and join-table listeners are cleared before the lobby loads.
		GameControl.instance.cubeia.SetDataListenerServiceRoom(null);
		GameControl.instance.cubeia.SetDataListenerJoinTableRoom(null);
		LoadAssetBundle.LoadScene("lobby", "lobby");
	}

	public void OnClickAddChip()
	{
		LoadAssetBundle.LoadScene("poaymoenoto", "poaymoenoto", delegate
		{
		});
	}

	public void OnClickAddGold()
	{
		LoadAssetBundle.LoadScene("poaymoenoto", "poaymoenoto", delegate
		{
		});
	}
	public void ClickCaoThu()
	{
		LoadAssetBundle.LoadScene("caothu", "caothu");
	}

	public void OnClickBanh()
	{
		// The callback runs after the scene loads and depends on BanhViewScript.instance being set
		// by that point.
		LoadAssetBundle.LoadScene("banh", "banh", delegate
		{
			StartCoroutine(BanhViewScript.instance.InitBanh());
		});
	}

	public void OnClickMail()
	{
		LoadAssetBundle.LoadScene("mail", "mail");
	}
	public void OnClickMenu()
	{
		LoadAssetBundle.LoadScene("setting", "setting");
	}
	/// <summary>
	/// Counts play-now attempts, including the 1 s retries from AgainSendPlayNowRequest. Calls 1 to
	/// 4 send a request, and the fifth shows popup_error_vao_ban and resets the count to 0.
	/// </summary>
	int coutPlayNow = 0;
	public void OnClickPlayNow()
	{
		coutPlayNow++;
		if (coutPlayNow >= 5)
		{
			coutPlayNow = 0;
			PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_error_vao_ban"));
		}
		else
		{
			Controller.OnHandleUIEvent("SendPlayNowRequest");
			PopupAndLoadingScript.instance.ShowLoading();
		}
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void AgainSendPlayNowRequest(params object[] parameters)
	{
		StartCoroutine(waitPlayNow());
	}
	IEnumerator waitPlayNow()
	{
		yield return new WaitForSeconds(1.0f);
		OnClickPlayNow();
	}


	int countReconnect1 = 0;


	/// <summary>
	/// TYPE_MONEY is 0 for chips and 1 for gold, and the matching image is shown.
	/// </summary>
	public void OnClickChip()
	{
		img_chip.SetActive(true);
		img_gold.SetActive(false);
		AppConfig.GameConfig.TYPE_MONEY = 0;
	}

	public void OnClickGold()
	{
		img_chip.SetActive(false);
		img_gold.SetActive(true);
		AppConfig.GameConfig.TYPE_MONEY = 1;
	}
	public void OnClickCreateTable()
	{
		LoadAssetBundle.LoadScene("create_table", "create_table");
	}

	public void OnClickHu()
	{
		PopupAndLoadingScript.instance.ShowLoading();
		// If the history scene is already loaded it is shown directly and loading is hidden.
		// Otherwise jackpot data is requested from the controller.
		if (SceneManager.GetSceneByName("history_hu").isLoaded)
		{
			LoadAssetBundle.LoadScene("history_hu", "history_hu", PopupAndLoadingScript.instance.HideLoading);
		}
		else
		{
			Controller.OnHandleUIEvent("SendJackPotRequest");
		}
	}
	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void ShowHistoryJackpot(params object[] para)
	{
		// para[0] must be an ItemJackPotData array, and it is handed to HistoryHuViewScript once
		// the scene has loaded.
		ItemJackPotData[] items = (ItemJackPotData[])para[0];

		LoadAssetBundle.LoadScene("history_hu", "history_hu", delegate ()
		{
			PopupAndLoadingScript.instance.HideLoading();
			HistoryHuViewScript.instance.JackPotHistory(items);
		});
	}
	bool isSearchTable;
	public void ClickOpenSearchTableTheoId()
	{
		// Each click flips the flag, which opens or closes the search panel.
		isSearchTable = !isSearchTable;
		if (isSearchTable)
		{
			objSearchTableTheoId.gameObject.SetActive(true);
		}
		else
		{
			objSearchTableTheoId.gameObject.SetActive(false);
		}
	}
	public void ClickSearchTableTheoId()
	{
		string TID = inputIdTable.text;
		// Empty input is ignored. After a search the flag is reset so that the next toggle click
		// opens the panel again.
		if (!string.IsNullOrEmpty(TID))
		{
			Controller.OnHandleUIEvent("SearchTableIdRequest", TID);
			objSearchTableTheoId.gameObject.SetActive(false);
			isSearchTable = false;
			PopupAndLoadingScript.instance.ShowLoading();
		}
	}

	IEnumerator CallUpdateSoMailConLaiTrongNganHang()
	{
		yield return new WaitForEndOfFrame();
		UpdateSoMailConLaiTrongNganHang();
	}
	public void UpdateSoMailConLaiTrongNganHang()
	{
		// The badge is shown only when at least one mail in the bank can still be claimed.
		int numberMailCanLayBanh = GameControl.instance.numberMailInBanh;
		if (numberMailCanLayBanh > 0)
		{
			objNumberMailBanh.SetActive(true);
		}
		else
		{
			objNumberMailBanh.SetActive(false);
		}
	}

	[HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
	void ShowInviteBox(params object[] para)
	{
		// The expected order is inviter name, tournament id, board name, table id and cash. Each
		// value is cast directly, so the boxed types must match.
		string invitorUN = (string)para[0];
		int tournamentID = (int)para[1];
		string tboardName = (string)para[2];
		int TID = (int)para[3];
		int cash = (int)para[4];

		// Invites show only when IsInvite is set. Accepting one sends the table id down the same
		// path as a manual search.
		if (AppConfig.SettingConfig.IsInvite)
		{
			PopupAndLoadingScript.instance.messageSytem.OnShowCancelAll(string.Format(AppConfig.ClientConfig.Language.GetText("popup_msg_invire"), invitorUN, cash), delegate
			{
				Controller.OnHandleUIEvent("SearchTableIdRequest", TID.ToString());
				PopupAndLoadingScript.instance.ShowLoading();
			});
		}
	}
}
