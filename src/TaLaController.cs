/*
 * Connects a card-table view to the game server connection held in GameControl.instance.cubeia, in
 * both directions. StartController registers three coroutine listeners that UTF-8 decode incoming
 * packet bytes, parse them as JSON and route them by their "evt" key. Service packets go through
 * GeneralServiceHandle, while game packets go through GeneralHandle, which passes any unmatched
 * event on to TaLaHandler for card-play events. Each handler turns the JSON into DataPlayer
 * objects, int arrays or strings and hands them to View.OnUpdateView under a string key. Methods
 * tagged HandleUIEvent go the other way, building a JObject with an "evt" key and sending it with
 * sendService or sendDataGame. The one shared mutable state is listThangThoatBan: ThoatBan appends
 * names to it, and the next table-entry snapshot filters those names out and then empties it.
 */
using System;
using Styx;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Newtonsoft.Json.Linq;
using com.cubeia.firebase.io.protocol;
using Newtonsoft.Json;

public class TaLaController : BaseAppController
{
    static Dictionary<string, int> mapTrummInGame;

    static Dictionary<string, int> mapStatuslocks;

    /// <summary>
    /// Holds display names taken from "ltable" events. VaoBanBinhThuong and VaoBanDangDanh remove
    /// players with a matching displayName from the list they build, then clear this list, so each
    /// recorded name filters at most one later snapshot.
    /// </summary>
    List<string> listThangThoatBan = new List<string>();
    public TaLaController(Interface.IView view) :
        base(view)
    {
    }

    /// <summary>
    /// Registers the game-transport, service-transport and leave-table handlers with the shared
    /// cubeia connection after the base setup has run. The handlers below are reached through these
    /// registrations.
    /// </summary>
    public override void StartController()
    {
        base.StartController();
        Listener.DataListener dataListenerServiceInGame = new Listener.DataListener(HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceInGame(dataListenerServiceInGame);

        Listener.DataListener dataListenerGameTransportInGame = new Listener.DataListener(HandleGameTransport);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(dataListenerGameTransportInGame);

        Listener.DataListener dataListenerLeaveTableInGame = new Listener.DataListener(HandleLeaveTablePacket);
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(dataListenerLeaveTableInGame);
    }
    /// <summary>
    /// Sends the service event "uvip" with a fixed vip value of 1 and ignores param. The server's
    /// "uvip" reply comes back through GeneralServiceHandle to UpVip.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void UpVipRequest(params object[] param)
    {
        JObject sendData = new JObject();
        sendData["evt"] = "uvip";
        sendData["vip"] = 1;

        GameControl.instance.cubeia.sendService(sendData);
        Debug.LogError("UP VIP: " + sendData);
    }
    // mời
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void InviteRequest(params object[] param)
    {
        // T is sent as the string "0", not as a number, and AG carries the current table bet from
        // AppConfig. The server's "ivp" reply is routed to ListInvite.
        JObject sendData = new JObject();
        sendData["evt"] = "ivp";
        sendData["T"] = "0";
        sendData["AG"] = AppConfig.GameConfig.TableBet;

        GameControl.instance.cubeia.sendService(sendData);
    }
    // sẵn sàng
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void SanSangRequest(params object[] param)
    {
        // Unlike the invite and VIP requests, this one goes over the game channel (sendDataGame),
        // so any "rtable" broadcast arrives through GeneralHandle at SanSang.
        JObject sendData = new JObject();
        sendData["evt"] = "rtable";
        GameControl.instance.cubeia.sendDataGame(sendData);
    }
    // bắt đầu
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void BatDauRequest(params object[] param)
    {
        // Carries only the event name and no payload. param is ignored.
        JObject sendData = new JObject();
        sendData["evt"] = "sgame";
        GameControl.instance.cubeia.sendDataGame(sendData);
    }
    // đánh bài
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void DanhBaiRequest(params object[] param)
    {
        // param[0] must be a boxed int; a boxed long or a string makes the unboxing cast throw
        // InvalidCastException. The server's "dc" echo is handled by DanhBai.
        int C = (int)param[0];

        JObject sendData = new JObject();
        sendData["evt"] = "dc";
        sendData["C"] = C;
        Debug.LogError("Gui bai danh ====   " + sendData.ToString());
        GameControl.instance.cubeia.sendDataGame(sendData);
    }
    // ăn bài
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void AnBaiRequest(params object[] param)
    {
        // Same shape as DanhBaiRequest but with event "ac". The corresponding server event is
        // handled by AnBai.
        int C = (int)param[0];

        JObject sendData = new JObject();
        sendData["evt"] = "ac";
        sendData["C"] = C;
        Debug.LogError("An bai ====   " + sendData.ToString());
        GameControl.instance.cubeia.sendDataGame(sendData);
    }
    // boc bai
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void SendBocBai(params object[] param)
    {
        // No card is sent; the drawn card value comes back in a "bc" event handled by BocBai.
        JObject sendData = new JObject();
        sendData["evt"] = "bc";

        Debug.LogError("Boc bai ====   " + sendData.ToString());
        GameControl.instance.cubeia.sendDataGame(sendData);
    }
    // ha bai
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void SendHaBai(params object[] param)
    {
        JObject sendData = new JObject();
        // param[0] selects the mode. When it is 0 and param[1] is a non-empty List<int[]>, "hc" is
        // sent with the groups. When it is 0 with an empty list, or any other value, "autod" is
        // sent with no array. param[1] is only read when param[0] is 0.
        var typeSend = (int)param[0];
        if (typeSend == 0)
        {
            var Arr = (List<int[]>)param[1];
            if (Arr.Count > 0)
            {
                sendData["evt"] = "hc";
                // Serialises the list of groups as an array of arrays, for example two groups of
                // three become [[1,2,3],[10,11,12]].
                JArray dataArray = JArray.FromObject(Arr);
                sendData["Arr"] = dataArray;
            }
            else {
                sendData["evt"] = "autod";//autod là tự động đánh, tự động gửi bài hoặc hạ bài
            }
        }
        else { 
            sendData["evt"] = "autod";//autod là tự động đánh, tự động gửi bài hoặc hạ bài
        }
        Debug.LogError("Ha bai:   " + sendData.ToString());
        GameControl.instance.cubeia.sendDataGame(sendData);
    }
    // gửi bài.
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void SendGuiBaiTuDong(params object[] param)
    {
        // param[0] must be an int[]. The loop only builds a log line, using
        // AutoChooseCardTaLa.GetValue for each card, and does not change Arr.
        var Arr = (int[])param[0];
        var log = "Controller:  ";
        for (int i = 0; i < Arr.Length; i++) {
            log = log + AutoChooseCardTaLa.GetValue(Arr[i])+", ";
        }
        Debug.LogError(log);

        JObject sendData = new JObject();
        // A non-empty array is sent flat under "gc1", so {5, 6} becomes {"evt":"gc1","Arr":[5,6]}.
        // An empty array sends "autoa" instead, with no Arr.
        if (Arr.Length > 0)
        {
            sendData["evt"] = "gc1";
            JArray dataArray = JArray.FromObject(Arr);
            sendData["Arr"] = dataArray;
        }
        else
        {
            sendData["evt"] = "autoa";//autoa là tự động gửi bài
        }
        Debug.LogError("Gui bai:   " + sendData.ToString());
        GameControl.instance.cubeia.sendDataGame(sendData);
    }
    // thoát bàn
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void LeaveTableRequest(params object[] param)
    {
        // When connected, asks the server to leave AppConfig.GameConfig.TableID, and the answer
        // arrives in HandleLeaveTablePacket. When not connected, it only starts a connection and
        // tells the view to wait; no leave packet is sent on that path.
        if (GameControl.instance.cubeia.isConnected())
        {
            LeaveRequestPacket packet = new LeaveRequestPacket();
            packet.tableid = AppConfig.GameConfig.TableID;
            GameControl.instance.cubeia.sendPacket(packet);
        }
        else
        {
            GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            View.OnUpdateView("WaitConnectToLeaveTable");
        }
    }

    // Received data game transport
    IEnumerator HandleGameTransport(ProtocolObject protocolObject)
    {
        // Expects a GameTransportPacket. If any other packet type arrives, the as-cast gives null
        // and reading gamedata throws. JObject.Parse also throws on malformed JSON, since nothing
        // here catches.
        GameTransportPacket response = protocolObject as GameTransportPacket;
        string data = System.Text.Encoding.UTF8.GetString(response.gamedata);
        JObject jData = JObject.Parse(data);
        GeneralHandle(jData);
        // All handling finishes before this single yield, so the whole packet is processed on the
        // coroutine's first step.
        yield return null;
    }

    // Received data service transport
    IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        // Same decode path as HandleGameTransport, but it reads servicedata from a
        // ServiceTransportPacket.
        ServiceTransportPacket response = protocolObject as ServiceTransportPacket;
        string data = System.Text.Encoding.UTF8.GetString(response.servicedata);
        JObject jData = JObject.Parse(data);
        GeneralServiceHandle(jData);
        yield return null;
    }

    // Handle none game packet data
    void GeneralServiceHandle(JObject jobject)
    {
        // A packet without "evt" throws NullReferenceException here. Events other than "ivp" and
        // "uvip" are ignored without logging.
        string type = jobject["evt"].ToString();
        switch (type)
        {
            case "ivp":
                ListInvite(jobject);
                break;
            case "uvip":
                UpVip(jobject);
                break;
        }
    }

    //Forced LogOut.
    IEnumerator HandleForcedLogoutPacket(ProtocolObject protocolObject)
    {
        ServiceTransportPacket response = protocolObject as ServiceTransportPacket;
        string data = System.Text.Encoding.UTF8.GetString(response.servicedata);
        yield return null;
    }

    /// <summary>
    /// Routes table-level events. "ctable" and "stable" share one handler, and every event not
    /// listed falls through to TaLaHandler.
    /// </summary>
    void GeneralHandle(JObject jobject)
    {
        string type = jobject["evt"].ToString();
        Debug.LogError("" + jobject.ToString());
        switch (type)
        {
            case "0"://thông báo
                ShowMessage(jobject);
                break;
            case "ctable":
            case "stable"://vào bàn sẵn sàng thường
                VaoBanBinhThuong(jobject);
                break;
            case "vtable":
                VaoBanDangDanh(jobject); //vào bàn ăn gà đang chơi
                break;
            case "ltable":// thoát bàn
                ThoatBan(jobject);
                break;
            case "jtable":// người chơi khác vào bàn
                NguoiChoiKhacVaoBan(jobject);
                break;
            case "rtable":// người chơi sẵn sàng
                SanSang(jobject);
                break;
            case "cctable":// chuyển chủ bàn
                ChuyenChuBan(jobject);
                break;
            case "finish":// kết thúc ván đánh để thoát game đến game mới.
                KetThucGameRoiGameMoiThoi(jobject);
                break;
            case "chattable":// chat trong game.
                ChatTrongGame(jobject);
                break;
            case "rjtable":// reconnect
                Reconnect(jobject);
                break;
            case "am"://Thông báo tiền
                NhanTienTuSV(jobject);
                break;
            case "setting":
                ChangeBetTable(jobject);
                break;
            default:
                TaLaHandler(jobject);
                break;
        }
    }
    /// <summary>
    /// Forwards the "data" token's text unchanged to the view.
    /// </summary>
    void ShowMessage(JObject jobject)
    {
        string data = jobject["data"].ToString();
        View.OnUpdateView("ShowMessage", data);
    }
    /// <summary>
    /// Rebuilds the full table for a returning player. "data" is read with ToString and parsed
    /// again, which works whether the server sends it as a nested object or as a JSON-encoded
    /// string. That parse sits outside the try block, so a malformed "data" escapes this method.
    /// Inside the try block, a missing key or a bad number is logged and the view receives nothing,
    /// because both view updates come only after every player has parsed.
    /// </summary>
    void Reconnect(JObject jobject)
    {
        JObject dataJ = JObject.Parse(jobject["data"].ToString());
        Debug.LogError("Reconnect " + jobject);
        try
        {
            long potAmount = long.Parse(dataJ["M"].ToString());
            int TableID = int.Parse(dataJ["Id"].ToString());
            JArray arrDataPlayer = JArray.Parse(dataJ["ArrP"].ToString());
            string cauTrenGame = dataJ["CN"].ToString();
            int numberCardInPack = 0;
            // NumCard is optional; when it is absent the count stays 0.
            if (dataJ["NumCard"] != null)
            {
                numberCardInPack = int.Parse(dataJ["NumCard"].ToString());
            }
            List<DataPlayer> listDataPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrDataPlayer.Count; i++)
            {
                DataPlayer dp = new DataPlayer();
                dp.displayName = arrDataPlayer[i]["N"].ToString();
                dp.avatarID = arrDataPlayer[i]["Av"].ToString();
                dp.moneyChip = long.Parse(arrDataPlayer[i]["AG"].ToString());
                dp.vip = int.Parse(arrDataPlayer[i]["VIP"].ToString());
                dp.isReady = bool.Parse(arrDataPlayer[i]["isStart"].ToString());
                JArray arrCard = JArray.Parse(arrDataPlayer[i]["Arr"].ToString());
                dp.cards = new int[arrCard.Count];
                for (int j = 0; j < arrCard.Count; j++)
                {
                    dp.cards[j] = int.Parse(arrCard[j].ToString());
                }
                dp.isMaster = false;
                JArray arrCardDanh = JArray.Parse(arrDataPlayer[i]["ArrD"].ToString());
                dp.cardsDanh = new int[arrCardDanh.Count];
                for (int j = 0; j < arrCardDanh.Count; j++)
                {
                    dp.cardsDanh[j] = int.Parse(arrCardDanh[j].ToString());
                }

                JArray arrCardHa = JArray.Parse(arrDataPlayer[i]["ArrH"].ToString());

                // ArrH is an array of groups, so [[3,4,5],[20,21,22]] becomes a jagged array of
                // two rows with three cards each.
                dp.cardsHa = new int[arrCardHa.Count][];
                for (int j = 0; j < arrCardHa.Count; j++)
                {
                    var arrHaBai = JArray.Parse(arrCardHa[j].ToString());
                    dp.cardsHa[j] = new int[arrHaBai.Count];
                    for (int k = 0; k < arrHaBai.Count; k++)
                    {
                        dp.cardsHa[j][k] = int.Parse(arrHaBai[k].ToString());
                    }
                }
                // Only the first entry in the server's ArrP order is flagged as master.
                if (i == 0)
                {
                    dp.isMaster = true;
                }
                listDataPlayer.Add(dp);
            }
            View.OnUpdateView("SetInfoTable", TableID, potAmount);
            View.OnUpdateView("HandleVaoBanReconnect", listDataPlayer, cauTrenGame, numberCardInPack);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Unlike most events, N and M are read from the top level rather than from "data". Any parse
    /// failure is logged and no update is sent.
    /// </summary>
    void NhanTienTuSV(JObject jobject)
    {
        try
        {
            string N = jobject["N"].ToString();
            long M = long.Parse(jobject["M"].ToString());
            View.OnUpdateView("NhanTienTuSV", N, M);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Builds the player list for a table entry with player details and FId but no cards, then
    /// applies the pending leave filter before updating the view.
    /// </summary>
    void VaoBanBinhThuong(JObject jobject)
    {
        JObject dataJ = JObject.Parse(jobject["data"].ToString());
        try
        {
            long potAmount = long.Parse(dataJ["M"].ToString());
            int TableID = int.Parse(dataJ["Id"].ToString());
            JArray arrDataPlayer = JArray.Parse(dataJ["ArrP"].ToString());
            List<DataPlayer> listDataPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrDataPlayer.Count; i++)
            {
                DataPlayer dp = new DataPlayer();
                dp.displayName = arrDataPlayer[i]["N"].ToString();
                dp.avatarID = arrDataPlayer[i]["Av"].ToString();
                dp.fId = arrDataPlayer[i]["FId"].ToString();
                dp.moneyChip = long.Parse(arrDataPlayer[i]["AG"].ToString());
                dp.vip = int.Parse(arrDataPlayer[i]["VIP"].ToString());
                dp.isReady = bool.Parse(arrDataPlayer[i]["isStart"].ToString());
                dp.isMaster = false;
                if (i == 0)
                {
                    dp.isMaster = true;
                }
                listDataPlayer.Add(dp);
            }
            // Removes players whose displayName was recorded by ThoatBan, then clears the list so
            // the filter is used only once.
            if (listThangThoatBan.Count > 0)//tự thoát bàn.
            {
                for (int i = 0; i < listThangThoatBan.Count; i++)
                {
                    for (int j = 0; j < listDataPlayer.Count; j++)
                    {
                        var ob = listDataPlayer[j];
                        if (ob.displayName.Equals(listThangThoatBan[i]))
                        {
                            listDataPlayer.Remove(ob);
                        }
                    }
                }
                listThangThoatBan.Clear();
            }
            View.OnUpdateView("SetInfoTable", TableID, potAmount);
            View.OnUpdateView("HandleVaoBanBinhThuong", listDataPlayer);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    /// <summary>
    /// Like Reconnect, it reads each player's played cards (ArrD) and laid-down groups (ArrH), but
    /// it does not read the hand (Arr). It also reads FId, and it may append the local user.
    /// </summary>
    void VaoBanDangDanh(JObject jobject)
    {
        JObject dataJ = JObject.Parse(jobject["data"].ToString());
        Debug.LogError("VaoBanDangDanh " + jobject);
        try
        {
            long potAmount = long.Parse(dataJ["M"].ToString());
            int TableID = int.Parse(dataJ["Id"].ToString());
            JArray arrDataPlayer = JArray.Parse(dataJ["ArrP"].ToString());
            List<DataPlayer> listDataPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrDataPlayer.Count; i++)
            {
                DataPlayer dp = new DataPlayer();
                dp.displayName = arrDataPlayer[i]["N"].ToString();
                dp.avatarID = arrDataPlayer[i]["Av"].ToString();
                dp.moneyChip = long.Parse(arrDataPlayer[i]["AG"].ToString());
                dp.vip = int.Parse(arrDataPlayer[i]["VIP"].ToString());
                dp.isReady = bool.Parse(arrDataPlayer[i]["isStart"].ToString());
                dp.fId = arrDataPlayer[i]["FId"].ToString();
                dp.isMaster = false;

                JArray arrCardDanh = JArray.Parse(arrDataPlayer[i]["ArrD"].ToString());
                dp.cardsDanh = new int[arrCardDanh.Count];
                for (int j = 0; j < arrCardDanh.Count; j++)
                {
                    dp.cardsDanh[j] = int.Parse(arrCardDanh[j].ToString());
                }

                JArray arrCardHa = JArray.Parse(arrDataPlayer[i]["ArrH"].ToString());

                dp.cardsHa = new int[arrCardHa.Count][];
                for (int j = 0; j < arrCardHa.Count; j++)
                {
                    var arrHaBai = JArray.Parse(arrCardHa[j].ToString());
                    dp.cardsHa[j] = new int[arrHaBai.Count];
                    for (int k = 0; k < arrHaBai.Count; k++)
                    {
                        dp.cardsHa[j][k] = int.Parse(arrHaBai[k].ToString());
                    }
                }

                if (i == 0)
                {
                    dp.isMaster = true;
                }
                listDataPlayer.Add(dp);
            }
            // For example, three entries in ArrP give a list of four, with the local user last.
            // Four entries leave the list unchanged.
            if (arrDataPlayer.Count < 4)//có thể vào đc bàn này.
            {
                DataPlayer dp = new DataPlayer();
                // The local entry is filled from AppConfig.ClientConfig.UserInfo and is always
                // added as not ready and not master.
                dp.displayName = AppConfig.ClientConfig.UserInfo.UNAME;
                dp.avatarID = AppConfig.ClientConfig.UserInfo.AVATAR_ID;
                dp.moneyChip = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
                dp.vip = AppConfig.ClientConfig.UserInfo.LEVEL;
                dp.isReady = false;
                dp.isMaster = false;
                listDataPlayer.Add(dp);
            }
            // The filter runs after the local user is appended, so a recorded name equal to the
            // local UNAME also removes that entry.
            if (listThangThoatBan.Count > 0)
            {
                for (int i = 0; i < listThangThoatBan.Count; i++)
                {
                    for (int j = 0; j < listDataPlayer.Count; j++)
                    {
                        var ob = listDataPlayer[j];
                        if (ob.displayName.Equals(listThangThoatBan[i]))
                        {
                            listDataPlayer.Remove(ob);
                        }
                    }
                }
                listThangThoatBan.Clear();
            }
            View.OnUpdateView("SetInfoTable", TableID, potAmount);
            View.OnUpdateView("HandleVaoBanDangDanh", listDataPlayer);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    /// <summary>
    /// Has no try block, so a missing key or a bad number throws out through GeneralHandle. The
    /// joining player is always marked as not master.
    /// </summary>
    void NguoiChoiKhacVaoBan(JObject jobject)
    {
        JObject dataJ = JObject.Parse(jobject["data"].ToString());

        DataPlayer dp = new DataPlayer();
        dp.displayName = dataJ["N"].ToString();
        dp.avatarID = dataJ["Av"].ToString();
        dp.fId = dataJ["FId"].ToString();
        dp.moneyChip = long.Parse(dataJ["AG"].ToString());
        dp.vip = int.Parse(dataJ["VIP"].ToString());
        dp.isReady = bool.Parse(dataJ["isStart"].ToString());
        dp.isMaster = false;

        View.OnUpdateView("HandleNguoiChoiKhacVaoBan", dp);
    }

    void ChuyenChuBan(JObject jobject)
    {
        string Name = jobject["Name"].ToString();
        View.OnUpdateView("HandleChuyenChuBan", Name);
    }

    void SanSang(JObject jobject)
    {
        string Name = jobject["Name"].ToString();
        View.OnUpdateView("HandleNguoiChoiSanSang", Name);
    }

    /// <summary>
    /// Only an OK status reaches the view, passing the table id as a string. Any other status ends
    /// silently.
    /// </summary>
    IEnumerator HandleLeaveTablePacket(ProtocolObject protocolObject)
    {
        LeaveResponsePacket response = protocolObject as LeaveResponsePacket;
        string tableId = response.tableid.ToString();
        if (response.status == com.cubeia.firebase.io.protocol.Enums.ResponseStatus.OK)
        {
            View.OnUpdateView("LeaveTable", tableId);
        }
        yield return null;
    }

    /// <summary>
    /// Uses the same "LeaveTable" view key as HandleLeaveTablePacket, but passes a player name
    /// instead of a table id. The name is also stored so the next table snapshot leaves that player
    /// out.
    /// </summary>
    void ThoatBan(JObject jobject)
    {
        string Name = jobject["Name"].ToString();
        listThangThoatBan.Add(Name);
        View.OnUpdateView("LeaveTable", Name);
    }

    void ChatTrongGame(JObject jobject)
    {
        try
        {
            // If any of the four keys is missing, indexing gives null and ToString throws. The
            // empty catch then drops the whole message, so nothing reaches the view.
            string Name = string.IsNullOrEmpty(jobject["Name"].ToString()) ? string.Empty : jobject["Name"].ToString();
            string NName = string.IsNullOrEmpty(jobject["NName"].ToString()) ? string.Empty : jobject["NName"].ToString();
            string Data = string.IsNullOrEmpty(jobject["Data"].ToString()) ? string.Empty : jobject["Data"].ToString();
            string T = string.IsNullOrEmpty(jobject["T"].ToString()) ? string.Empty : jobject["T"].ToString();
            View.OnUpdateView("HandleChatTrongGame", Name, NName, Data, T);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Second-level switch for card-play events that GeneralHandle did not match. Unknown events
    /// are only logged.
    /// </summary>
    void TaLaHandler(JObject serviceData)
    {
        string type = serviceData["evt"].ToString();
        switch (type)
        {
            case "lc"://chia bai
                ChiaBai(serviceData);
                break;
            case "dc":// đánh bài
                DanhBai(serviceData);
                break;
            case "bc":// boc bài
                BocBai(serviceData);
                break;
            case "ac":// ăn bài
                AnBai(serviceData);
                break;
            case "cc":// chuyển bài
                ChuyenBai(serviceData);
                break;
            case "hc":// Hạ bài
                HaBai(serviceData);
                break;
            case "gc"://gửi bài của từng người
                GuiBai(serviceData);
                break;
            default:
                Debug.LogError("Ta La Handler not using " + serviceData);
                break;
        }
    }

    /// <summary>
    /// Converts the dealt Arr to ints and passes them to the view together with NName.
    /// </summary>
    void ChiaBai(JObject jobject)
    {
        JArray Arr = JArray.Parse(jobject["Arr"].ToString());
        int[] cards = new int[Arr.Count];
        for (int i = 0; i < Arr.Count; i++)
        {
            cards[i] = int.Parse(Arr[i].ToString());
        }
        string NName = jobject["NName"].ToString();
        View.OnUpdateView("HandleChiaBai", cards, NName);
    }

    /// <summary>
    /// C arrives as text and is parsed to an int card; A is parsed to an int as well. None of these
    /// handlers catch errors, so a non-numeric value throws FormatException out through
    /// GeneralHandle.
    /// </summary>
    void DanhBai(JObject jobject)
    {
        string N = jobject["N"].ToString();
        string NN = jobject["NN"].ToString(); //ng tiêp theo.
        string C = jobject["C"].ToString();
        int A = int.Parse(jobject["A"].ToString());

        int card = int.Parse(C);

        View.OnUpdateView("HandleDanhBai", N, NN, card, A);
    }

    /// <summary>
    /// Forwards who drew and the parsed card value.
    /// </summary>
    void BocBai(JObject jobject)
    {
        string N = jobject["N"].ToString();
        string C = jobject["C"].ToString();
        int card = int.Parse(C);

        View.OnUpdateView("HandleBocBai", N, card);
    }

    /// <summary>
    /// Same shape as BocBai, but under the "HandleAnBai" view key.
    /// </summary>
    void AnBai(JObject jobject)
    {
        string N = jobject["N"].ToString();
        string C = jobject["C"].ToString();
        int card = int.Parse(C);

        View.OnUpdateView("HandleAnBai", N, card);
    }

    /// <summary>
    /// Forwards the current player N, the next player NN and the card.
    /// </summary>
    void ChuyenBai(JObject jobject)
    {
        string N = jobject["N"].ToString();
        string NN = jobject["NN"].ToString(); //ng tiêp theo.
        string C = jobject["C"].ToString();
        int card = int.Parse(C);
        View.OnUpdateView("HandleChuyenBai", N, NN, card);
    }

    /// <summary>
    /// The incoming Arr is read as a flat list of cards, whereas SendHaBai sends nested groups.
    /// </summary>
    void HaBai(JObject jobject)
    {
        string N = jobject["N"].ToString();
        JArray Arr = JArray.Parse(jobject["Arr"].ToString());
        int[] cards = new int[Arr.Count];
        for (int i = 0; i < Arr.Count; i++)
        {
            cards[i] = int.Parse(Arr[i].ToString());
        }
        View.OnUpdateView("HandleHaBai", N, cards);
    }

    /// <summary>
    /// Sends one view update for each entry in Arr, all with the same outer N. For example, two
    /// entries produce two HandleGuiBai calls that share Name but carry a different inner N and
    /// card list.
    /// </summary>
    void GuiBai(JObject jobject)
    {
        Debug.LogError("Gui bai: " + jobject.ToString());
        string Name = jobject["N"].ToString();
        JArray Arr = JArray.Parse(jobject["Arr"].ToString());
        for (int i = 0; i < Arr.Count; i++)
        {
            string NName = Arr[i]["N"].ToString();
            JArray array = JArray.Parse(Arr[i]["Arr"].ToString());
            int[] cards = new int[array.Count];
            for (int j = 0; j < array.Count; j++)
            {
                cards[j] = int.Parse(array[j].ToString());
            }
            View.OnUpdateView("HandleGuiBai", Name, NName, cards);
        }
    }

    /// <summary>
    /// Builds the round result list, setting only name, tienBiTru from M, moneyChip from AG, cards
    /// and winType on each DataPlayer.
    /// </summary>
    void KetThucGameRoiGameMoiThoi(JObject jobject)
    {
        Debug.LogError("Ket Thuc Game " + jobject.ToString());
        JArray arrPlayer = JArray.Parse(jobject["data"].ToString());
        List<DataPlayer> data = new List<DataPlayer>();
        bool checkBiChay = false;
        for (int i = 0; i < arrPlayer.Count; i++)
        {
            string name = arrPlayer[i]["N"].ToString();
            string tientru = arrPlayer[i]["M"].ToString();
            string moneychip = arrPlayer[i]["AG"].ToString();
            JArray array = JArray.Parse(arrPlayer[i]["ArrCard"].ToString());
            int winType = int.Parse(arrPlayer[i]["V"].ToString());
            // The flag becomes true if any player's V is 6 or 7 and never resets inside the loop.
            // For example, V values 0, 6, 2 give true.
            if (winType == 6 || winType == 7)
            {
                checkBiChay = true;
            }
            int[] cards = new int[array.Count];
            for (int j = 0; j < array.Count; j++)
            {
                cards[j] = int.Parse(array[j].ToString());
            }
            DataPlayer dataPlayer = new DataPlayer();
            dataPlayer.displayName = name;
            dataPlayer.tienBiTru = long.Parse(tientru);
            dataPlayer.moneyChip = long.Parse(moneychip);
            dataPlayer.cards = cards;
            dataPlayer.winType = winType;
            data.Add(dataPlayer);
        }
        View.OnUpdateView("KetThucGameRoiGameMoiThoi", data, checkBiChay);
    }

    /// <summary>
    /// Does nothing when "data" is absent. Otherwise each item is parsed into an ItemInvite, and a
    /// missing Id, N, AG or V throws because nothing here catches.
    /// </summary>
    void ListInvite(JObject jobject)
    {
        if (jobject["data"] != null)
        {
            JArray array = JArray.Parse(jobject["data"].ToString());

            ItemInvite[] invites = new ItemInvite[array.Count];

            for (int i = 0; i < array.Count; i++)
            {
                JObject item = JObject.Parse(array[i].ToString());
                invites[i] = new ItemInvite();
                invites[i].Id = int.Parse(item["Id"].ToString());
                invites[i].Name = item["N"].ToString();
                invites[i].Money = long.Parse(item["AG"].ToString());
                invites[i].Vip = int.Parse(item["V"].ToString());
            }

            View.OnUpdateView("HandleInvite", new object[] { invites });
        }
    }

    /// <summary>
    /// Updates the local user directly by adding AG to CASH_SILVER and setting LEVEL to 1. It then
    /// reuses the "NhanTienTuSV" view key with the local name and the added amount, followed by
    /// "ShowUpVip".
    /// </summary>
    void UpVip(JObject jobject)
    {
        long money = long.Parse(jobject["AG"].ToString());

        AppConfig.ClientConfig.UserInfo.CASH_SILVER += money;
        AppConfig.ClientConfig.UserInfo.LEVEL = 1;

        View.OnUpdateView("NhanTienTuSV", AppConfig.ClientConfig.UserInfo.UNAME, money);
        View.OnUpdateView("ShowUpVip");
    }

    /// <summary>
    /// Reads M and AG from the nested "data"; only M is forwarded to the view.
    /// </summary>
    void ChangeBetTable(JObject jobject)
    {
        JObject jData = JObject.Parse(jobject["data"].ToString());
        long M = long.Parse(jData["M"].ToString());
        long AG = long.Parse(jData["AG"].ToString());
        View.OnUpdateView("ChangeBetTable", M);
    }
}
