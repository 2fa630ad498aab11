/*
 * Runs the Unity table screen for the Xóc Đĩa betting game: it seats players, shows and sends
 * bets, animates the shake and the reveal, and keeps a result history. Server updates reach the
 * methods tagged HandleUpdateEvent through the XocDiaController made in CreateController, and
 * button handlers check local state before sending requests back through
 * Controller.OnHandleUIEvent. A round runs HandleBatDauChoi (shake, then a 15 second countdown),
 * then any number of HandleDatCuaCuoc and HandleHuyCuoc updates, then HandleKetThucGame.
 * HandleKetThucGame chains the reveal, coin sprites, chip payouts, history and money updates
 * through completion callbacks. The flags isStartGame, isPlaying, isLamCai and the two
 * isDangDatCuoc flags decide which clicks are accepted, and the per-round bet lists feed the
 * re-bet and double buttons. Players who leave during a round are queued and only removed when
 * SetAnimationNormal next runs, after a shake or after the bowl closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Us.Mobile.Utilites;

public class XocDiaView : BaseAppScript
{
    [SerializeField]
    GameObject bg_change_scene;

    [SerializeField]
    Text idTableTxt;

    [SerializeField]
    Text muccuocTxt;

    public List<PlayersViewScript> listPlayersView;

    [SerializeField]
    Transform objPanelPlayers;

    [SerializeField]
    Transform[] tf_pos_player;

    /// <summary>
    /// Doors and amounts the local user bet this round, kept in parallel by index. HandleDatCuaCuoc
    /// appends to both, HandleHuyCuoc clears them, and UpdateThongTinKhiKetThucGame moves them into
    /// the previous-round lists.
    /// </summary>
    List<int> CuaHienTai = new List<int>();
    List<long> TienDatCuaHienTai = new List<long>();
    /// <summary>
    /// The previous round's doors and amounts, in the same parallel order. OnClickDatLai resends
    /// them as one request.
    /// </summary>
    List<int> CuaVanTruoc = new List<int>();
    List<long> TienDatCuaVanTruoc = new List<long>();
    /// <summary>
    /// Every chip GameObject put on the table this round. They are destroyed at the next round
    /// start or by ClearChipTrenBan.
    /// </summary>
    List<GameObject> listChipTrenBan = new List<GameObject>();

    /// <summary>
    /// Running total the local user has placed on each door, indexed by door value and shown in
    /// txt_money_dat_cuoc. It has six slots, so door values and the label array must stay within 0
    /// to 5.
    /// </summary>
    private long[] TienCuocTheoCua = new long[6];

    /// <summary>
    /// Every seat object made in HandleVaoBanBinhThuong, handed to the scale-in coroutine.
    /// </summary>
    List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// Chip template loaded in WaitInit; it is null until that load completes.
    /// </summary>
    GameObject objPreChip;

    [SerializeField] GameObject[] objMucCuocs;

    [SerializeField]
    GameObject[] objCuaCuoc;
    [SerializeField]
    GameObject objCuaCuocTatCa;

    /// <summary>
    /// isStartGame allows bet clicks: it is set once the shake ends and cleared when the result
    /// arrives. isPlaying spans from round start until end-of-round money updates, and decides
    /// whether a leave is immediate or deferred.
    /// </summary>
    bool isStartGame;
    bool isPlaying;
    bool isLeaveTable = false;
    [SerializeField]
    Text[] txt_money_dat_cuoc;

    [SerializeField]
    Transform diaTf;

    [SerializeField]
    Transform batTf;

    [SerializeField] TimeCountDown timeCountDown;

    [SerializeField] private SkeletonGraphic[] skeletonAnimations;

    [SerializeField]
    UnityEngine.UI.Image[] chanleImgs;

    [SerializeField]
    Animator animXocDia;

    /// <summary>
    /// Server result for the round. SetKetQuaChanLe and UpdateHistory turn it into a white-coin
    /// count, and door result - 1 is highlighted as the winner.
    /// </summary>
    int result;

    /// <summary>
    /// Running counts of even and odd results shown in chanTextHis and leTextHis. They only grow,
    /// even after the image strip starts dropping old entries.
    /// </summary>
    int numbChanHis;
    int numbLeHis;

    [SerializeField]
    Text chanTextHis;
    [SerializeField]
    Text leTextHis;
    List<Image> listImage = new List<Image>();
    List<ItemHistoryXocDia> listItemHis = new List<ItemHistoryXocDia>();

    bool isLamCai;

    /// <summary>
    /// isDangDatCuoc2 blocks a second bet request until a bet update is applied. isDangDatCuoc
    /// stays set until the chip fly-in tween ends and blocks cancelling meanwhile. Every bet click
    /// sets both.
    /// </summary>
    bool isDangDatCuoc;
    bool isDangDatCuoc2;

    [SerializeField]
    Image huycuocImg;

    [SerializeField]
    GameObject objHuyCuoc;
    [SerializeField]
    GameObject objDatLai;
    [SerializeField]
    GameObject objDatX2;

    /// <summary>
    /// Bet updates applied for the local user this round; at 10, every bet button refuses with a
    /// toast. It is reset at round start and by any cancel update.
    /// </summary>
    int tongSoLanDaDatCuoc;

    [SerializeField]
    Transform tf_parent_ls_image;
    [SerializeField]
    Transform tf_parent_ls_item;

    bool isShow = false;

    /// <summary>
    /// Collapsed Y of the history list, captured just before it expands so that collapsing returns
    /// to it.
    /// </summary>
    float VT_Y = -140f;

    /// <summary>
    /// False while a history-list tween runs, so clicks are ignored until its OnComplete.
    /// </summary>
    bool isRunShow = true;

    /// <summary>
    /// Set when this client's leave event arrives; SetAnimationUpBat checks it after the bowl
    /// closes and sends LeaveTableRequest.
    /// </summary>
    bool isMinhThoatBan;

    bool isOne = false;

    /// <summary>
    /// Selected chip; its muccuoc is the amount ClickCuaCuoc sends. It is null until
    /// HandleSetMucCuoc runs, and chip clicks do nothing while it is null.
    /// </summary>
    IconChip currentMucCuoc;

    /// <summary>
    /// Names from leave events not yet handled. Names that arrive mid-round stay here until
    /// SetAnimationNormal removes their seats.
    /// </summary>
    List<string> listThangThoatBan = new List<string>();

    /// <summary>
    /// Allows one re-bet per round. It is cleared after OnClickDatLai sends, and set again at round
    /// start or when the local user cancels.
    /// </summary>
    bool isDatLai = true;

    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
    }

    protected override Interface.IController CreateController()
    {
        return new XocDiaController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();

        // Setup continues in a coroutine so it can wait a frame after asking the previous scenes
        // to unload.
        StartCoroutine(WaitInit());

        // Chat history from the previous table is discarded on entry.
        GameControl.instance.historyChat.Clear();
    }

    IEnumerator WaitInit()
    {
        GameControl.instance.UnloadScene("login");
        GameControl.instance.UnloadScene("room");
        GameControl.instance.UnloadSubScene();

        if (!bg_change_scene.activeSelf) bg_change_scene.SetActive(true);
        
        // Yields to the end of the frame, so the controller starts one frame after the unloads
        // were issued and the background was shown.
        yield return new WaitForEndOfFrame();

        PopupAndLoadingScript.instance.SetPositionAlert (10f);

        // From here, server events can reach the handlers below.
        Controller.StartController();

        for (int i = 0; i < skeletonAnimations.Length; i++)
        {
            skeletonAnimations[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < objMucCuocs.Length; i++)
        {
            // Copies the element into a local so the click delegate keeps this chip. The loop
            // variable i is shared by all iterations and would already equal the array length when
            // a click runs.
            GameObject obj = objMucCuocs[i];
            objMucCuocs[i].GetComponent<UIButton>()._onClick.AddListener(delegate
            {
                ClickMucCuoc(obj);
            });
        }

        for (int i = 0; i < objCuaCuoc.Length; i++)
        {
            GameObject obj = objCuaCuoc[i];
            // Doors are named "1", "2" and so on; ClickCuaCuoc parses this name as the door number
            // it sends.
            objCuaCuoc[i].name = (i + 1) + "";
            objCuaCuoc[i].GetComponent<Button>().onClick.AddListener(() => {
                ClickCuaCuoc(obj);
            });
        }

        // HandleDatCuaCuoc instantiates chips from this template, so there is no template for bets
        // applied before this load finishes.
        LoadAssetBundle.LoadPrefab("prefabs", "Chip", objPre =>
        {
            objPreChip = objPre;
            objPreChip.SetActive(false);
        });
    }
    
    void Update()
    {
        base.Update();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void SetInfoTable(params object[] param)
    {
        // The casts unbox directly, so param[0] must be a boxed int and param[1] a boxed long.
        AppConfig.GameConfig.TableID = (int)param[0];
        AppConfig.GameConfig.TableBet = (long)param[1];

        if (idTableTxt != null)
        {
            idTableTxt.text = "ID " + AppConfig.GameConfig.TableID;
        }
        if (muccuocTxt != null)
        {
            muccuocTxt.text = "Mức cược " + AppConfig.GameConfig.TableBet;
        }

        // Calls with fewer than four values, such as the one from ChangeBetTable, only refresh the
        // ID and bet labels.
        if (param.Length < 4)
            return;

        int isStart = (int)param[2];

        int timer = (int)param[3];

        // Joining during a round: an isStart of 1 opens betting at once with the server's
        // remaining seconds and skips the shake animation.
        if (isStart == 1)
        {
            isPlaying = true;
            isStartGame = true;
            isDatLai = true;
            timeCountDown.SetTime(timer);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleSetMucCuoc(params object[] param)
    {
        List<long> value = (List<long>)param[0];
        // Sorts the caller's list in place, ascending, so the smallest amount lands on the first
        // chip. The list must not have more entries than objMucCuocs.
        value.Sort();
        if (value.Count > 0)
        {
            for (int i = 0; i < value.Count; i++)
            {
                objMucCuocs[i].GetComponent<IconChip>().SetInfoMucCuoc(value[i]);
            }
            // The smallest chip starts selected at the enlarged 117 size; ClickMucCuoc shrinks the
            // old selection back to 90.
            currentMucCuoc = objMucCuocs[0].GetComponent<IconChip>();
            currentMucCuoc.SetSize(117, 117);
        }
    }

    /// <summary>
    /// Toggles the history list between collapsed and expanded with a 0.6 second tween, ignoring
    /// clicks while a tween is running.
    /// </summary>
    public void OnClickShowHistory()
    {
        if (!isRunShow) return;

        isRunShow = false;
        if (isShow)
        {
            tf_parent_ls_item.DOLocalMoveY(VT_Y, 0.6f).OnComplete(delegate {

                isRunShow = true;
            });
        }
        else
        {
            // Expanding raises the list by 40 units per child beyond the first; with 9 items it
            // moves up 8 × 40 = 320.
            Vector3 pos = tf_parent_ls_item.localPosition;
            VT_Y = pos.y;

            int total = tf_parent_ls_item.childCount;

            pos.y = pos.y + ((total - 1) * 40);
            tf_parent_ls_item.DOLocalMoveY(pos.y, 0.6f).OnComplete(delegate {

                isRunShow = true;
            });
        }

        // The arrow on the last added item is set from isShow before the flag flips, so it shows
        // the state being left.
        if (listItemHis.Count > 0)
            listItemHis[listItemHis.Count - 1].SetArrowUp(isShow);

        isShow = !isShow;
    }

    /// <summary>
    /// Adds the current result to two histories: a strip of up to 24 coloured dots and a list of up
    /// to 9 result items. Once a history is full it keeps its size, shifts every entry back one
    /// slot and writes the new result into the last slot.
    /// </summary>
    void UpdateHistory()
    {
        int index = 0;

        // Uses the same white-coin count as SetKetQuaChanLe. An odd count is drawn orange and
        // counted as Lẻ; an even count is drawn white and counted as Chẵn. Example: result 5 gives
        // 1, so orange. A value outside 1 to 6 leaves 0 and counts as even.
        switch (result)
        {
            case 1:
                index = 2;
                break;

            case 2:
                index = 3;
                break;

            case 3:
                index = 0;
                break;

            case 4:
                index = 3;
                break;

            case 5:
                index = 1;
                break;

            case 6:
                index = 4;
                break;
        }

        // Images are added inside the load callback, so the count checked here only grows once the
        // prefab arrives.
        if (listImage.Count < 24)
        {
            LoadAssetBundle.LoadPrefab("prefabs", "Image_LichSu_XocDia", objPre =>
            {
                Image image = objPre.GetComponent<Image>();
                image.transform.SetParent(tf_parent_ls_image);
                image.transform.localScale = Vector3.one;
                LoadAssetBundle.LoadSprite(image, "ui", index % 2 != 0 ? AppConfig.UIName.UI_XOC_DIA_ORANGE : AppConfig.UIName.UI_XOC_DIA_WHITE);
                listImage.Add(image);

                if (index % 2 != 0)
                {
                    numbLeHis += 1;
                    leTextHis.text = "Lẻ \n" + numbLeHis;
                }
                else
                {
                    numbChanHis += 1;
                    chanTextHis.text = "Chẵn \n" + numbChanHis;
                }
            });
        }
        else
        {
            // Full strip: each image takes the sprite of the one after it, which drops the oldest,
            // and the last image loads the new colour.
            for (int i = 0; i < listImage.Count; i++)
            {
                Image image = listImage[i];
                if (i < listImage.Count - 1)
                {
                    image.sprite = listImage[i + 1].sprite;
                }
                else
                {
                    LoadAssetBundle.LoadSprite(image, "ui", index % 2 != 0 ? AppConfig.UIName.UI_XOC_DIA_ORANGE : AppConfig.UIName.UI_XOC_DIA_WHITE);

                    if (index % 2 != 0)
                    {
                        numbLeHis += 1;
                        leTextHis.text = "Lẻ \n" + numbLeHis;
                    }
                    else
                    {
                        numbChanHis += 1;
                        chanTextHis.text = "Chẵn \n" + numbChanHis;
                    }
                }
            }
        }

       
        if (listItemHis.Count < 9)
        {
            LoadAssetBundle.LoadPrefab("prefabs", "Item_Lich_Su_XD", objPre =>
            {
                // Only the newest item shows its arrow.
                for (int j = 0; j < listItemHis.Count; j++)
                {
                    listItemHis[j].SetShowArrow(false);
                }


                ItemHistoryXocDia item = objPre.GetComponent<ItemHistoryXocDia>();
                item.transform.SetParent(tf_parent_ls_item);
                // New items go first among the siblings while listItemHis appends, so the list
                // order and the on-screen order run opposite.
                item.transform.SetAsFirstSibling();
                item.transform.localScale = Vector3.one;

                item.SetInfo(result);
                item.SetShowArrow(true);
                listItemHis.Add(item);
            });
        }
        else
        {
            // Full list: each item copies the result of the next one, and the last item takes the
            // new result.
            for (int i = 0; i < listItemHis.Count; i++)
            {
                ItemHistoryXocDia item = listItemHis[i];
                if (i < listItemHis.Count - 1)
                {
                    item.SetInfo(listItemHis[i + 1].result);
                }
                else
                {
                    item.SetInfo(result);
                }
            }
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleVaoBanBinhThuong(params object[] param)
    {
        // Replaces the seat list, so the duplicate check below only compares names within this
        // incoming list.
        listPlayersView = new List<PlayersViewScript>();
        List<DataPlayer> listNguoiChoiTrongBan = (List<DataPlayer>)param[0];
        for (int i = 0; i < listNguoiChoiTrongBan.Count; i++)
        {
            PlayersViewScript p = GetPlayerViewWithName(listNguoiChoiTrongBan[i].displayName);
            if (p != null)
            {
                continue;
            }

            GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayer);
            objPlayer.transform.SetParent(objPanelPlayers);
            objPlayer.transform.localPosition = Vector3.zero;
            // Seats start at scale zero and are scaled in only after XepChoNgoi has placed them.
            objPlayer.transform.localScale = Vector3.zero;
            players.Add(objPlayer);

            p = objPlayer.GetComponent<PlayersViewScript>();
            if (p != null)
            {
                p.SetInfoPlayers(listNguoiChoiTrongBan[i].displayName, listNguoiChoiTrongBan[i].moneyChip.ToString(), listNguoiChoiTrongBan[i].vip, listNguoiChoiTrongBan[i].avatarID, listNguoiChoiTrongBan[i].fId);
                p.SetPlaying(listNguoiChoiTrongBan[i].isReady);
                listPlayersView.Add(p);
            }
        }

        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
        {
            StartCoroutine(GameControl.instance.ScaleNhieuPlayer(players));
        });
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void LeaveTable(params object[] param)
    {
        string namePlayer = ((string)param[0]);
        // Every leave is queued; the entries removed below are the ones handled right away.
        listThangThoatBan.Add(namePlayer);

        // The local user's name, or a name equal to the table ID, counts as this client leaving.
        if (namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || namePlayer.Equals(AppConfig.GameConfig.TableID.ToString()))
        {
            isMinhThoatBan = true;
            // Outside a round, the three in-game listeners are cleared and the controller stopped,
            // then the room scene loads 1.5 seconds later. During a round only isMinhThoatBan is
            // set.
            if (!isPlaying)
            {
                GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
                GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);
                GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(null);

                Controller.StopController();

                StartCoroutine(DelayOutTable(1.5f));
                return;
            }
        }

        // Another player leaving outside a round is scaled out and removed at once. During a round
        // the seat stays until SetAnimationNormal.
        if (!isPlaying)
        {
            PlayersViewScript p = GetPlayerViewWithName(namePlayer);
            if (p != null)
            {
                StartCoroutine(GameControl.instance.ScalePlayerVeKhong(p.gameObject));
                listPlayersView.Remove(p);
                listThangThoatBan.Remove(namePlayer);
            }
        }

        // With one or no seats left, a SendHuyCai request is sent.
        if(listPlayersView.Count <= 1)
        {
            ClickHuyCai();
        }
    }

    /// <summary>
    /// Hides the message popup and loads the room scene after the delay.
    /// </summary>
    IEnumerator DelayOutTable(float time)
    {
        yield return new WaitForSeconds(time);
        PopupAndLoadingScript.instance.messageSytem.onHide();
        LoadAssetBundle.LoadScene("room", "room");
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleNguoiChoiKhacVaoBan(params object[] param)
    {
        DataPlayer player = (DataPlayer)param[0];

        // Each call makes a new seat with the dealer mark from the data. The seat scales in by
        // itself after XepChoNgoi rearranges all seats.
        GameObject objPlayer = Instantiate(PopupAndLoadingScript.instance.objPlayer);
        objPlayer.transform.SetParent(objPanelPlayers.transform);
        objPlayer.transform.localPosition = Vector3.zero;
        objPlayer.transform.localScale = Vector3.zero;

        PlayersViewScript p = objPlayer.GetComponent<PlayersViewScript>();
        if (p != null)
        {
            p.SetInfoPlayers(player.displayName, player.moneyChip.ToString(), player.vip, player.avatarID, player.fId);
            p.SetActiveMaster(player.isMaster);
            listPlayersView.Add(p);
        }

        GameControl.instance.XepChoNgoi(listPlayersView, tf_pos_player, false, () =>
        {
            StartCoroutine(GameControl.instance.ScalePlayer(objPlayer));
        });

        SoundControl.instance.PlaySound("knock");
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name; returns the first match or null.
    /// </summary>
    PlayersViewScript GetPlayerViewWithName(string name_player)
    {
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            if (name_player.Equals(listPlayersView[i].GetNamePlayer()))
                return listPlayersView[i];
        }
        return null;
    }
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleSetDuaLamCai(params object[] param)
    {
        string nameLamCai = (string)param[0];
        // An empty name, or one with no seat, changes nothing.
        if (!string.IsNullOrEmpty(nameLamCai))
        {
            PlayersViewScript p = GetPlayerViewWithName(nameLamCai);
            if (p != null)
            {
                p.isMaster = true;
                p.SetActiveMaster(true);

                // Starts from the non-dealer layout, then switches to the dealer layout if the
                // named player is the local user. The local dealer cannot bet and loses every chip
                // and door control.
                isLamCai = false;
                objHuyCuoc.SetActive(true);
                objDatLai.SetActive(true);
                objDatX2.SetActive(true);

                if (nameLamCai.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    isLamCai = true;
                    objHuyCuoc.SetActive(false);
                    objDatLai.SetActive(false);
                    objDatX2.SetActive(false);

                    for (int i = 0; i < objMucCuocs.Length; i++)
                    {
                        objMucCuocs[i].SetActive(false);
                    }

                    objCuaCuocTatCa.SetActive(false);
                    for (int i = 0; i < objCuaCuoc.Length; i++)
                    {
                        objCuaCuoc[i].SetActive(false);
                    }

                    PopupAndLoadingScript.instance.toast.showToast("Bạn đang làm cái");
                }
                else
                {
                    PopupAndLoadingScript.instance.toast.showToast("Người chơi " + nameLamCai + " đang làm cái.");

                    for (int i = 0; i < objMucCuocs.Length; i++)
                    {
                        objMucCuocs[i].SetActive(true);
                    }

                    objCuaCuocTatCa.SetActive(true);
                    for (int i = 0; i < objCuaCuoc.Length; i++)
                    {
                        objCuaCuoc[i].SetActive(true);
                    }
                }
            }
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleHuyLamCai(params object[] param)
    {
        // Restores every betting control for the local user; no seat's dealer mark is cleared
        // here.
        isLamCai = false;
        objHuyCuoc.SetActive(true);
        objDatLai.SetActive(true);
        objDatX2.SetActive(true);

        for (int i = 0; i < objCuaCuoc.Length; i++)
        {
            objCuaCuoc[i].SetActive(true);
        }

        for (int i = 0; i < objMucCuocs.Length; i++)
        {
            objMucCuocs[i].SetActive(true);
        }

        objCuaCuocTatCa.SetActive(true);
    }
    
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleBatDauChoi(params object[] param)
    {
        // Door highlights and per-door labels from the last round are hidden immediately.
        StartCoroutine(HideEffect(0f));

        isPlaying = true;

        isOne = false;
        tongSoLanDaDatCuoc = 0;

        if (listChipTrenBan.Count > 0)
        {
            for (int i = 0; i < listChipTrenBan.Count; i++)
            {
                Destroy(listChipTrenBan[i]);
            }
            listChipTrenBan.Clear();
        }

        // An all-in chip is refreshed to the current cash, which changed during the last round.
        if (currentMucCuoc != null)
        {
            if (currentMucCuoc.tattay)
            {
                currentMucCuoc.muccuoc = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
            }
        }

        animXocDia.Play("normal");
        isDatLai = true;
        RunSkeletonAnim(skeletonAnimations[0]);
        // Betting opens only after the shake clip ends. SetAnimationNormal waits for the clip's
        // length, then this callback starts the timer, clears the bet flags and re-shows the doors
        // unless the local user is dealer.
        XocDiaAnim(() =>
        {
            SetTime();
            isStartGame = true;
            isDangDatCuoc = false;
            isDangDatCuoc2 = false;

            if (!isLamCai)
            {
                for (int i = 0; i < objCuaCuoc.Length; i++)
                {
                    objCuaCuoc[i].SetActive(true);
                }
            }

            SoundControl.instance.PlayVibrate();

        });

        SoundControl.instance.PlaySound("shaking");
    }

    /// <summary>
    /// Plays the second skeleton animation, then starts the 15 second countdown. OnClickDatLai and
    /// OnClickDatX2 require that countdown to be above zero.
    /// </summary>
    void SetTime()
    {
        RunSkeletonAnim(skeletonAnimations[1], () =>
        {
            timeCountDown.SetTime(15);
        });
    }

    /// <summary>
    /// Shows the skeleton and plays its "animation" clip once on track 0. When the clip completes,
    /// it hides the skeleton and calls callBack if one was given.
    /// </summary>
    private void RunSkeletonAnim(SkeletonGraphic skeletonAnim, UnityAction callBack = null)
    {
        skeletonAnim.gameObject.SetActive(true);

        var track = skeletonAnim.AnimationState.SetAnimation(0, "animation", false);
        track.Complete += delegate (Spine.TrackEntry entry)
        {
            skeletonAnim.gameObject.SetActive(false);

            if (callBack != null)
                callBack();
        };
    }
   
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleDatCuaCuoc(params object[] param)
    {
        // param[0] and param[2] are parallel: amount i goes on door cuaDat[i], and both arrays are
        // walked by index. Door values index objCuaCuoc, TienCuocTheoCua and txt_money_dat_cuoc
        // directly.
        long[] arr_mucCuoc = (long[])param[0];
        string nameDatCuaCuoc = (string)param[1];
        int[] cuaDat = (int[])param[2];
        bool isListen = (bool)param[3];
        long moneyDatCua = 0;

        bool tattay = false;

        PlayersViewScript p = GetPlayerViewWithName(nameDatCuaCuoc);

        // The bet counts as all-in when its first amount is at least the seat's shown money, e.g.
        // 5000 against 4000. A zero amount never counts.
        if (p != null && arr_mucCuoc[0] >= p.money && arr_mucCuoc[0] != 0)
        {
            tattay = true;
        }
     
        if (p != null)
        {
            // Money before any deduction, passed to each chip.
            long moneyBefor = p.money;

            if (nameDatCuaCuoc.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                tongSoLanDaDatCuoc += 1;
            }

            for (int i = 0; i < arr_mucCuoc.Length; i++)
            {
                // Deducts each amount and clamps at zero. Example: money 100 with bets 60 and 60
                // goes to 40, then 0, while moneyDatCua still grows by 120.
                p.money -= arr_mucCuoc[i];
                if (p.money < 0)
                    p.money = 0;

                if (p.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    // Keeps the local cash in step; the re-bet and double checks compare against
                    // it.
                    AppConfig.ClientConfig.UserInfo.CASH_SILVER = p.money;
                }

                p.moneyDatCua += arr_mucCuoc[i];

                moneyDatCua += arr_mucCuoc[i];
                if (nameDatCuaCuoc.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    CuaHienTai.Add(cuaDat[i]);
                    TienDatCuaHienTai.Add(arr_mucCuoc[i]);

                    TienCuocTheoCua[cuaDat[i]] += arr_mucCuoc[i];
                    txt_money_dat_cuoc[cuaDat[i]].transform.parent.gameObject.SetActive(true);
                    txt_money_dat_cuoc[cuaDat[i]].text = MoneyHelper.FormatRelativelyWithoutUnit(TienCuocTheoCua[cuaDat[i]]);
                    SoundControl.instance.PlaySound("nemxu");
                }

            }

            UpdateMoney(nameDatCuaCuoc, p.money);

            // Cleared by any seated player's bet update, which re-enables bet clicks.
            isDangDatCuoc2 = false;

            for (int i = 0; i < cuaDat.Length; i++)
            {
                // Each chip starts at the player's position, expressed in the door's third child
                // where chips are kept. It then flies to a random point within about ±50 by ±40 of
                // that child's centre.
                Vector3 _vector = objCuaCuoc[cuaDat[i]].transform.GetChild(2).transform.InverseTransformPoint(p.transform.position);

                GameObject obj = Instantiate(objPreChip);
                obj.SetActive(true);
                obj.transform.SetParent(objCuaCuoc[cuaDat[i]].transform.GetChild(2).transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = _vector;

                IconChip iconChip = obj.GetComponent<IconChip>();
                iconChip.tattay = tattay;
                iconChip.SetInfoMucCuoc(arr_mucCuoc[i], p, moneyBefor);

                
                obj.transform.DOLocalMove(new Vector3(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-40, 40), 0), 0.4f).OnComplete(delegate
                {
                    // The cancel button regains full colour only when a fly-in ends, which matches
                    // isDangDatCuoc.
                    isDangDatCuoc = false;
                    huycuocImg.color = new Color32(255, 255, 255, 255);
                   
                });

                listChipTrenBan.Add(obj);
                // Chips are tracked both on the table and on the player, so a cancel can fly them
                // back to the player.
                p.listChip.Add(obj);
            }
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleHuyCuoc(params object[] param)
    {
        string namePlayer = (string)param[0];
        PlayersViewScript pl = GetPlayerViewWithName(namePlayer);
        if (pl != null)
        {
            // Each of the player's chips is reparented to the player with its position kept,
            // tweened to the player's centre, then destroyed.
            for (int i = 0; i < pl.listChip.Count; i++)
            {
                var abc = pl.transform.InverseTransformPoint(pl.listChip[i].transform.parent.transform.position);
                pl.listChip[i].transform.SetParent(pl.transform);
                pl.listChip[i].transform.localPosition = abc;
                GameObject obj = pl.listChip[i];
                obj.transform.DOLocalMove(Vector3.zero, 0.4f).OnComplete(delegate
                {
                    Destroy(obj);
                    listChipTrenBan.Remove(obj);
                    pl.listChip.Remove(obj);
                });
            }
        }

        // This reset comes before the null check, so any cancel update clears the local count,
        // whoever sent it.
        tongSoLanDaDatCuoc = 0;

        if (pl == null)
            return;

        // Refunds the whole stake the seat placed this round.
        pl.HienTienBiTruHoacDuocCong(pl.moneyDatCua);
        pl.money += pl.moneyDatCua;

        if (pl.GetNamePlayer().Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            // For the local user, the per-door totals and labels are zeroed, the current-round
            // bets are forgotten, and re-bet is allowed again.
            for (int i = 0; i < txt_money_dat_cuoc.Length; i++)
            {
                TienCuocTheoCua[i] = 0;
                txt_money_dat_cuoc[i].transform.parent.gameObject.SetActive(false);
            }

            AppConfig.ClientConfig.UserInfo.CASH_SILVER = pl.money;

            CuaHienTai.Clear();
            TienDatCuaHienTai.Clear();

            isDatLai = true;
        }

        pl.moneyDatCua = 0;
        UpdateMoney(namePlayer, pl.money);
        // Emptied now; the running tweens keep their own chip references and destroy the chips
        // when they finish.
        pl.listChip.Clear();
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleKetThucGame(params object[] param)
    {
        List<DataPlayer> listDataPlayer = (List<DataPlayer>)param[0];
        // The result arrives as a string; int.Parse throws if it is not an integer.
        result = int.Parse((string)param[1]);

        isStartGame = false;
        // Sequence: the third skeleton animation, then coin sprites and chip payouts in
        // SetKetQuaChanLe, then the bowl lift, history and money updates in its callback.
        RunSkeletonAnim(skeletonAnimations[2], () =>
        {
            SetKetQuaChanLe(() =>
            {
                MoBat();
                UpdateHistory();
                UpdateThongTinKhiKetThucGame(listDataPlayer);
            });
        });
    }

    void UpdateThongTinKhiKetThucGame(List<DataPlayer> listDataPlayer)
    {
        // The finished round's bets replace the older ones as the source for OnClickDatLai.
        CuaVanTruoc.Clear();
        TienDatCuaVanTruoc.Clear();
        CuaVanTruoc.AddRange(CuaHienTai);
        TienDatCuaVanTruoc.AddRange(TienDatCuaHienTai);

        CuaHienTai.Clear();
        TienDatCuaHienTai.Clear();

        for (int i = 0; i < listDataPlayer.Count; i++)
        {
            DataPlayer data = listDataPlayer[i];
            long tienBiTru = data.tienBiTru;

            PlayersViewScript p = GetPlayerViewWithName(data.displayName);
            if (p != null)
            {
                p.moneyDatCua = 0;
                // Server money overrides the locally tracked total.
                p.money = data.moneyChip;
                p.HienTienBiTruHoacDuocCong(tienBiTru);
                if (data.displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
                {
                    // A positive tienBiTru plays the win sound; zero or negative plays the bet
                    // sound.
                    if (tienBiTru > 0)
                    {
                        SoundControl.instance.PlaySound("win");
                    }
                    else
                    {
                        SoundControl.instance.PlaySound("bet");
                    }
                }

                p.SetTien(data.moneyChip);
                p.listChip.Clear();
            }

            if (data.displayName.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                AppConfig.ClientConfig.UserInfo.CASH_SILVER = data.moneyChip;
            }
        }

        isPlaying = false;
        // ResetBat runs 5 seconds later. SetAnimationUpBat also lowers the bowl 5 seconds after
        // MoBat.
        Invoke("ResetBat", 5f);

        // Only for users at level 0 or below: Xóc Đĩa rounds are counted (the other games' count
        // restarts), and from 5 on a VIP upgrade is requested every time.
        if (AppConfig.ClientConfig.UserInfo.LEVEL <= 0)
        {
            GameControl.instance.NumGames = 0;
            GameControl.instance.NumGamesXD += 1;
            if (GameControl.instance.NumGamesXD >= 5)
            {
                Controller.OnHandleUIEvent("UpVipRequest");
            }
        }
    }

    /// <summary>
    /// Lowers the bowl and puts every coin image back to white at (-50, 0). This gives the next
    /// reveal's random offsets a fixed starting point.
    /// </summary>
    void ResetBat()
    {
        batTf.DOLocalMoveY(0f, 0.4f).OnComplete(delegate
        {
            for (int i = 0; i < chanleImgs.Length; i++)
            {
                LoadAssetBundle.LoadSprite(chanleImgs[i], "ui", "white");
                chanleImgs[i].transform.localPosition = new Vector3(-50f, 0f, 0f);
            }
        });
    }

    /// <summary>
    /// Highlights door result - 1, plus door 1 when numbWhites is odd or door 0 when it is even.
    /// Example: result 5 gives 1 white, which highlights doors 4 and 1.
    /// </summary>
    void HienCuaThangVaGomChipThuaVaoDia(int numbWhites)
    {
        objCuaCuoc[(result - 1)].transform.GetChild(0).gameObject.SetActive(true);

        if (numbWhites % 2 != 0)
        {
            objCuaCuoc[1].transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            objCuaCuoc[0].transform.GetChild(0).gameObject.SetActive(true);
        }

        // The loaded chip serves only as a template and is destroyed after the loop.
        LoadAssetBundle.LoadPrefab("prefabs", "Chip", obj =>
        {
            for (int i = 0; i < objCuaCuoc.Length; i++)
            {
                int countChild = objCuaCuoc[i].transform.GetChild(2).transform.childCount;
                GameObject objParent = objCuaCuoc[i].transform.GetChild(2).gameObject;
                // Chips on losing doors fly to the plate. On the winning door, each chip gets a
                // twin of the same amount, and after one second both fly to the owner.
                if (i != result - 1)
                {
                    if (countChild > 0)
                    {
                        StartCoroutine(GomChipThuaVaoDia(objParent, countChild));
                    }
                }
                else
                {
                    List<GameObject> list_chip = new List<GameObject>();
                    for (int b = 0; b < countChild; b++)
                    {
                        GameObject child = objCuaCuoc[i].transform.GetChild(2).transform.GetChild(b).gameObject;
                        PlayersViewScript playersView = child.GetComponent<IconChip>().player;
                        GameObject objChip = Instantiate(obj);
                        objChip.transform.SetParent(objParent.transform);
                        objChip.transform.localScale = Vector3.one;
                        // long.Parse needs the chip's object name to be its numeric amount.
                        objChip.GetComponent<IconChip>().SetInfoMucCuoc(long.Parse(child.name), playersView);
                        objChip.transform.DOLocalMove(new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), 0), 0.4f);
                        list_chip.Add(child);
                        list_chip.Add(objChip);
                        listChipTrenBan.Add(objChip);

                        // The fly-back starts once the last chip is paired, so an empty winning
                        // door starts none.
                        if (b == countChild - 1)
                        {
                            StartCoroutine(BayChipVePlayer(list_chip, 1));
                        }
                    }
                }
            }

            Destroy(obj);
        });

        // Highlights and per-door labels hide 4 seconds later.
        StartCoroutine(HideEffect(4));
    }

    /// <summary>
    /// Waits to the end of the frame, then converts the plate position into the chip container's
    /// space, shifted 50 units left. Each chip moves there and is hidden. Only the first length
    /// children, as counted by the caller, are moved.
    /// </summary>
    IEnumerator GomChipThuaVaoDia(GameObject parentChip, int length)
    {
        yield return new WaitForEndOfFrame();
        var toDia = parentChip.transform.InverseTransformPoint(diaTf.position);
        toDia.x -= 50;
        for (int i = 0; i < length; i++)
        {
            GameObject obj = parentChip.transform.GetChild(i).gameObject;
            obj.transform.DOLocalMove(toDia, 0.4f).OnComplete(delegate
            {
                obj.SetActive(false);
            });
        }
    }

    /// <summary>
    /// After the delay, each chip is reparented to the transform in its IconChip.parent and tweened
    /// to that transform's origin. SetParent keeps world position by default, so the chip animates
    /// from the table. Once the last chip has started, ClearChipTrenBan destroys the table chips 2
    /// seconds later.
    /// </summary>
    IEnumerator BayChipVePlayer(List<GameObject> listChip, float time)
    {
        yield return new WaitForSeconds(time);

        List<GameObject> list = new List<GameObject>();
        list.AddRange(listChip);
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i].GetComponent<IconChip>().parent;
            list[i].transform.SetParent(t);
            list[i].transform.DOLocalMove(Vector3.zero, 0.4f);

            if (i == list.Count - 1)
            {
                StartCoroutine(ClearChipTrenBan(2));
            }
        }


    }

    /// <summary>
    /// Moves the selection to the clicked chip, resizing the old one to 90 and the new one to 117.
    /// Ignored until HandleSetMucCuoc has set a selection.
    /// </summary>
    void ClickMucCuoc(GameObject obj)
    {
        if (currentMucCuoc != null)
        {
            currentMucCuoc.SetSize(90, 90);
            currentMucCuoc = obj.GetComponent<IconChip>();
            currentMucCuoc.SetSize(117, 117);
        }
    }

    void ClickCuaCuoc(GameObject obj)
    {
        // Checks run in order: the 10-bet limit, then the dealer block, then round started. A
        // pending request makes the click do nothing, with no toast.
        if (tongSoLanDaDatCuoc >= 10)
        {
            PopupAndLoadingScript.instance.toast.showToast (AppConfig.ClientConfig.Language.GetText("ingame_xd_dat_10_lan"));
            return;
        }

        if (!isLamCai)
        {
            if (isStartGame)
            {
                if (!isDangDatCuoc2)
                {
                    isDangDatCuoc2 = true;
                    isDangDatCuoc = true;
                    huycuocImg.color = new Color32(98, 98, 98, 255);

                    // currentMucCuoc must be set by now; for an all-in chip this amount is the
                    // whole cash.
                    long value = currentMucCuoc.muccuoc;

                    int cuaCuoc = int.Parse(obj.name);

                    Controller.OnHandleUIEvent("DatCuaCuocRequest", value, cuaCuoc);
                }
            }
            else
            {
                PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("ingame_xd_chua_bd"));
            }
        }
        else
        {
            PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("ingame_xd_dang_lc_ko_dc"));
        }
    }
    
    /// <summary>
    /// After confirmation, it leaves at once outside a round. During a round it shows the
    /// leave_table message and sets isLeaveTable, and SetAnimationUpBat sends the request after the
    /// bowl closes.
    /// </summary>
    public void OnClickBack()
    {
        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quittable"), () =>
        {
            if (isPlaying)
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("leave_table"));
                isLeaveTable = true;
            }
            else
            {
                Controller.OnHandleUIEvent("LeaveTableRequest");
            }
        });
    }

    public void OnClickSetting()
    {
        LoadAssetBundle.LoadScene("setting", "setting");
    }

    #region Xc Php

    public void OnClickDatLai()
    {
        if (tongSoLanDaDatCuoc >= 10)
        {
            PopupAndLoadingScript.instance.toast.showToast (AppConfig.ClientConfig.Language.GetText("ingame_xd_dat_10_lan"));
            return;
        }

        if (!isLamCai)
        {
            if (isStartGame)
            {
                // Needs re-bet still unused this round, no pending request, time left and a
                // previous round with bets. The previous doors and amounts go out as one request.
                // Example: previous amounts 1000 and 500 need at least 1500 cash.
                if (isDatLai && !isDangDatCuoc2 && timeCountDown.timeCurrent > 0 && CuaVanTruoc.Count > 0 && TienDatCuaVanTruoc.Count > 0)
                {
                    long tongtienCuocDatLai = TinhTongTienDatCua(TienDatCuaVanTruoc);
                    if (AppConfig.ClientConfig.UserInfo.CASH_SILVER >= tongtienCuocDatLai)
                    {
                        isDangDatCuoc2 = true;
                        isDangDatCuoc = true;
                        huycuocImg.color = new Color32(98, 98, 98, 255);

                        Controller.OnHandleUIEvent("DatCuocX2VaLaiRequest", CuaVanTruoc, TienDatCuaVanTruoc);

                        isDatLai = false;
                    }
                    else
                    {
                        PopupAndLoadingScript.instance.toast.showToast (AppConfig.ClientConfig.Language.GetText("not_enought_gold_dat_lai"));
                    }
                }
            }
            else
            {
                PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("ingame_xd_chua_bd"));
            }
        }
        else
        {
            PopupAndLoadingScript.instance.toast.showToast (AppConfig.ClientConfig.Language.GetText("ingame_xd_dang_lc_ko_dc"));
        }
    }

    /// <summary>
    /// Sums the list; an empty list gives 0.
    /// </summary>
    long TinhTongTienDatCua(List<long> list)
    {
        long total = 0;
        for (int i = 0; i < list.Count; i++)
        {
            total += list[i];
        }
        return total;
    }

    /// <summary>
    /// Resends this round's bets unchanged, which doubles the stake on each door, e.g. 200 on a
    /// door becomes 400. It uses the same request as re-bet and needs cash at least equal to the
    /// current total. It shows no toast when cash is short and leaves isDatLai untouched.
    /// </summary>
    public void OnClickDatX2()
    {
        if (tongSoLanDaDatCuoc >= 10)
        {
            PopupAndLoadingScript.instance.toast.showToast (AppConfig.ClientConfig.Language.GetText("ingame_xd_dat_10_lan"));
            return;
        }

        if (!isLamCai)
        {
            if (isStartGame)
            {
                if (!isDangDatCuoc2 && timeCountDown.timeCurrent > 0 && CuaHienTai.Count > 0 && TienDatCuaHienTai.Count > 0)
                {
                    long tongtienCuocDatLai = TinhTongTienDatCua(TienDatCuaHienTai);
                    if (AppConfig.ClientConfig.UserInfo.CASH_SILVER >= tongtienCuocDatLai)
                    {
                        isDangDatCuoc2 = true;
                        isDangDatCuoc = true;
                        huycuocImg.color = new Color32(98, 98, 98, 255);

                        Controller.OnHandleUIEvent("DatCuocX2VaLaiRequest", CuaHienTai, TienDatCuaHienTai);
                    }
                }
            }
            else
            {
                PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("ingame_xd_chua_bd"));
            }
        }
        else
        {
            PopupAndLoadingScript.instance.toast.showToast (AppConfig.ClientConfig.Language.GetText("ingame_xd_dang_lc_ko_dc"));
        }
    }

    public void OnClickHuyCuoc()
    {
        if (!isLamCai)
        {
            if (isStartGame)
            {
                // Sends a cancel only after the last chip fly-in has ended and the local user has
                // bets this round; otherwise nothing happens.
                if (!isDangDatCuoc && CuaHienTai.Count > 0 && TienDatCuaHienTai.Count > 0)
                {
                    Controller.OnHandleUIEvent("HuyCuocRequest");
                }
            }
            else
            {
                PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("ingame_xd_chua_bd"));
            }
        }
        else
        {
            PopupAndLoadingScript.instance.toast.showToast (AppConfig.ClientConfig.Language.GetText("ingame_xd_dang_lc_ko_dc"));
        }
    }

    #endregion

    /// <summary>
    /// Selects the given chip as all-in: its amount becomes the whole current cash, and
    /// HandleBatDauChoi refreshes it each round. Ignored until a selection exists.
    /// </summary>
    public void ClickTatTay(GameObject obj)
    {
        if (currentMucCuoc != null)
        {
            currentMucCuoc.SetSize(90, 90);
            currentMucCuoc = obj.GetComponent<IconChip>();
            currentMucCuoc.SetSize(117, 117);
            currentMucCuoc.muccuoc = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
            currentMucCuoc.tattay = true;
        }
    }

    public void ClickLamCai()
    {
        Controller.OnHandleUIEvent("SendLamCai");
    }

    /// <summary>
    /// LeaveTable also sends this automatically when one or no seats remain.
    /// </summary>
    public void ClickHuyCai()
    {
        Controller.OnHandleUIEvent("SendHuyCai");
    }

    public void ClickChat()
    {
        LoadAssetBundle.LoadScene("chat", "chat");
    }

    /// <summary>
    /// Callers must pass a seated name, because the lookup result is used without a null check.
    /// </summary>
    void UpdateMoney(string namePlayer, long money)
    {
        PlayersViewScript p = GetPlayerViewWithName(namePlayer);
        p.SetTien(money);
    }

    /// <summary>
    /// Hides each door's first child, the highlight, and zeroes the per-door totals.
    /// txt_money_dat_cuoc must not be longer than the six totals.
    /// </summary>
    IEnumerator HideEffect(float time)
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < objCuaCuoc.Length; i++)
        {
            objCuaCuoc[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        for (int i = 0; i < txt_money_dat_cuoc.Length; i++)
        {
            TienCuocTheoCua[i] = 0;
            txt_money_dat_cuoc[i].transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After the delay, destroys every chip on the table, including the payout twins, and empties
    /// the list.
    /// </summary>
    IEnumerator ClearChipTrenBan(float time)
    {
        yield return new WaitForSeconds(time);
        if (listChipTrenBan.Count > 0)
        {
            for (int i = 0; i < listChipTrenBan.Count; i++)
            {
                Destroy(listChipTrenBan[i]);
            }
            listChipTrenBan.Clear();
        }
    }

    /// <summary>
    /// Plays the shake clip; SetAnimationNormal then waits for the clip's length before calling
    /// back.
    /// </summary>
    private void XocDiaAnim(UnityAction callback)
    {
        animXocDia.Play("Xoc");
        StartCoroutine(SetAnimationNormal(callback));
    }

    /// <summary>
    /// Lifts the bowl to y 600 over 0.4 seconds; SetAnimationUpBat brings it back after 5 seconds.
    /// </summary>
    private void MoBat()
    {
        batTf.gameObject.SetActive(true);
        batTf.DOLocalMoveY(600, 0.4f);

        StartCoroutine(SetAnimationUpBat());
    }

    IEnumerator SetAnimationNormal(UnityAction callback = null)
    {
        // Waits to frame end so GetCurrentAnimatorStateInfo reads the state started by Play, which
        // Unity applies on the next animator update.
        yield return new WaitForEndOfFrame();
        float time = animXocDia.GetCurrentAnimatorStateInfo(0).length;

        yield return new WaitForSeconds(time);

        if (callback != null)
            callback();

        animXocDia.Play("normal");

        // The coin images from the reveal are hidden after the shake or after the bowl closes.
        for (int i = 0; i < chanleImgs.Length; i++)
        {
            chanleImgs[i].gameObject.SetActive(false);
        }

        // Handles leaves deferred during the round. If this client is among them, it exits and the
        // loop stops. Other names have their seats destroyed and removed from both lists.
        for (int i = 0; i < listThangThoatBan.Count; i++)
        {
            var namePlayer = listThangThoatBan [i];
            if (namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || namePlayer.Equals(AppConfig.GameConfig.TableID.ToString()))
            {
                GameControl.instance.cubeia.SetDataListenerServiceInGame(null);
                GameControl.instance.cubeia.SetDataListenerGameTransportInGame(null);

                Controller.StopController();

                StartCoroutine(DelayOutTable(1.5f));
                break;
            }

            PlayersViewScript p = GetPlayerViewWithName(namePlayer);
            if (p != null)
            {
                Destroy(p.gameObject);
                listPlayersView.Remove(p);
                listThangThoatBan.Remove(namePlayer);
            }
        }
    }

    /// <summary>
    /// After 5 seconds the bowl returns to y 0, then SetAnimationNormal runs. A leave from
    /// OnClickBack or this client's leave event then sends LeaveTableRequest.
    /// </summary>
    IEnumerator SetAnimationUpBat()
    {
        yield return new WaitForSeconds(5f);

        batTf.gameObject.SetActive(true);

        batTf.DOLocalMoveY (0, 0.4f).OnComplete (delegate
        {
            StartCoroutine(SetAnimationNormal());

            if (isLeaveTable || isMinhThoatBan)
            {
                this.Controller.OnHandleUIEvent("LeaveTableRequest");
            }
        });
    }

    /// <summary>
    /// Maps result to the number of white coin images: 1→2, 2→3, 3→0, 4→3, 5→1, 6→4. No case runs
    /// for any other value, so callback is never called and HandleKetThucGame's bowl, history and
    /// money steps do not happen.
    /// </summary>
    private void SetKetQuaChanLe(UnityAction callback)
    {
        switch (result)
        {
            case 1:

                LoadSpriteChanLe(2, callback);

                break;

            case 2:

                LoadSpriteChanLe(3, callback);

                break;

            case 3:

                LoadSpriteChanLe(0, callback);

                break;

            case 4:

                LoadSpriteChanLe(3, callback);

                break;

            case 5:

                LoadSpriteChanLe(1, callback);

                break;

            case 6:

                LoadSpriteChanLe(4, callback);

                break;
        }
    }

    /// <summary>
    /// Sets the first numWhites images white and the rest orange. Once its sprite loads, each image
    /// moves to a random point in a square around its position. numWhites must not exceed
    /// chanleImgs.Length. Highlighting, chip payouts and callback start right after the loads
    /// begin, without waiting for them.
    /// </summary>
    private void LoadSpriteChanLe(int numWhites, UnityAction callback)
    {
        for (int i = 0; i < numWhites; i++)
        {
            UnityEngine.UI.Image image = chanleImgs[i];
            LoadAssetBundle.LoadSprite(image, "ui", AppConfig.UIName.UI_XOC_DIA_WHITE, () =>
            {
                image.SetNativeSize();
                float posX = image.transform.localPosition.x;
                float posY = image.transform.localPosition.y;
                image.transform.localPosition = new Vector3(UnityEngine.Random.Range(posX - (30 + i * 4), posX + (30 + i * 4)), UnityEngine.Random.Range(posY - (30 + i * 4), posY + (30 + i * 4)), 0);
                image.gameObject.SetActive(true);
            });
        }

        for (int i = numWhites; i < chanleImgs.Length; i++)
        {
            UnityEngine.UI.Image image = chanleImgs[i];
            LoadAssetBundle.LoadSprite(image, "ui", AppConfig.UIName.UI_XOC_DIA_ORANGE, () =>
            {
                image.SetNativeSize();
                float posX = image.transform.localPosition.x;
                float posY = image.transform.localPosition.y;
                image.transform.localPosition = new Vector3(UnityEngine.Random.Range(posX - (30 + i * 4), posX + (30 + i * 4)), UnityEngine.Random.Range(posY - (30 + i * 4), posY + (30 + i * 4)), 0);
                image.gameObject.SetActive(true);
            });
        }

        HienCuaThangVaGomChipThuaVaoDia(numWhites);

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Adds the amount to the seat's money and shows the total, e.g. 3000 plus 1200 shows 4200.
    /// Unknown names are ignored, and the local cash value is not touched.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void NhanTienTuSV(params object[] param)
    {
        string namePlayer = (string)param[0];
        long tienthang = (long)param[1];

        PlayersViewScript p = GetPlayerViewWithName(namePlayer);
        if (p != null)
        {
            tienthang += p.money;
            p.money = tienthang;
            p.SetTien(tienthang);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void HandleChatTrongGame(params object[] param)
    {
        string namePlayer = (string)param[0];
        string userID = (string)param[1];
        string text = (string)param[2];
        string emotion = (string)param[3];
        PlayersViewScript p = GetPlayerViewWithName(namePlayer);
        if (p != null)
        {
            // Text takes priority: a non-empty text is shown and saved, otherwise the emotion is.
            // Chats from unseated names are dropped, and ON_CHAT is posted only for seated ones.
            if (!string.IsNullOrEmpty(text))
            {
                p.SetChat(text);
                GameControl.instance.SaveHistoryChat(namePlayer, text, "", 0, null);
            }
            else
            {
                p.SetChatEmotion(emotion);
                GameControl.instance.SaveHistoryChat(namePlayer, "", emotion, 0, null);
            }
            EventDispatcherExtendsion.postEvent(this, EventID.ON_CHAT);
        }
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ShowUpVip(params object[] param)
    {
        // Sets the local seat's VIP display to 1 and shows the confirmation; the local user must
        // be seated.
        PlayersViewScript p = GetPlayerViewWithName(AppConfig.ClientConfig.UserInfo.UNAME);
        p.SetVip(1);
        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
    }

    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    void ChangeBetTable(params object[] param)
    {
        long newBet = (long)param[0];
        // Only two values are passed, so SetInfoTable just updates the labels. Each seat is then
        // marked playing only if it is the dealer, set not ready, and the bet-change scene is
        // unloaded.
        SetInfoTable(AppConfig.GameConfig.TableID, newBet);
        for (int i = 0; i < listPlayersView.Count; i++)
        {
            listPlayersView[i].SetPlaying(listPlayersView[i].isMaster);
            listPlayersView[i].SetReady(false);
        }

        PopupAndLoadingScript.instance.toast.showToast(string.Format(AppConfig.ClientConfig.Language.GetText("change_bet_table"), newBet));

        GameControl.instance.UnloadScene("change_bet");
    }
}
