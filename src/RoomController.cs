using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using com.cubeia.firebase.io.protocol;
using com.cubeia.firebase.io.protocol;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.CoreBase;
using Interface;
using Styx;
using Newtonsoft.Json.Linq;
using System;
using Listener;
using System.Collections.Generic;
using System.Text;
using AppConfig;
using com.cubeia.firebase.io.protocol.Enums;

/// <summary>
/// Room-screen controller. It sends JSON service requests and table-join packets through
/// GameControl.instance.cubeia, and receives the replies through two listeners. Service replies are
/// dispatched by their "evt" string to updates of the view, shared user info and other scripts'
/// singleton instances.
/// </summary>
public class RoomController : BaseAppController
{
    /// <summary>
    /// Set only by SendPlayNowRequest and cleared only in HandleJoinTableTransport on a failed
    /// join, so each play-now request triggers at most one "AgainSendPlayNowRequest" retry.
    /// </summary>
    private bool isPlayNow = false;
    public RoomController(IView view) : base(view)
    {

    }

    public override void StartController()
    {
        // The base setup runs before the listeners are attached. From that point, service packets
        // reach HandleServiceTransport and join replies reach HandleJoinTableTransport, until a
        // successful join sets both listeners to null.
        base.StartController();
        DataListener dataListener = new DataListener(new HandleResponse(this.HandleServiceTransport));
        GameControl.instance.cubeia.SetDataListenerServiceRoom(dataListener);
        DataListener dataListenerJoinTable = new DataListener(new HandleResponse(this.HandleJoinTableTransport));
        GameControl.instance.cubeia.SetDataListenerJoinTableRoom(dataListenerJoinTable);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendSelectGame(params object[] param)
    {
        string id_game = AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID;
        // int.Parse throws a FormatException if CURRENT_GAME_ID is empty or not numeric, so the
        // request below is then never sent.
        int id = int.Parse(id_game);
        JObject jObj = new JObject();
        // The request carries only the "evt" key and no other field.
        jObj["evt"] = "selectROnly";
        GameControl.instance.cubeia.sendService(jObj);
        Debug.LogError(jObj.ToString());
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendSelectBetRequest(params object[] param)
    {
        // param[0] must be an ItemBet. An empty param array throws IndexOutOfRangeException, and
        // any other type throws InvalidCastException.
        ItemBet item = (ItemBet)param[0];
        SendSelectBet(item);
    }

    /// <summary>
    /// Builds the "playnow" request from the bet's Mark (key "M"), plus the money type (key "D")
    /// and play type (key "S") taken from GameConfig. It can also be called directly with any
    /// ItemBet, for example one taken from GameControl.instance.lItemBet.
    /// </summary>
    public void SendSelectBet(ItemBet it)
    {
        JObject jObj = new JObject();
        jObj["evt"] = "playnow";
        jObj["D"] = AppConfig.GameConfig.TYPE_MONEY;
        jObj["M"] = it.Mark;
        jObj["S"] = AppConfig.GameConfig.TYPE_PLAY_GAME;
        GameControl.instance.cubeia.sendService(jObj);

    }

    /// <summary>
    /// Returns IEnumerator to match the listener's HandleResponse delegate. The packet must be a
    /// ServiceTransportPacket, and its servicedata is decoded as UTF-8 JSON. The "evt" value picks
    /// the branch, and unknown values fall through doing nothing. A missing "evt" makes ToString
    /// throw on null before the switch.
    /// </summary>
    private IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        ServiceTransportPacket servicePacket = (ServiceTransportPacket) protocolObject;
        string jsonServiceTransportPacket = Encoding.UTF8.GetString(servicePacket.servicedata);
        Debug.LogError("Room====> " + jsonServiceTransportPacket);
        JObject serviceData = JObject.Parse(jsonServiceTransportPacket);
        string evt = serviceData["evt"].ToString();
        switch (evt)
        {
            case "10":
                Debug.LogError("2.=========================");
                PopupAndLoadingScript.instance.HideLoading();
                // The message prefers "data" over "Cmd". If neither key exists, an empty string is
                // passed to OnShow.
                string cmd = string.Empty;
                if (serviceData["data"] != null)
                {
                    cmd = serviceData["data"].ToString();
                }
                else if (serviceData["Cmd"] != null)
                {
                    cmd = serviceData["Cmd"].ToString();
                }
                PopupAndLoadingScript.instance.messageSytem.OnShow(cmd);

                if (DoThuViewScript.instance != null)
                {
                    DoThuViewScript.instance.SendUAG();
                }

                break;

            case "22":
                DanhSachNhanGold(serviceData);
                break;

            case "31":
                NhanGold(serviceData);
                break;

            case "changea":
                DoiAvata(serviceData);
                break;

            case "13":
                PopupAndLoadingScript.instance.HideLoading();
                // Unlike case "10", this reads "Cmd" without a null check, so a reply missing that
                // key throws. An empty message is not shown.
                string msg = serviceData["Cmd"].ToString();
                if (!string.IsNullOrEmpty(msg))
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(msg);
                }
                // SendUAG runs only while the BanhViewScript instance reports IsChuyenGold. That
                // asks for a fresh balance, which comes back as the "uag" case.
                if (BanhViewScript.instance != null && BanhViewScript.instance.IsChuyenGold())
                {
                    BanhViewScript.instance.SendUAG();
                }
                break;

            case "15":
                // Event "15" is received but deliberately ignored.
                break;

            case "21":
            case "20":
                // Both codes share one parser, and the isAdmin flag is true only for "20". The
                // loading overlay is hidden after the mail is processed.
                MailAdminOtherUser(serviceData, evt.Equals("20"));
                PopupAndLoadingScript.instance.HideLoading();
                Debug.LogError("1.=========================");
                break;

            case "uag":
                PopupAndLoadingScript.instance.HideLoading();
                string ag = serviceData["ag"].ToString();
                // "vip" is parsed as int and "ag" as long. Either one missing or non-numeric
                // throws before any state changes.
                int vip = int.Parse(serviceData["vip"].ToString());
                AppConfig.ClientConfig.UserInfo.CASH_SILVER = long.Parse(ag);
                // The level only ever increases. For example, with LEVEL 2, a reply with vip 3
                // stores 3 and shows the upgrade popup, while vip 2 or 1 leaves LEVEL unchanged
                // and shows nothing.
                if (vip > AppConfig.ClientConfig.UserInfo.LEVEL)
                {
                    AppConfig.ClientConfig.UserInfo.LEVEL = vip;
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
                }
                this.View.OnUpdateView("UpdateInfo");

                if (PoaymoenotoViewScript.instance != null)
                {
                    PoaymoenotoViewScript.instance.HandleUAGResponse();
                }

                if (DoThuViewScript.instance != null)
                {
                    DoThuViewScript.instance.UpdateInfo();
                }

                break;

            case "iap_ios":
                PopupAndLoadingScript.instance.HideLoading();
                // All three fields are read before the view check, so a reply missing "msg",
                // "gold" or "vip" throws even when no PoaymoenotoViewScript instance exists.
                string msgErr = serviceData["msg"].ToString();
                string gold = serviceData["gold"].ToString();
                string vipIOs = serviceData["vip"].ToString();
                if (PoaymoenotoViewScript.instance != null)
                {
                    PoaymoenotoViewScript.instance.HandleIapIosResponse(gold, vipIOs, msgErr);
                }
                break;

            case "changepass":

                PopupAndLoadingScript.instance.HideLoading();
                string result = string.Empty;
                if (serviceData["error"] != null)
                {
                    result = serviceData["error"].ToString();
                }

                // Only "1" counts as success, and any other non-empty code shows the failure text.
                // A missing or empty "error" shows no message at all.
                if (!string.IsNullOrEmpty(result))
                {
                    if (result.Equals("1"))
                    {
                        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("setting_changepasssucccess"));
                    }
                    else
                    {
                        PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("setting_changepassfail"));
                    }
                }
                break;

            case "ivp":
                PopupAndLoadingScript.instance.HideLoading();
                var name = serviceData["N"].ToString();
                // "AG", "TID" and "AGU" are parsed as int, so values outside the Int32 range throw
                // an OverflowException. The five values go to "ShowInviteBox" in this order.
                int agWin = int.Parse(serviceData["AG"].ToString());
                string tableType = serviceData["T"].ToString();
                int tableID = int.Parse(serviceData["TID"].ToString());
                int agUnit = int.Parse(serviceData["AGU"].ToString());

                this.View.OnUpdateView("ShowInviteBox", name, agWin, tableType, tableID, agUnit);
                break;

            case "jackpothistory":
                PopupAndLoadingScript.instance.HideLoading();
                GetHistoryHu(serviceData);
                break;

            case "ltv":
                // The "data" token is serialized back to text and parsed again, so it must hold a
                // JSON array. Any other shape throws.
                JArray dataArray = JArray.Parse(serviceData["data"].ToString());
                GetListBet(dataArray);
                break;
            case "RUF":
            PopupAndLoadingScript.instance.HideLoading();
            string newName = serviceData["U"].ToString();
            this.View.OnUpdateView("UpdateName", newName);
            break;
        }

        // All the work happens before this first yield. The single null yield only satisfies the
        // iterator signature.
        yield return null;
    }


    /// <summary>
    /// Replaces the contents of the shared GameControl.instance.lItemBet in place, so any holder of
    /// that list sees the new bets. An empty array still sends "LoadListBet" with an empty list.
    /// </summary>
    private void GetListBet(JArray jData)
    {
        GameControl.instance.lItemBet.Clear();
        for (int i = 0; i < jData.Count; i++)
        {
            ItemBet item = new ItemBet();

            // Each key is optional. For example, an entry {"mark":100} gives Mark 100 and leaves
            // NeedMoney, Condition and Currplay at their ItemBet defaults. A present but
            // non-numeric value throws.
            if (jData[i]["mark"] != null)
            {
                item.Mark = long.Parse(jData[i]["mark"].ToString());
            }

            if (jData[i]["ag"] != null)
            {
                item.NeedMoney = long.Parse(jData[i]["ag"].ToString());
            }

            if (jData[i]["condition"] != null)
            {
                item.Condition = long.Parse(jData[i]["condition"].ToString());
            }

            if (jData[i]["currplay"] != null)
            {
                item.Currplay = long.Parse(jData[i]["currplay"].ToString());
            }
            GameControl.instance.lItemBet.Add(item);
        }

        this.View.OnUpdateView("LoadListBet", GameControl.instance.lItemBet);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SearchTableIdRequest(params object[] param)
    {
        string eventId = (string)param[0];
        JoinRequestPacket packet = new JoinRequestPacket();
        // The table id comes from the view as a string, and int.Parse throws on non-numeric input
        // before any packet is sent.
        packet.tableid = int.Parse(eventId);
        Byte seat = 0;
        Int32 temp = -1;
        // Casting Int32 -1 to Byte in the default unchecked context keeps the low 8 bits, so the
        // packet's seat becomes 255.
        seat = (Byte)temp;
        packet.seat = seat;
        GameControl.instance.cubeia.sendPacket(packet);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendPlayNowRequest(params object[] param)
    {
        // The flag is set before sending, so the join reply that follows the "searchT" search can
        // tell the join came from play-now.
        isPlayNow = true;
        JObject jObj = new JObject();
        jObj["evt"] = "searchT";
        jObj["gameid"] = AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID;
        GameControl.instance.cubeia.sendService(jObj);
    }

    /// <summary>
    /// Splits the gold entries by sender. Entries whose "From" equals the current UNAME go to the
    /// second list (passed to KetBacResponse), and all others go to the first (passed to
    /// ReceiveGoldResponse). "P" is read but not used further, and a missing "P" still throws.
    /// </summary>
    private void DanhSachNhanGold(JObject serviceData)
    {
        string page = serviceData["P"].ToString();
        JArray jData = JArray.Parse(serviceData["data"].ToString());
        List<ItemReceiveGoldData> lListSendGoldData = new List<ItemReceiveGoldData>();
        List<ItemReceiveGoldData> lListGiftGoldData = new List<ItemReceiveGoldData>();

        for (int i = 0; i < jData.Count; i++)
        {
            ItemReceiveGoldData item = new ItemReceiveGoldData();
            item.id = int.Parse(jData[i]["Id"].ToString());
            item.nguoigui = jData[i]["From"].ToString();
            item.tien = long.Parse(jData[i]["AG"].ToString());
            item.noidung = jData[i]["Msg"].ToString();
            // bool.Parse accepts only "True"/"False" in any letter case, so a numeric "S" such as
            // 1 throws.
            item.isRead = bool.Parse(jData[i]["S"].ToString());
            double doubleYourUnixDateTime = double.Parse(jData[i]["Time"].ToString());
            // "Time" is read as milliseconds since the Unix epoch. The epoch is first converted to
            // local time and the milliseconds are then added. For example, 86400000 in a UTC+7
            // zone gives 1970-01-02 07:00, shown as a short date.
            System.DateTime date = new System.DateTime(1970, 1, 1).ToLocalTime().AddMilliseconds(doubleYourUnixDateTime);
            string dateToString = date.ToShortDateString();
            item.ngaygui = dateToString;

            if (item.nguoigui.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                lListGiftGoldData.Add(item);
            }
            else
            {
                lListSendGoldData.Add(item);
            }
        }
        // Both lists are built even when the view is absent, and are then discarded.
        if (BanhViewScript.instance != null)
        {
            BanhViewScript.instance.ReceiveGoldResponse(lListSendGoldData);
            BanhViewScript.instance.KetBacResponse(lListGiftGoldData);
        }
    }

    private void NhanGold(JObject serviceData)
    {
        PopupAndLoadingScript.instance.HideLoading();
        // "AG" is parsed as long and passed to the view as the new amount. A missing key throws
        // before the view update.
        long gold = long.Parse(serviceData["AG"].ToString());
        this.View.OnUpdateView("UpdateMoney", gold);
        return;
    }

    /// <summary>
    /// Runs for join replies. On OK it detaches both room listeners and sets the card style for the
    /// current game. Then it loads that game's asset-bundle scene. A rejected join only matters
    /// when it came from play-now.
    /// </summary>
    private IEnumerator HandleJoinTableTransport(ProtocolObject protocolObject)
    {
        PopupAndLoadingScript.instance.HideLoading();
        JoinResponsePacket servicePacket = (JoinResponsePacket)protocolObject;
        if (servicePacket.status == JoinResponseStatus.OK)
        {
            // Detaching first stops this room controller from handling further service or join
            // packets once the table scene takes over.
            GameControl.instance.cubeia.SetDataListenerServiceRoom(null);
            GameControl.instance.cubeia.SetDataListenerJoinTableRoom(null);

            PopupAndLoadingScript.instance.HideLoading();
            int id_game = int.Parse(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID);
            switch (id_game)
            {
                // BACAY only sets the card type and loads no scene here. CHAN and GATE do neither,
                // and XOCDIA and MINIDICE load a scene without setting a card type. An id matching
                // no case does nothing, although the listeners are already detached.
                case AppConfig.DefineGameID.BACAY:
                    Card.setCardType(0);
                    break;
                case AppConfig.DefineGameID.XITO:
                    Card.setCardType(69);
                    LoadAssetBundle.LoadScene("xito", "xito", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.BINH:
                    Card.setCardType(99);
                    LoadAssetBundle.LoadScene("maubinh", "maubinh", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.TIENLEN:
                    Card.setCardType(1);
                    LoadAssetBundle.LoadScene("tlmn", "tlmn", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.TALA:
                    Card.setCardType(0);
                    LoadAssetBundle.LoadScene("tala", "tala", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.CHAN:
                    break;
                case AppConfig.DefineGameID.POKER:
                    Card.setCardType(99);
                    LoadAssetBundle.LoadScene("poker", "poker", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.LIENG:
                    Card.setCardType(99);
                    LoadAssetBundle.LoadScene("lieng", "lieng", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.GATE:
                    break;
                case AppConfig.DefineGameID.SAM:
                    Card.setCardType(1);
                    LoadAssetBundle.LoadScene("sam", "sam", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.XOCDIA:
                    LoadAssetBundle.LoadScene("xocdia", "xocdia", null, 0.01f);
                    break;
                case AppConfig.DefineGameID.MINIDICE:
                    LoadAssetBundle.LoadScene("mini_dice", "mini_dice", null, 0.01f);
                    break;
            }
        }
        else
        {
            if (isPlayNow)
            {
                // The flag is cleared before the retry, so a second failed join with no new
                // play-now request does not retry again.
                isPlayNow = false;
                this.View.OnUpdateView("AgainSendPlayNowRequest");
            }
        }

        yield return null;
    }

    private void DoiAvata(JObject serviceData)
    {
        // "0" means success and "-2" shows the failure message. Any other code is ignored
        // silently.
        string err = serviceData["error"].ToString();
        if (err.Equals("0"))
        {
            if (InfoPlayerViewScript.instance != null)
            {
                // The avatar id is taken from the player-info view's current selection and stored
                // as a string. It is only updated when that view exists, but the success message
                // and "UpdateAvata" still run.
                AppConfig.ClientConfig.UserInfo.AVATAR_ID = InfoPlayerViewScript.instance.Id_Avata_Select + string.Empty;
            }
            PopupAndLoadingScript.instance.messageSytem.OnShow("Đổi avata thành công!");
            this.View.OnUpdateView("UpdateAvata");
        }
        else if (err.Equals("-2"))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow("Đổi avata thất bại!");
        }
    }

    /// <summary>
    /// Parses the mail list and hands it to the mail view. For admin mail that is not on screen, a
    /// popup is shown whose callback loads the "mail" scene and then calls ClickHeThong.
    /// </summary>
    private void MailAdminOtherUser(JObject serviceData, bool isAdmin)
    {
        List<ItemMailData> lListFilter = new List<ItemMailData>();
        JArray jData = JArray.Parse(serviceData["data"].ToString());

        for (int i = 0; i < jData.Count; i++)
        {
            ItemMailData item = new ItemMailData();
            item.Id = int.Parse(jData[i]["Id"].ToString()); ;
            item.Vip = int.Parse(jData[i]["Vip"].ToString());
            item.From = jData[i]["From"].ToString();
            item.Content = jData[i]["Msg"].ToString();
            item.TimeDate = jData[i]["Time"].ToString();
            item.IsRead = bool.Parse(jData[i]["S"].ToString());

            // Contains compares with ItemMailData's equality, and an item is added only if no
            // equal item is already in the list.
            if (!lListFilter.Contains(item))
            {
                lListFilter.Add(item);
            }
        }

        if (MailViewScript.instance != null)
        {
            MailViewScript.instance.InitMail(lListFilter, isAdmin);
            // When the mail view exists and is showing, the list is refreshed without a popup.
            // Non-admin mail never triggers the popup.
            if (!MailViewScript.instance.isShow() && isAdmin)
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_mail_admin"), () =>
                {
                    // The inner callback runs after LoadScene finishes, and reads
                    // MailViewScript.instance at that time rather than when the popup opened.
                    LoadAssetBundle.LoadScene("mail", "mail", () =>
                    {
                        MailViewScript.instance.ClickHeThong();
                    }, 0.01f);
                });
            }
        }
        else if (isAdmin)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_mail_admin"), () =>
            {
                LoadAssetBundle.LoadScene("mail", "mail", () =>
                {
                    MailViewScript.instance.ClickHeThong();
                }, 0.01f);
            });
        }
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendJackPotRequest(params object[] param)
    {
        // The reply arrives as the "jackpothistory" case and is parsed by GetHistoryHu.
        JObject jObj = new JObject();
        jObj["evt"] = "jackpothistory";
        GameControl.instance.cubeia.sendService(jObj);
    }

    /// <summary>
    /// Any parse error is caught and logged, so one malformed winner entry discards the whole
    /// history without throwing into HandleServiceTransport. The loading overlay has already been
    /// hidden by then.
    /// </summary>
    private void GetHistoryHu(JObject serviceData)
    {
        try
        {
            // "data" holds JSON text that is parsed again. Its "lswin" array becomes one
            // ItemJackPotData per winner, in the same order.
            string dataString = serviceData["data"].ToString();
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            JObject data = JObject.Parse(dataString);

            JArray dataLsWin = JArray.Parse(data["lswin"].ToString());
            ItemJackPotData[] jackpots = new ItemJackPotData[dataLsWin.Count];
            for (int i = 0; i < dataLsWin.Count; i++)
            {
                jackpots[i] = new ItemJackPotData();
                jackpots[i].UserId = dataLsWin[i]["userid"].ToString();
                jackpots[i].UserName = dataLsWin[i]["username"].ToString();
                jackpots[i].Avatar = int.Parse(dataLsWin[i]["avatar"].ToString());
                jackpots[i].MarkUnit = long.Parse(dataLsWin[i]["markUnit"].ToString());
                jackpots[i].MarkWin = long.Parse(dataLsWin[i]["markWin"].ToString());
                jackpots[i].DiamondType = int.Parse(dataLsWin[i]["diamondType"].ToString());
                double doubleYourUnixDateTime = double.Parse(dataLsWin[i]["timeWin"].ToString());
                string timeWin = new System.DateTime(1970, 1, 1).ToLocalTime().AddMilliseconds(doubleYourUnixDateTime).ToShortTimeString();
                string dateOfWin = new System.DateTime(1970, 1, 1).ToLocalTime().AddMilliseconds(doubleYourUnixDateTime).ToShortDateString();
                // The display shows the local time, a newline, then the local date. Both come from
                // the same millisecond timestamp, handled as in DanhSachNhanGold.
                jackpots[i].TimeWin = timeWin + "\n" + dateOfWin;
                jackpots[i].Vip = int.Parse(dataLsWin[i]["vip"].ToString());
            }

            // The array is wrapped in an object[] so that it reaches the view as a single
            // parameter rather than being expanded as params.
            this.View.OnUpdateView("ShowHistoryJackpot", new object[] { jackpots });
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Receives the new name through the update-event path. It shows the success popup and stores
    /// the name only when it differs from the current UNAME, so repeating the same name does
    /// nothing.
    /// </summary>
    [HandleUpdateEvent(EventType = HandlerType.EVN_UPDATEUI_HANDLER)]
    private void UpdateName(params object[] parameters)
    {
        string name = (string)parameters[0];
        if (!name.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_doiten_thanhcong"));
            AppConfig.ClientConfig.UserInfo.UNAME = name;
        }
    }
}
