/*
 * Drives the table screen of a three-dice betting game. Handlers marked HandleUpdateEvent take
 * param arrays from MiniDiceController and update player views, chips on the bet slots, money and
 * history, while button clicks go back out as named requests through Controller.OnHandleUIEvent.
 * isStartGame gates every betting click; it turns on only after the start animations finish and
 * turns off when the result arrives. isPlaying defers leaving until a round ends. The local user's
 * bets build up in the current-round lists and are copied into the previous-round lists at game
 * end, which is what the re-bet button resends.
 */
using UnityEngine;
using System.Collections;
using System;
using Us.Mobile.CoreBase;
using Interface;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using Us.Mobile.Utilites;

public class MiniDiceViewScript : BaseAppScript {
  public List<PlayersViewScript> listPlayersView;
  /// <summary>
  /// Parallel lists of the local user's bets this round: the slot number and the amount of each
  /// bet, appended together in HandleDatCuaCuoc.
  /// </summary>
  List<int> CuaHienTai = new List<int> ();
  List<long> TienDatCuaHienTai = new List<long> ();

  /// <summary>
  /// Previous-round copies of the two lists above, filled in UpdateThongTinKhiKetThucGame and
  /// resent by OnClickDatLai.
  /// </summary>
  List<int> CuaVanTruoc = new List<int> ();
  List<long> TienDatCuaVanTruoc = new List<long> ();
  /// <summary>
  /// Every player object created in HandleVaoBanBinhThuong, handed to ScaleNhieuPlayer so they
  /// scale in together.
  /// </summary>
  List<GameObject> players = new List<GameObject> ();

  [SerializeField] Text idTableTxt;
  [SerializeField] Text muccuocTxt;

  [SerializeField] Text[] txt_money_dat_cuoc;

  [SerializeField] Transform[] tf_pos_player;

  [SerializeField] Transform objPanelPlayers;
  [SerializeField] TimeCountDown timeCountDown;

  [SerializeField] GameObject[] objMucCuocs;
  [SerializeField] GameObject[] objCuaCuoc;

  [SerializeField] XocAoLoi xocAoLoi;
  GameObject objPreChip;
  bool isStartGame;
  bool isLeaveTable;
  bool isPlaying;
  /// <summary>
  /// Allows one re-bet per round: cleared by OnClickDatLai, set again on round start, on cancel and
  /// on a mid-round join.
  /// </summary>
  bool isDatLai = true;

  [SerializeField] SkeletonGraphic[] skeletonAnimations;
  [SerializeField] GameObject bg_change_scene;
  IconChip currentMucCuoc;

  [SerializeField] Transform tf_parent_ls_text;
  [SerializeField] Transform tf_parent_ls_item;

  List<Text> listText = new List<Text> ();
  List<ItemHistoryMiniDice> listItemHis = new List<ItemHistoryMiniDice> ();
  /// <summary>
  /// Local y of the history strip before it is expanded; collapsing tweens back to it.
  /// </summary>
  float VT_Y = -140f;
  bool isShow;
  bool isMinhThoatBan = false;

  /// <summary>
  /// Chip objects created on the table this round, destroyed on the next round start or by
  /// ClearChipTrenBan.
  /// </summary>
  List<GameObject> listChipTrenBan = new List<GameObject> ();
  /// <summary>
  /// Local user's running total per bet slot, indexed like txt_money_dat_cuoc and objCuaCuoc; slots
  /// 6 and 7 are the two total-range slots.
  /// </summary>
  long[] TienCuocTheoCua = new long[8];

  protected override void InitGameScriptInAwake () {
    base.InitGameScriptInAwake ();
  }

  protected override IController CreateController () {
    return new MiniDiceController (this);
  }

  protected override void InitGameScriptInStart () {

    base.InitGameScriptInStart ();
    // Runs as a coroutine so it can wait for the end of a frame before the controller starts.
    StartCoroutine (waitInit ());
    GameControl.instance.historyChat.Clear ();
  }

  private void Update () {
    base.Update ();
  }
  IEnumerator waitInit () {
    GameControl.instance.UnloadScene ("login");
    GameControl.instance.UnloadScene ("room");
    GameControl.instance.UnloadSubScene ();
    if (!bg_change_scene.activeSelf) bg_change_scene.SetActive (true);
    // Scenes are unloaded and the background is shown one frame before the controller starts and
    // the buttons are wired.
    yield return new WaitForEndOfFrame ();

    Controller.StartController ();

    for (int i = 0; i < skeletonAnimations.Length; i++) {
      skeletonAnimations[i].gameObject.SetActive (false);
    }

    for (int i = 0; i < objMucCuocs.Length; i++) {
      // Copied into a per-iteration local so each listener captures its own object; capturing i
      // would give every lambda the final loop value.
      GameObject objTemp = objMucCuocs[i];
      objMucCuocs[i].GetComponent<UIButton> ()._onClick.AddListener (() => {
        ClickMucCuoc (objTemp);
      });
    }

    for (int i = 0; i < objCuaCuoc.Length; i++) {
      GameObject objTemp = objCuaCuoc[i];
      // Slot objects are named "1", "2", …; ClickCuaCuoc parses this name as the bet number it
      // sends.
      objCuaCuoc[i].name = (i + 1) + string.Empty;
      objTemp.GetComponent<Button> ().onClick.AddListener (() => {
        ClickCuaCuoc (objTemp);
      });
    }

    // The loaded template is kept inactive; HandleDatCuaCuoc clones and activates it. Until this
    // callback runs, objPreChip is null.
    LoadAssetBundle.LoadPrefab ("prefabs", "Chip", (GameObject objPre) => {
      objPreChip = objPre;
      objPreChip.SetActive (false);
    });
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleSetMucCuoc (params object[] param) {
    List<long> listMucCuoc = (List<long>) param[0];
    // Sorted ascending in place, so chip button i shows the i-th smallest amount, and the smallest
    // one is selected and enlarged by default. On an empty list currentMucCuoc stays null, and
    // ClickMucCuoc then does nothing.
    listMucCuoc.Sort ();
    if (listMucCuoc.Count > 0) {
      for (int i = 0; i < listMucCuoc.Count; i++) {
        objMucCuocs[i].GetComponent<IconChip> ().SetInfoMucCuoc (listMucCuoc[i]);
      }
      currentMucCuoc = objMucCuocs[0].GetComponent<IconChip> ();
      currentMucCuoc.SetSize (117, 117);
    }
  }

  public void OnClickBack () {
    PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("popup_quittable"), () => {
      // During a round the leave is only flagged; UpdateThongTinKhiKetThucGame sends
      // LeaveTableRequest once the round ends.
      if (isPlaying) {
        PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("leave_table"));
        isLeaveTable = true;
      }
      else {
        Controller.OnHandleUIEvent ("LeaveTableRequest");
      }
    });
  }

  public void OnClickSetting () {
    LoadAssetBundle.LoadScene ("setting", "setting", null);
  }

  public void ClickChat () {
    LoadAssetBundle.LoadScene ("chat", "chat", null);
  }

  void ClickMucCuoc (GameObject obj) {

    // Selection changes only after HandleSetMucCuoc has set a first chip: the old chip shrinks to
    // 90 and the new one grows to 117.
    if (currentMucCuoc != null) {
      currentMucCuoc.SetSize (90, 90);
      currentMucCuoc = obj.GetComponent<IconChip> ();
      currentMucCuoc.SetSize (117, 117);
    }

  }

  public void ClickTatTay (GameObject obj) {

    if (currentMucCuoc != null) {
      currentMucCuoc.SetSize (90, 90);
      currentMucCuoc = obj.GetComponent<IconChip> ();
      currentMucCuoc.SetSize (117, 117);

      // Overwrites the chosen chip's amount with the user's whole CASH_SILVER, so the next slot
      // click bets all of it.
      currentMucCuoc.muccuoc = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
      currentMucCuoc.tattay = true;
    }

  }

  void UpdateMoney (string namePlayer, long money) {
    PlayersViewScript pl = GetPlayerViewWithName (namePlayer);
    pl.SetTien (money);
  }

  void ClickCuaCuoc (GameObject obj) {
    if (!isStartGame)
      return;

    // Sends the selected chip amount and the slot number parsed from the clicked object's name.
    long muccuoc = currentMucCuoc.muccuoc;
    int numberbet = int.Parse (obj.name);
    Controller.OnHandleUIEvent ("DatCuaCuocRequest", muccuoc, numberbet);
  }

  public void OnClickHuyCuoc () {
    if (!isStartGame)
      return;
    Controller.OnHandleUIEvent ("HuyCuocRequest");
  }

  public void OnClickDatX2 () {
    if (!isStartGame)
      return;
    // Passes the current-round lists themselves as the bets to resend.
    Controller.OnHandleUIEvent ("DatCuocX2VaLaiRequest", CuaHienTai, TienDatCuaHienTai);
  }

  public void OnClickDatLai () {
    // Blocked after one use until isDatLai is set again.
    if (!isDatLai || !isStartGame) return;

    Controller.OnHandleUIEvent ("DatCuocX2VaLaiRequest", CuaVanTruoc, TienDatCuaVanTruoc);
    isDatLai = false;
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void SetInfoTable (params object[] param) {

    // Expects an int table ID and a long bet, plus an optional countdown and clock. ChangeBetTable
    // passes only two values, so countdown is 0 and the play flags stay untouched.
    AppConfig.GameConfig.TableID = (int) param[0];
    AppConfig.GameConfig.TableBet = (long) param[1];
    int countDown = param.Length > 2 ? (int) param[2] : 0;
    int currentClock = param.Length > 3 ? (int) param[3] : 0;
    idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
    muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;
    // A nonzero countdown means the round is already running: betting opens at once and the timer
    // resumes from currentClock.
    if (countDown != 0) {
      isPlaying = true;
      isStartGame = true;
      isDatLai = true;
      timeCountDown.SetTime (currentClock, false);
    }
  }

  public void OnClickShowHistory () {
    if (isShow) {
      tf_parent_ls_item.DOLocalMoveY (VT_Y, 0.6f);
    }
    else {
      Vector3 pos = tf_parent_ls_item.localPosition;
      VT_Y = pos.y;
      int childs = tf_parent_ls_item.childCount;
      pos.y = pos.y + (childs - 1) * 40;
      tf_parent_ls_item.DOLocalMoveY (pos.y, 0.6f);
    }
    isShow = !isShow;
  }

  /// <summary>
  /// Keeps a row of dice totals and a strip of per-round items. Each total is the sum of arrLs,
  /// shown yellow above 10: {3,4,5} gives 12 in yellow, {1,2,3} gives 6 in white.
  /// </summary>
  void UpdateHistory (int[] arrLs) {
    if (listText.Count < 24) {
      // Below 24 texts a new one is loaded and appended. Once 24 exist, each text takes its right
      // neighbour's value and the last gets the new total, so the oldest drops off.
      LoadAssetBundle.LoadPrefab ("prefabs", "Text_LichSu_MiniDice", (GameObject objPre) => {
        GameObject obj = objPre;
        obj.transform.SetParent (tf_parent_ls_text);
        obj.transform.localScale = Vector3.one;
        int xs = 0;
        for (int i = 0; i < arrLs.Length; i++) {
          xs += arrLs[i];
        }
        obj.GetComponent<Text> ().text = xs + string.Empty;
        if (xs > 10) obj.GetComponent<Text> ().color = Color.yellow;
        listText.Add (obj.GetComponent<Text> ());
      });
    }
    else {
      int xs = 0;
      for (int i = 0; i < arrLs.Length; i++) {
        xs += arrLs[i];
      }
      // Colour is recomputed from the shifted text, because each entry inherits a different total.
      for (int i = 0; i < listText.Count; i++) {
        Text txt = listText[i];
        if (i < listText.Count - 1) {
          txt.text = listText[i + 1].text;
          txt.color = Color.white;
          if (int.Parse (txt.text) > 10) txt.color = Color.yellow;
        }
        else {
          txt.text = xs + string.Empty;
          txt.color = Color.white;
          if (xs > 10) txt.color = Color.yellow;
        }
      }
    }

    // New history items go first among their siblings. Past the threshold no object is created,
    // and each item takes the dice of the next one, with the newest dice going to the last item.
    if (listText.Count < 9) {
      LoadAssetBundle.LoadPrefab ("prefabs", "Img_Lich_Su", (GameObject objPre) => {
        GameObject obj = objPre;
        obj.transform.SetParent (tf_parent_ls_item);
        obj.transform.SetAsFirstSibling ();
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<ItemHistoryMiniDice> ().SetInfor (arrLs);
        listItemHis.Add (obj.GetComponent<ItemHistoryMiniDice> ());
      });
    }
    else {
      for (int i = 0; i < listItemHis.Count; i++) {
        ItemHistoryMiniDice cloneItem = listItemHis[i];
        if (i < listItemHis.Count - 1) {
          cloneItem.SetInfor (listItemHis[i + 1].ArrDicesValue ());
        }
        else {
          cloneItem.SetInfor (arrLs);
        }
      }
    }
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleVaoBanBinhThuong (params object[] param) {

    // Rebuilds the lookup list from scratch; the name check below skips only names repeated within
    // this same payload.
    listPlayersView = new List<PlayersViewScript> ();

    List<DataPlayer> list = (List<DataPlayer>) param[0];

    for (int i = 0; i < list.Count; i++) {

      PlayersViewScript pl = GetPlayerViewWithName (list[i].displayName);
      if (pl != null) continue;

      GameObject objPlayer = Instantiate (PopupAndLoadingScript.instance.objPlayer) as GameObject;
      objPlayer.transform.SetParent (objPanelPlayers);
      objPlayer.transform.localPosition = Vector3.zero;
      // Players start at zero scale; XepChoNgoi places them on tf_pos_player, then
      // ScaleNhieuPlayer grows them in.
      objPlayer.transform.localScale = Vector3.zero;

      players.Add (objPlayer);

      pl = objPlayer.GetComponent<PlayersViewScript> ();
      pl.SetInfoPlayers (list[i].displayName, list[i].moneyChip + string.Empty, list[i].vip, list[i].avatarID, list[i].fId);
      pl.SetPlaying(list[i].isReady);
      listPlayersView.Add (pl);
    }

    GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, () => {
      StartCoroutine (GameControl.instance.ScaleNhieuPlayer (players));
    });
  }

  /**
   * thực hiện thoát bàn
   */
  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void LeaveTable (params object[] param) {
    string namePlayer = (string) param[0];
    // The event counts as the local user leaving if the name is the user name or the table ID as
    // text. Out of a round, it detaches both listeners, stops the controller and returns to the
    // room after 1.5 s. During a round it only sets isMinhThoatBan and falls through.
    if (namePlayer.Equals (AppConfig.ClientConfig.UserInfo.UNAME) || namePlayer.Equals (AppConfig.GameConfig.TableID + string.Empty)) {
      isMinhThoatBan = true;
      if (!isPlaying) {
        GameControl.instance.cubeia.SetDataListenerServiceInGame (null);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame (null);
        Controller.StopController ();
        StartCoroutine (DelayOutTable (1.5f));
        return;
      }
    }
    PlayersViewScript pl = GetPlayerViewWithName (namePlayer);
    if (pl != null) {

      StartCoroutine (GameControl.instance.ScalePlayerVeKhong (pl.gameObject));
      // Removed from the lookup list right after the scale-out starts, so later events for this
      // name find nothing.
      listPlayersView.Remove (pl);
    }
  }

  IEnumerator DelayOutTable (float time) {
    yield return new WaitForSeconds (time);
    PopupAndLoadingScript.instance.messageSytem.onHide ();
    LoadAssetBundle.LoadScene ("room", "room", null);
  }

  /**
   * lấy ra modelView của player theo tên
   */
  PlayersViewScript GetPlayerViewWithName (string name_player) {
    // Linear search by exact name; returns null when absent, which the callers below check only in
    // some places.
    for (int i = 0; i < listPlayersView.Count; i++) {
      if (name_player.Equals (listPlayersView[i].GetNamePlayer ())) {
        return listPlayersView[i];
      }
    }
    return null;
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleNguoiChoiKhacVaoBan (params object[] param) {
    DataPlayer data = (DataPlayer) param[0];
    // Adds one joining player the same way as the full list, but also sets the master badge and
    // plays a knock sound; no duplicate check is made here.
    GameObject objPlayer = (GameObject) Instantiate (PopupAndLoadingScript.instance.objPlayer);
    objPlayer.transform.SetParent (objPanelPlayers.transform);
    objPlayer.transform.localPosition = Vector3.zero;
    objPlayer.transform.localScale = Vector3.zero;

    PlayersViewScript pl = objPlayer.GetComponent<PlayersViewScript> ();
    pl.SetInfoPlayers (data.displayName, data.moneyChip + string.Empty, data.vip, data.avatarID, data.fId);
    pl.SetActiveMaster (data.isMaster);
    listPlayersView.Add (pl);
    GameControl.instance.XepChoNgoi (listPlayersView, tf_pos_player, false, () => {
      StartCoroutine (GameControl.instance.ScalePlayer (objPlayer));
    });
    SoundControl.instance.PlaySound ("knock", false);
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleBatDauChoi (params object[] param) {
    // Clears winning highlights and slot totals, destroys last round's chips, then plays animation
    // 0, the shaking sound and XocTungChao. isStartGame turns true only after SetTime starts, so
    // bets are accepted only once both callbacks have run.
    StartCoroutine (HideEffect (0f));
    isPlaying = true;
    if (listChipTrenBan.Count > 0) {
      for (int i = 0; i < listChipTrenBan.Count; i++) {
        Destroy (listChipTrenBan[i]);
      }
      listChipTrenBan.Clear ();
    }
    isDatLai = true;
    RunSkeletonAnim (skeletonAnimations[0], () => {
      SoundControl.instance.PlaySound ("shaking", false);
      xocAoLoi.XocTungChao (delegate {
        SetTime ();
        isStartGame = true;
      });

    });
  }

  /// <summary>
  /// Plays animation 1, then starts a 15-second countdown when it completes.
  /// </summary>
  void SetTime () {
    RunSkeletonAnim (skeletonAnimations[1], () => {
      timeCountDown.SetTime (15);
    });
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleSetDuaLamCai (params object[] param) {
    string namedualamcai = (string) param[0];
    // An empty name leaves every master badge as it is.
    if (!string.IsNullOrEmpty (namedualamcai)) {
      PlayersViewScript pl = GetPlayerViewWithName (namedualamcai);
      pl.isMaster = true;
      pl.SetActiveMaster (true);
    }
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleDatCuaCuoc (params object[] param) {
    // muccuoc and numberbet are parallel arrays. For each bet the displayed money drops, clamped
    // at 0, and moneyDatCua grows so a cancel can refund it. Example: money 1000 with bets {100,
    // 200} on slots {2, 2} leaves 700, and if this is the local user, slot 2's total rises by 300.
    long[] muccuoc = (long[]) param[0];
    string name = (string) param[1];
    int[] numberbet = (int[]) param[2];
    bool istattay = (bool) param[3];
    long chip = 0;

    PlayersViewScript pl1 = GetPlayerViewWithName (name);

    if (pl1 != null) {
      // Captured before any deduction and handed to every chip created below.
      long oldMoney = pl1.money;
      for (int i = 0; i < muccuoc.Length; i++) {

        pl1.money = pl1.money - muccuoc[i];
        if (pl1.money < 0) pl1.money = 0;
        if (pl1.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME))
          AppConfig.ClientConfig.UserInfo.CASH_SILVER = pl1.money;
        pl1.moneyDatCua += muccuoc[i];
        chip += muccuoc[i];
        // Only the local user's bets enter the current-round lists and the per-slot totals shown
        // on the table.
        if (name.Equals (AppConfig.ClientConfig.UserInfo.UNAME)) {
          CuaHienTai.Add (numberbet[i]);
          TienDatCuaHienTai.Add (muccuoc[i]);
          TienCuocTheoCua[numberbet[i]] += muccuoc[i];
          txt_money_dat_cuoc[numberbet[i]].transform.parent.gameObject.SetActive (true);
          txt_money_dat_cuoc[numberbet[i]].text = MoneyHelper.FormatRelativelyWithoutUnit (TienCuocTheoCua[numberbet[i]]);
          SoundControl.instance.PlaySound ("nemxu", false);
        }
      }
      UpdateMoney (name, pl1.money);

      for (int i = 0; i < numberbet.Length; i++) {
        // Each chip starts at the player's world position, converted into the space of the slot's
        // third child, then tweens to a random point about ±50 by ±40 around that child's origin.
        Vector3 to = objCuaCuoc[numberbet[i]].transform.GetChild (2).transform.InverseTransformPoint (pl1.transform.position);

        GameObject obj = Instantiate (objPreChip) as GameObject;
        obj.SetActive (true);
        obj.transform.SetParent (objCuaCuoc[numberbet[i]].transform.GetChild (2).transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = to;
        obj.transform.DOLocalMove (new Vector3 (UnityEngine.Random.Range (-50, 50), UnityEngine.Random.Range (-40, 40), 0), 0.6f).OnComplete (() => {});
        obj.GetComponent<IconChip> ().SetInfoMucCuoc (muccuoc[i], pl1, oldMoney);
        listChipTrenBan.Add (obj);
        pl1.listChip.Add (obj);
      }
    }

  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleHuyCuoc (params object[] param) {
    string name = (string) param[0];
    PlayersViewScript pl = GetPlayerViewWithName (name);
    for (int i = 0; i < pl.listChip.Count; i++) {
      pl.listChip[i].transform.SetParent (pl.transform);
      // Captured per iteration so each completion callback destroys its own chip.
      GameObject obj = pl.listChip[i];
      pl.listChip[i].transform.DOLocalMove (Vector3.zero, 0.6f).OnComplete (() => {
        Destroy (obj);
        listChipTrenBan.Remove (obj);
        pl.listChip.Remove (obj);
      });

    }
    for (int i = 0; i < txt_money_dat_cuoc.Length; i++) {
      TienCuocTheoCua[i] = 0;
      txt_money_dat_cuoc[i].transform.parent.gameObject.SetActive (false);
    }
    pl.HienTienBiTruHoacDuocCong (pl.moneyDatCua);
    pl.money = pl.money + pl.moneyDatCua;
    if (pl.GetNamePlayer ().Equals (AppConfig.ClientConfig.UserInfo.UNAME)) AppConfig.ClientConfig.UserInfo.CASH_SILVER = pl.money;
    pl.moneyDatCua = 0;
    UpdateMoney (name, pl.money);

    CuaHienTai.Clear ();
    TienDatCuaHienTai.Clear ();
    isDatLai = true;
    pl.listChip.Clear ();
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleKetThucGame (params object[] param) {
    // Betting closes at once. After animation 2 and MoBat with the three dice, money is settled,
    // chips move, and history updates, in that order.
    isPlaying = false;
    List<DataPlayer> listDataPlayer = (List<DataPlayer>) param[0];
    string xucxac1 = (string) param[1];
    string xucxac2 = (string) param[2];
    string xucxac3 = (string) param[3];

    int[] arrDices = new int[3];
    arrDices[0] = int.Parse (xucxac1);
    arrDices[1] = int.Parse (xucxac2);
    arrDices[2] = int.Parse (xucxac3);

    isStartGame = false;
    RunSkeletonAnim (skeletonAnimations[2], () => {
      xocAoLoi.MoBat (() => {
        UpdateThongTinKhiKetThucGame (listDataPlayer);
        HienCuaThangVaGomChipThuaVaoDia (xucxac1, xucxac2, xucxac3);
        UpdateHistory (arrDices);
      }, xucxac1, xucxac2, xucxac3);
    });
  }

  /// <summary>
  /// Die faces 1–6 light slots 0–5. Slot 6 lights for a total up to 10 and slot 7 above it.
  /// Example: dice 2, 5, 6 light slots 1, 4 and 5, and the total of 13 lights slot 7.
  /// </summary>
  void HienCuaThangVaGomChipThuaVaoDia (string xucxac1, string xucxac2, string xucxac3) {
    int xx1 = int.Parse (xucxac1);
    int xx2 = int.Parse (xucxac2);
    int xx3 = int.Parse (xucxac3);
    objCuaCuoc[xx1 - 1].transform.GetChild (0).gameObject.SetActive (true);
    objCuaCuoc[xx2 - 1].transform.GetChild (0).gameObject.SetActive (true);
    objCuaCuoc[xx3 - 1].transform.GetChild (0).gameObject.SetActive (true);

    int tong = xx1 + xx2 + xx3;
    if (tong <= 10) objCuaCuoc[6].transform.GetChild (0).gameObject.SetActive (true);
    else objCuaCuoc[7].transform.GetChild (0).gameObject.SetActive (true);

    // The reloaded Chip template is used only for payout clones and is destroyed once all slots
    // are handled.
    LoadAssetBundle.LoadPrefab ("prefabs", "Chip", (GameObject obj) => {
      for (int i = 0; i < objCuaCuoc.Length; i++) {
        int length = objCuaCuoc[i].transform.GetChild (2).transform.childCount;
        GameObject parentChip = objCuaCuoc[i].transform.GetChild (2).gameObject;
        Vector3 toDia = parentChip.transform.InverseTransformPoint (xocAoLoi.transform.position);
        // Chips on slots other than the rolled faces are swept away. Each chip on a rolled face
        // gets a clone spawned at xocAoLoi, worth the original's object name parsed as a long and
        // owned by the same player. Both chips fly to that player after 1 s.
        if (i != xx1 - 1 && i != xx2 - 1 && i != xx3 - 1) {
          if (length > 0) {
            StartCoroutine (GomChipThuaVaoDia (parentChip, length));
          }
        }
        else {
          List<GameObject> listTemp = new List<GameObject> ();
          for (int j = 0; j < length; j++) {
            GameObject objChip = objCuaCuoc[i].transform.GetChild (2).transform.GetChild (j).gameObject;
            PlayersViewScript player = objChip.GetComponent<IconChip> ().player;
            GameObject objClone = Instantiate (obj) as GameObject;
            objClone.transform.SetParent (parentChip.transform);
            objClone.transform.localPosition = toDia;
            objClone.transform.localScale = Vector3.one;
            objClone.GetComponent<IconChip> ().SetInfoMucCuoc (long.Parse (objChip.name), player, -1);
            objClone.transform.DOLocalMove (new Vector3 (UnityEngine.Random.Range (-10, 10), UnityEngine.Random.Range (-10, 10), 0F), 0.4f);
            listTemp.Add (objChip);
            listTemp.Add (objClone);
            listChipTrenBan.Add (objClone);
            if (j == length - 1) {
              StartCoroutine (BayChipVePlayer (listTemp, 1f));
            }
          }
        }
      }
      Destroy (obj);
    });

  }

  IEnumerator GomChipThuaVaoDia (GameObject parentChip, int length) {
    // Waits a frame, then moves the slot's first length children 50 units above xocAoLoi and hides
    // each when its tween ends.
    yield return new WaitForEndOfFrame ();
    Vector3 toDia = parentChip.transform.InverseTransformPoint (xocAoLoi.transform.position);
    toDia.y += 50;
    for (int i = 0; i < length; i++) {
      GameObject obj = parentChip.transform.GetChild (i).gameObject;
      obj.transform.DOLocalMove (toDia, 0.4f).OnComplete (() => {
        obj.SetActive (false);
      });
    }
  }

  IEnumerator BayChipVePlayer (List<GameObject> listChip, float time) {
    yield return new WaitForSeconds (time);
    // Snapshot of the list. After the delay, each chip is reparented to its IconChip.parent and
    // tweened to its origin; the last one schedules table cleanup 2 s later. An empty list
    // schedules nothing.
    List<GameObject> list = new List<GameObject> ();
    list.AddRange (listChip);
    for (int i = 0; i < list.Count; i++) {
      Transform t = list[i].GetComponent<IconChip> ().parent;
      list[i].transform.SetParent (t);
      list[i].transform.DOLocalMove (Vector3.zero, 0.4f);
      if (i == list.Count - 1) StartCoroutine (ClearChipTrenBan (2));
    }
  }

  void UpdateThongTinKhiKetThucGame (List<DataPlayer> listDataPlayer) {
    for (int i = 0; i < listDataPlayer.Count; i++) {
      DataPlayer data = listDataPlayer[i];

      // Server values replace the local money; tienBiTru is shown as the win or loss and mirrored
      // into CASH_SILVER for the local user.
      long tienBiTruHoacThu = data.tienBiTru;
      PlayersViewScript pl = GetPlayerViewWithName (data.displayName);
      if (pl != null) {
        pl.moneyDatCua = 0;
        pl.money = data.moneyChip;
        pl.HienTienBiTruHoacDuocCong (tienBiTruHoacThu);
        pl.SetTien (data.moneyChip);
        pl.listChip.Clear ();
      }
      if (data.displayName.Equals (AppConfig.ClientConfig.UserInfo.UNAME)) {
        AppConfig.ClientConfig.UserInfo.CASH_SILVER = data.moneyChip;
      }
    }
    // This round's bets become the previous round's, so re-bet resends them next round.
    CuaVanTruoc.Clear ();
    TienDatCuaVanTruoc.Clear ();
    CuaVanTruoc.AddRange (CuaHienTai);
    TienDatCuaVanTruoc.AddRange (TienDatCuaHienTai);
    CuaHienTai.Clear ();
    TienDatCuaHienTai.Clear ();

    /**
     * Rời bàn nếu lệnh này là của mình
     */
    if (isLeaveTable || isMinhThoatBan) {
      Controller.OnHandleUIEvent ("LeaveTableRequest");
    }
  }

  /// <summary>
  /// Hides each slot's first child, the winning highlight, and zeroes and hides all slot totals.
  /// </summary>
  IEnumerator HideEffect (float time) {
    yield return new WaitForSeconds (time);
    for (int i = 0; i < objCuaCuoc.Length; i++) {
      objCuaCuoc[i].transform.GetChild (0).gameObject.SetActive (false);
    }
    for (int i = 0; i < txt_money_dat_cuoc.Length; i++) {
      TienCuocTheoCua[i] = 0;
      txt_money_dat_cuoc[i].transform.parent.gameObject.SetActive (false);
    }
  }

  /// <summary>
  /// Destroys this round's table chips after the delay, then resets the slot effects.
  /// </summary>
  IEnumerator ClearChipTrenBan (float time) {
    yield return new WaitForSeconds (time);
    if (listChipTrenBan.Count > 0) {
      for (int i = 0; i < listChipTrenBan.Count; i++) {
        Destroy (listChipTrenBan[i]);
      }
      listChipTrenBan.Clear ();
    }
    StartCoroutine (HideEffect (0f));
  }

  void RunSkeletonAnim (SkeletonGraphic skeletonAnim, UnityAction callBack) {
    skeletonAnim.gameObject.SetActive (true);
    // Plays "animation" once on track 0. On Complete the object hides and the callback runs, which
    // is how each round step chains to the next.
    skeletonAnim.AnimationState.SetAnimation (0, "animation", false).Complete += delegate (TrackEntry trackEntry) {
      skeletonAnim.gameObject.SetActive (false);
      if (callBack != null) {
        callBack ();
      }
    };
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void HandleChatTrongGame (params object[] param) {
    string name = (string) param[0];
    string message = (string) param[1];
    // Text from param[2] wins over the emotion id; either one is saved to chat history and ON_CHAT
    // is posted, only when the sender is seated.
    string mess = (string) param[2];
    string idemotion = (string) param[3];
    PlayersViewScript pl = GetPlayerViewWithName (name);
    if (pl != null) {
      if (!string.IsNullOrEmpty (mess)) {
        pl.SetChat (mess);
        GameControl.instance.SaveHistoryChat (name, mess, string.Empty, 0);
      }
      else {
        pl.SetChatEmotion (idemotion);
        GameControl.instance.SaveHistoryChat (name, string.Empty, idemotion, 0);
      }
      this.postEvent (EventID.ON_CHAT);
    }
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void NhanTienTuSV (params object[] param) {
    string name = (string) param[0];
    long amt = (long) param[1];
    PlayersViewScript pl = GetPlayerViewWithName (name);
    if (pl != null) {
      // Adds the amount to the displayed money only; CASH_SILVER is not touched here.
      pl.money += amt;
      pl.SetTien (pl.money);
    }
  }

  [HandleUpdateEvent (EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
  void ChangeBetTable (params object[] param) {
    long currentBet = (long) param[0];

    // Reuses SetInfoTable with two values, so only the labels and config change. Each player is
    // then marked playing only if master and set not ready.
    SetInfoTable (AppConfig.GameConfig.TableID, currentBet);

    for (int i = 0; i < listPlayersView.Count; i++) {
      listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
      listPlayersView[i].SetReady(false);
    }

    PopupAndLoadingScript.instance.toast.showToast (string.Format (AppConfig.ClientConfig.Language.GetText ("change_bet_table"), currentBet));
    GameControl.instance.UnloadScene("change_bet");
  }

}
