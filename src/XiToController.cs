/*
 * Connects a table view to the shared `GameControl.instance.cubeia` connection. `StartController`
 * registers three coroutine listeners: service transport, game transport and the leave-table
 * response. UI event handlers build small JSON objects keyed by an "evt" code and send them either
 * as service data or as game data. Incoming packets are decoded from UTF-8 JSON and dispatched on
 * their "evt" string, first by `GeneralServiceHandle` or `GeneralHandle` and then by `XiToHandle`;
 * each handler parses fields and passes results to the view through `OnUpdateView` under a named
 * key. `listPlayerThoat` carries leave notices from `ThoatBan` into the next table snapshot, and
 * `KetThucGame` also updates `GameControl` game counters, which can trigger `UpVipRequest`.
 */
using UnityEngine;
using System.Text;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.CoreBase;
using Interface;
using com.cubeia.firebase.io.protocol;
using Styx;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;
using com.cubeia.firebase.io.protocol.Enums;

public class XiToController : BaseAppController
{
    /// <summary>
    /// Display names collected from "ltable" messages; the next `VaoBanBinhThuong` or
    /// `VaoBanDangDanh` snapshot drops players with these names and then clears the list, so the
    /// list only spans the gap between a leave and the next table snapshot.
    /// </summary>
    private List<string> listPlayerThoat = new List<string>();

    public XiToController(IView v) : base(v)
    {
    }

    /// <summary>
    /// `base.StartController` runs first, then each handler is wrapped in a `DataListener` and
    /// installed on the shared connection; incoming packets reach the handlers below only after
    /// this registration.
    /// </summary>
    public override void StartController()
    {
        base.StartController();
        Listener.DataListener handleServiceTransport = new Listener.DataListener(new Listener.HandleResponse(HandleServiceTransport));
        GameControl.instance.cubeia.SetDataListenerServiceInGame(handleServiceTransport);
        Listener.DataListener handleGameTransport = new Listener.DataListener(new Listener.HandleResponse(HandleGameTransport));
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(handleGameTransport);
        Listener.DataListener leaveTableListener = new Listener.DataListener(new Listener.HandleResponse(HandleLeaveTablePacket));
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(leaveTableListener);
    }

    /// <summary>
    /// Uses `sendService`, the service channel, rather than `sendDataGame`, with T set to "0" and
    /// AG set to the current `TableBet`; the reply arrives through `HandleServiceTransport` and is
    /// handled by `ListInvite`.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void InviteRequest(params object[] param)
    {
        JObject param1 = new JObject();
        param1["evt"] = "ivp";
        param1["T"] = "0";
        param1["AG"] = AppConfig.GameConfig.TableBet;
        GameControl.instance.cubeia.sendService(param1);
    }

    /// <summary>
    /// Sends "uvip" with vip 1 on the service channel; the server's reply is routed by
    /// `GeneralServiceHandle` to `UpVip`, which credits the AG amount to the local balance.
    /// </summary>
    public void UpVipRequest()
    {
        JObject param1 = new JObject();
        param1["evt"] = "uvip";
        param1["vip"] = 1;
        GameControl.instance.cubeia.sendService(param1);
        Debug.LogError("UP VIP: " + param1);
    }

    /// <summary>
    /// When connected, asks the server to leave the configured `TableID`; the answer comes back in
    /// `HandleLeaveTablePacket`. When disconnected, this call only starts reconnecting to the
    /// configured IP and PORT and tells the view "WaitConnectToLeaveTable"; no leave packet is sent
    /// in that branch.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void LeaveTableRequest(object[] obj)
    {
        if (GameControl.instance.cubeia.isConnected())
        {
            LeaveRequestPacket packet = new LeaveRequestPacket();
            packet.tableid = AppConfig.GameConfig.TableID;
            GameControl.instance.cubeia.sendPacket(packet);
        }
        else
        {
            GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            this.View.OnUpdateView("WaitConnectToLeaveTable", new object[] { });
        }
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void ChonBaiRequest(object[] obj)
    {
        JObject param1 = new JObject();
        // `obj[0]` must be a boxed int: the unboxing cast throws `InvalidCastException` for a long
        // or any other type, and an empty array throws `IndexOutOfRangeException`.
        int id = (int)obj[0];
        param1["evt"] = "fc";
        param1["C"] = id;
        GameControl.instance.cubeia.sendDataGame(param1);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void CuocAllRequest(object[] obj)
    {
        // Sends the bare code "ba" with no other fields; the server decides the amount.
        JObject param = new JObject();
        param["evt"] = "ba";
        GameControl.instance.cubeia.sendDataGame(param);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void ToRequest(object[] obj)
    {
        JObject param1 = new JObject();
        // The same boxed-int rule as in `ChonBaiRequest` applies to the amount in `obj[0]`.
        int M = (int)obj[0];
        param1["evt"] = "bm";
        param1["M"] = M;
        GameControl.instance.cubeia.sendDataGame(param1);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void UpBaiRequest(object[] param)
    {
        // Sends only the "bd" code; the server's "bd" broadcast is routed back to `UpBai`.
        JObject param1 = new JObject();
        param1["evt"] = "bd";
        GameControl.instance.cubeia.sendDataGame(param1);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void TheoRequest(object[] obj)
    {
        // Sends only the "bt" code, with no amount attached.
        JObject param1 = new JObject();
        param1["evt"] = "bt";
        GameControl.instance.cubeia.sendDataGame(param1);
    }

    private IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        // The cast assumes the listener only delivers `ServiceTransportPacket`; `JObject.Parse`
        // throws on malformed JSON and the exception leaves the coroutine. All handling happens
        // before the single yield, so it completes on the first step.
        ServiceTransportPacket response = (ServiceTransportPacket)protocolObject;
        string data = Encoding.UTF8.GetString(response.servicedata);
        JObject jData = JObject.Parse(data);
        this.GeneralServiceHandle(jData);
        yield return null;
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SanSangRequest(params object[] param)
    {
        // Sends the "rtable" code; the server's "rtable" broadcast is handled by `SanSang` with
        // the player's name.
        JObject param1 = new JObject();
        param1["evt"] = "rtable";
        GameControl.instance.cubeia.sendDataGame(param1);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void BatDauRequest(params object[] param)
    {
        // Sends the "sgame" code with no other fields on the game channel.
        JObject param1 = new JObject();
        param1["evt"] = "sgame";
        GameControl.instance.cubeia.sendDataGame(param1);
    }

    private void GeneralServiceHandle(JObject jobject)
    {
        // Only "ivp" and "uvip" are acted on; any other service event is ignored. A message
        // without "evt" throws `NullReferenceException` on `ToString`.
        string evt = jobject["evt"].ToString();
        switch (evt)
        {
            case "ivp":
                this.ListInvite(jobject);
                break;
            case "uvip":
                this.UpVip(jobject);
                break;
            default:
                break;
        }
    }

    private IEnumerator HandleGameTransport(ProtocolObject obj)
    {
        // Same decoding as `HandleServiceTransport`, but for the game channel and `GeneralHandle`.
        GameTransportPacket response = (GameTransportPacket)obj;
        string data = Encoding.UTF8.GetString(response.gamedata);
        JObject jdata = JObject.Parse(data);
        this.GeneralHandle(jdata);
        yield return null;
    }

    private IEnumerator HandleLeaveTablePacket(ProtocolObject obj)
    {
        var response = (LeaveResponsePacket)obj;
        var idTable = response.tableid.ToString();
        // Only an OK status updates the view; any other status just yields. The table id is turned
        // into a string and sent under the same "LeaveTable" key that `ThoatBan` uses with a
        // player name.
        if (response.status == ResponseStatus.OK)
        {
            this.View.OnUpdateView("LeaveTable", new object[] { idTable });
        }
        yield return null;
    }

    private void GeneralHandle(JObject jobject)
    {
        // First-level dispatch for table-wide events: "0" and "rjtable" are consumed with no
        // action, "ctable" and "stable" share one handler, and every unlisted code falls through
        // to `XiToHandle`.
        string evt = jobject["evt"].ToString();
        Debug.LogError("Evt " + jobject.ToString());
        switch (evt)
        {
            case "0":
                break;
            case "am":
                Debug.LogError("Nhan tien thoi");
                this.NhanTienTuSV(jobject);
                break;
            case "ctable":
            case "stable":
                this.VaoBanBinhThuong(jobject);
                break;
            case "vtable":
                this.VaoBanDangDanh(jobject);
                break;
            case "ltable":
                this.ThoatBan(jobject);
                break;
            case "jtable":
                this.NguoiChoiKhacVaoBan(jobject);
                break;
            case "rtable":
                this.SanSang(jobject);
                break;
            case "cctable":
                this.ChuyenChuBan(jobject);
                break;
            case "finish":
                this.KetThucGame(jobject);
                break;
            case "chattable":
                this.ChatTrongGame(jobject);
                break;
            case "setting":
                this.ChangeBetTable(jobject);
                break;
            case "rjtable":
                break;
            default:
                this.XiToHandle(jobject);
                break;
        }
    }

    private void XiToHandle(JObject obj)
    {
        // Second-level dispatch for in-round events; codes not listed here are dropped silently.
        switch (obj["evt"].ToString())
        {
            case "lc":
                this.ChiaBai(obj);
                break;
            case "sbm":
                this.SetDealer(obj);
                break;
            case "fc":
                this.ChonBai(obj);
                break;
            case "bm":
                this.DatCuoc(obj);
                break;
            case "bd":
                this.UpBai(obj);
                break;
            case "dc":
                this.LatBaiLen(obj);
                break;
            default:
                break;
        }
    }

    private void SetDealer(JObject obj)
    {
        // Forwards only the "Name" field; a missing key throws `NullReferenceException` out of the
        // coroutine.
        string displayName = obj["Name"].ToString();
        this.View.OnUpdateView("HandleSetDealer", new object[] { displayName });
    }

    private void ChonBai(JObject obj)
    {
        // "C" is parsed from text, so it accepts a JSON number or a numeric string; anything else
        // throws `FormatException`.
        string displayName = obj["N"].ToString();
        int id = int.Parse(obj["C"].ToString());
        this.View.OnUpdateView("HandleChonBai", new object[] { displayName, id });
    }

    private void ChiaBai(JObject obj)
    {
        // "data" is parsed again from its text, so it works whether it holds an array or a string
        // of JSON. For example, data [12, 40] becomes int[]{12, 40}; a non-integer entry throws.
        JArray arrayCard = JArray.Parse(obj["data"].ToString());
        int[] arrayIntCard = new int[arrayCard.Count];
        for (int i = 0; i < arrayIntCard.Length; i++)
        {
            arrayIntCard[i] = int.Parse(arrayCard[i].ToString());
        }

        this.View.OnUpdateView("HandleChiaBai", new object[] { arrayIntCard });
    }

    private void DatCuoc(JObject obj)
    {
        string displayName = obj["N"].ToString();
        string tickName = obj["NN"].ToString();
        // AG and TotalAG are parsed as int, so values above 2,147,483,647 throw
        // `OverflowException`, while money elsewhere in this class is parsed as long.
        int M = int.Parse(obj["AG"].ToString());
        int totalM = int.Parse(obj["TotalAG"].ToString());
        this.View.OnUpdateView("HandleDatCuoc", new object[] { displayName, tickName, M, totalM });
    }

    private void UpBai(JObject obj)
    {
        // Reads the same four fields as `DatCuoc` and forwards them under the same "HandleDatCuoc"
        // view key.
        string displayName = obj["N"].ToString();
        string tickName = obj["NN"].ToString();
        int M = int.Parse(obj["AG"].ToString());
        int totalM = int.Parse(obj["TotalAG"].ToString());
        this.View.OnUpdateView("HandleDatCuoc", new object[] { displayName, tickName, M, totalM });
    }

    private void LatBaiLen(JObject obj)
    {
        // Each array element must be an object with N and C. For example, [{"N":"a","C":5}] yields
        // a list holding one pair {"a", 5}.
        JArray arrayCardOpen = JArray.Parse(obj["data"].ToString());
        List<object[]> listInfoCardOpen = new List<object[]>();
        foreach (var item in arrayCardOpen)
        {
            string name = item["N"].ToString();
            int id = int.Parse(item["C"].ToString());
            listInfoCardOpen.Add(new object[] { name, id });
        }
        this.View.OnUpdateView("HandleLatBaiLen", new object[] { listInfoCardOpen });
    }

    private void KetThucGame(JObject obj)
    {
        // Builds one `DataPlayer` per result entry: M goes to `tienBiTru`, AG goes to `moneyChip`
        // (both long), and ArrCard goes to `cards`.
        var data = JArray.Parse(obj["data"].ToString());
        List<DataPlayer> arrayPlayer = new List<DataPlayer>();
        for (int i = 0; i < data.Count; i++)
        {
            string name = data[i]["N"].ToString();
            string tienBiTru = data[i]["M"].ToString();
            string tienHienTai = data[i]["AG"].ToString();
            JArray arrCard = JArray.Parse(data[i]["ArrCard"].ToString());
            int[] arrIntCard = new int[arrCard.Count];
            for (int j = 0; j < arrCard.Count; j++)
            {
                arrIntCard[j] = int.Parse(arrCard[j].ToString());
            }

            DataPlayer player = new DataPlayer();
            player.displayName = name;
            player.tienBiTru = long.Parse(tienBiTru);
            player.moneyChip = long.Parse(tienHienTai);
            player.cards = arrIntCard;
            arrayPlayer.Add(player);
        }
        this.View.OnUpdateView("KetThucGameRoiGameMoiThoi", new object[] { arrayPlayer });
        // The view is updated first. Then, for a user whose LEVEL is at most 0, `NumGames` is
        // counted up and `NumGamesXD` reset; at 2 or more `UpVipRequest` is sent. `NumGames` is
        // not reset here, so going from 1 to 2 sends it, and each later finish while LEVEL stays
        // at or below 0 sends it again.
        if (AppConfig.ClientConfig.UserInfo.LEVEL <= 0)
        {
            GameControl.instance.NumGames++;
            GameControl.instance.NumGamesXD = 0;
            if (GameControl.instance.NumGames >= 2)
            {
                UpVipRequest();
            }
        }
    }

    private void SanSang(JObject jobject)
    {
        // "Name" here is the player who sent ready; the view receives only that name.
        string name = jobject["Name"].ToString();
        this.View.OnUpdateView("HandleNguoiChoiSanSang", new object[] { name });
    }

    private void NhanTienTuSV(JObject jobject)
    {
        // A missing field or a non-numeric M is logged with `Debug.LogException`, and the view
        // gets no update.
        try
        {
            string name = jobject["N"].ToString();
            long money = long.Parse(jobject["M"].ToString());
            this.View.OnUpdateView("NhanTienTuSV", new object[] { name, money });
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void ChuyenChuBan(JObject jobject)
    {
        // Only the new owner's name is forwarded.
        string name = jobject["Name"].ToString();
        this.View.OnUpdateView("HandleChuyenChuBan", new object[] { name });
    }

    private void ChatTrongGame(JObject jobject)
    {
        // A missing key makes `ToString` throw on null; the empty catch drops the whole chat
        // message without logging it.
        try
        {
            string fromDisplayName = string.IsNullOrEmpty(jobject["Name"].ToString()) ? string.Empty : jobject["Name"].ToString();
            string toDisplayName = string.IsNullOrEmpty(jobject["NName"].ToString()) ? string.Empty : jobject["NName"].ToString();
            string messageContent = string.IsNullOrEmpty(jobject["Data"].ToString()) ? string.Empty : jobject["Data"].ToString();
            string type = string.IsNullOrEmpty(jobject["T"].ToString()) ? string.Empty : jobject["T"].ToString();
            this.View.OnUpdateView("HandleChatTrongGame", new object[] { fromDisplayName, toDisplayName, messageContent, type });
        }
        catch (Exception)
        {
        }
    }


    private void NguoiChoiKhacVaoBan(JObject jobject)
    {
        // Re-parsing the text of "data" works for both an embedded object and a JSON string.
        // `bool.Parse` ignores case, so JSON true, rendered "True", parses. A newcomer is never
        // marked master.
        var data = JObject.Parse(jobject["data"].ToString());
        var player = new DataPlayer();
        player.displayName = data["N"].ToString();
        player.avatarID = data["Av"].ToString();
        player.fId = data["FId"].ToString();
        player.moneyChip = long.Parse(data["AG"].ToString());
        player.vip = int.Parse(data["VIP"].ToString());
        player.isReady = bool.Parse(data["isStart"].ToString());
        player.isMaster = false;
        this.View.OnUpdateView("HandleNguoiChoiKhacVaoBan", new object[] { player });
    }

    private void VaoBanBinhThuong(JObject jobject)
    {
        // This parse sits outside the try, so malformed "data" escapes to the coroutine, while
        // errors in the fields below are only logged.
        var data = JObject.Parse(jobject["data"].ToString());
        try
        {
            long bet = long.Parse(data["M"].ToString());
            int indexTable = int.Parse(data["Id"].ToString());
            var arrPlayer = JArray.Parse(data["ArrP"].ToString());
            var listPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrPlayer.Count; i++)
            {
                var player = new DataPlayer();
                player.displayName = arrPlayer[i]["N"].ToString();
                player.avatarID = arrPlayer[i]["Av"].ToString();
                player.fId = arrPlayer[i]["FId"].ToString();
                player.moneyChip = long.Parse(arrPlayer[i]["AG"].ToString());
                player.vip = int.Parse(arrPlayer[i]["VIP"].ToString());
                player.isReady = bool.Parse(arrPlayer[i]["isStart"].ToString());
                player.isMaster = false;
                // The first entry of ArrP is treated as the master; every other entry stays false.
                if (i == 0)
                {
                    player.isMaster = true;
                }

                listPlayer.Add(player);
            }

            // Filters out names recorded by `ThoatBan` since the last snapshot, then clears them
            // so they do not affect later snapshots.
            if (this.listPlayerThoat.Count > 0)
            {
                for (int i = 0; i < this.listPlayerThoat.Count; i++)
                {
                    for (int j = 0; j < listPlayer.Count; j++)
                    {
                        DataPlayer player = listPlayer[j];
                        if (player.displayName.Equals(this.listPlayerThoat[i]))
                        {
                            listPlayer.Remove(player);
                        }
                    }
                }

                this.listPlayerThoat.Clear();
            }

            // Table id and bet are sent to the view before the player list.
            this.View.OnUpdateView("SetInfoTable", new object[] { indexTable, bet });
            this.View.OnUpdateView("HandleVaoBanBinhThuong", new object[] { listPlayer });
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void VaoBanDangDanh(JObject obj)
    {
        // Same structure as `VaoBanBinhThuong`, plus the current bet AGC as int, the flag A in
        // `chuaUpBai` and each player's cards from Arr.
        var data = JObject.Parse(obj["data"].ToString());
        try
        {
            long bet = long.Parse(data["M"].ToString());
            int indexTable = int.Parse(data["Id"].ToString());
            var arrPlayer = JArray.Parse(data["ArrP"].ToString());
            List<DataPlayer> listPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrPlayer.Count; i++)
            {
                var player = new DataPlayer();
                player.displayName = arrPlayer[i]["N"].ToString();
                player.avatarID = arrPlayer[i]["Av"].ToString();
                player.moneyChip = long.Parse(arrPlayer[i]["AG"].ToString());
                player.vip = int.Parse(arrPlayer[i]["VIP"].ToString());
                player.isReady = bool.Parse(arrPlayer[i]["isStart"].ToString());
                player.currAG = int.Parse(arrPlayer[i]["AGC"].ToString());
                player.fId = arrPlayer[i]["FId"].ToString();
                player.chuaUpBai = bool.Parse(arrPlayer[i]["A"].ToString());
                var arrCard = JArray.Parse(arrPlayer[i]["Arr"].ToString());
                List<int> arrIntCard = new List<int>();
                foreach (var card in arrCard)
                {
                    arrIntCard.Add(int.Parse(card.ToString()));
                }
                Debug.LogError("Count: " + arrIntCard.Count);
                player.cards = arrIntCard.ToArray();
                player.isMaster = false;
                if (i == 0)
                {
                    player.isMaster = true;
                }

                listPlayer.Add(player);
            }

            // When ArrP has fewer than five entries, the local user is appended from `UserInfo` as
            // neither ready nor master. For example, three server entries yield four players; with
            // five or more, no local entry is added.
            if (arrPlayer.Count < 5)
            {
                var player = new DataPlayer();
                player.displayName = AppConfig.ClientConfig.UserInfo.UNAME;
                player.avatarID = AppConfig.ClientConfig.UserInfo.AVATAR_ID;
                player.moneyChip = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
                player.vip = AppConfig.ClientConfig.UserInfo.LEVEL;
                player.isReady = false;
                player.isMaster = false;
                listPlayer.Add(player);
            }

            // The same departure filter runs here, after the local user was appended, so it checks
            // that entry too.
            if (this.listPlayerThoat.Count > 0)
            {
                for (int i = 0; i < this.listPlayerThoat.Count; i++)
                {
                    for (int j = 0; j < listPlayer.Count; j++)
                    {
                        DataPlayer player = listPlayer[j];
                        if (player.displayName.Equals(this.listPlayerThoat[i]))
                        {
                            listPlayer.Remove(player);
                        }
                    }
                }

                this.listPlayerThoat.Clear();
            }
            this.View.OnUpdateView("SetInfoTable", new object[] { indexTable, bet });
            this.View.OnUpdateView("HandleVaoBanDangDanh", new object[] { listPlayer });
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void ThoatBan(JObject jobject)
    {
        string displayName = jobject["Name"].ToString();
        // The name is recorded before the view is told, so the next table snapshot can drop that
        // player.
        this.listPlayerThoat.Add(displayName);
        this.View.OnUpdateView("LeaveTable", new object[] { displayName });
    }

    private void UpVip(JObject jobject)
    {
        // Adds AG to the local `CASH_SILVER`; for example 1000 plus 500 gives 1500. The gain is
        // reported through the same "NhanTienTuSV" key as server payments, using the local UNAME,
        // before "ShowUpVip".
        long maney = long.Parse(jobject["AG"].ToString());
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += maney;
        this.View.OnUpdateView("NhanTienTuSV", new object[] { AppConfig.ClientConfig.UserInfo.UNAME, maney });

        this.View.OnUpdateView("ShowUpVip", new object[] { });
    }
    private void ListInvite(JObject jobject)
    {
       
            // There is no try here, so any malformed entry throws out of `HandleServiceTransport`.
            // Each entry maps Id, N, AG and V into one `ItemInvite`, keeping the server's order.
            var data = JArray.Parse(jobject["data"].ToString());
            var items = new ItemInvite[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                var json = JObject.Parse(data[i].ToString());
                items[i] = new ItemInvite();
                items[i].Id = int.Parse(json["Id"].ToString());
                items[i].Name = json["N"].ToString();
                items[i].Money = long.Parse(json["AG"].ToString());
                items[i].Vip =int.Parse(json["V"].ToString());
            }

            this.View.OnUpdateView("HandleInvite", new object[] { items });
    }

     private void ChangeBetTable(JObject jobject)
    {
        // Both M and AG are parsed, so either one being non-numeric throws; only the M value
        // reaches the view under "ChangeBetTable".
        long tableID = long.Parse(jobject["M"].ToString());
        long tableFee = long.Parse(jobject["AG"].ToString());
        this.View.OnUpdateView("ChangeBetTable", new object[] { tableID});
    }
}
