/*
 * Runs one card table on the client side. Player actions go out as small JSON objects over the
 * shared cubeia connection, and incoming packets become named view updates. StartController
 * registers three handlers. Game packets are decoded as UTF-8 JSON and routed by their "evt" code
 * through GeneralHandle, which falls through to TienLenHandler for card-play codes. Service
 * packets go through GeneralServiceHandle, and leave responses go straight to the view. The one
 * instance field the handlers change is the list of names announced as leaving, which the next
 * table snapshot uses to drop those players before the view sees them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.cubeia.firebase.io.protocol;
using com.cubeia.firebase.io.protocol.Enums;
using Styx;
using Newtonsoft.Json.Linq;
using Listener;
using Interface;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

public class TLMNController : BaseAppController
{
    private static Dictionary<string, int> errorCodes;

    /// <summary>
    /// Names taken from "ltable" events. ThoatBan adds to this list; VaoBanBinhThuong and
    /// VaoBanDangDanh read it when the next table snapshot arrives and then clear it, so a name
    /// only filters one snapshot.
    /// </summary>
    private List<string> listThangThoatBan = new List<string>();

	public TLMNController(IView view)
		: base(view)
	{
	}

	public override void StartController()
	{
		// The base setup runs first; the three delegates below then connect service data, game
		// data and leave-table responses to this controller's handlers.
		base.StartController();
        var serviceDelegate = new DataListener(HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceInGame(serviceDelegate);
        var gameTransportDelegate = new DataListener(HandleGameTransport);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(gameTransportDelegate);
        var leaveTableDelegate = new DataListener(HandleLeaveTablePacket);
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(leaveTableDelegate);
	}

    /// <summary>
    /// Each HandleUIEvent method builds a JSON object keyed by "evt" and sends it. Account-level
    /// requests go through sendService and table actions through sendDataGame. This one asks for
    /// VIP level 1, and the server's "uvip" reply is handled by UpVip through GeneralServiceHandle.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void UpVipRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "uvip";
        jobject["vip"] = 1;
        GameControl.instance.cubeia.sendService(jobject);
    }

    /// <summary>
    /// Sends "rtable" to mark this player ready; incoming "rtable" packets are routed to SanSang by
    /// GeneralHandle.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void SanSangRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "rtable";
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    /// <summary>
    /// Sends "cc" to pass the turn; incoming "cc" packets reach BoLuot through the default branch
    /// of GeneralHandle and then TienLenHandler.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void BoLuotRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "cc";
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void BatDauRequest(params object[] param)
    {
        JObject jobject = new JObject();
        // "sgame" asks the table to start a game; it carries no other fields.
        jobject["evt"] = "sgame";
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void DanhBaiRequest(params object[] param)
    {
        // param[0] must be a List<int> of card codes, otherwise the cast throws
        // InvalidCastException. For example, a list {3, 17} is sent as "Arr":[3,17] with
        // "evt":"dc".
        int[] arrCard = ((List<int>)param[0]).ToArray();
        JObject jobject = new JObject();
        jobject["evt"] = "dc";
        JArray jarraCard = JArray.FromObject(arrCard);
        jobject["Arr"] = jarraCard;
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void InviteRequest(params object[] param)
    {
        // Requests players to invite, with "T" as the string "0" and the current table bet in
        // "AG"; the "ivp" reply is turned into ItemInvite entries by ListInvite.
        JObject jobject = new JObject();
        jobject["evt"] = "ivp";
        jobject["T"] = "0";
        jobject["AG"] = AppConfig.GameConfig.TableBet;
        GameControl.instance.cubeia.sendService(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void LeaveTableRequest(params object[] param)
    {
        // When connected, the leave request is sent with the configured table id. Otherwise only a
        // reconnect is started and the view is told to wait; no leave packet is sent in that
        // branch.
        if (GameControl.instance.cubeia.isConnected())
        {
            LeaveRequestPacket p = new LeaveRequestPacket();
            p.tableid = AppConfig.GameConfig.TableID;
            GameControl.instance.cubeia.sendPacket(p);
        }
        else
        {
            GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            View.OnUpdateView("WaitConnectToLeaveTable");
        }
    }

    IEnumerator HandleGameTransport(ProtocolObject protocolObject)
    {
        // Expects a GameTransportPacket whose gamedata bytes are UTF-8 JSON; another packet type
        // fails the cast and invalid JSON makes Parse throw. The method yields once after
        // handling, so the work is done before the first yield.
        GameTransportPacket response = (GameTransportPacket)protocolObject;
        string data = Encoding.UTF8.GetString(response.gamedata);
        JObject jData = JObject.Parse(data);

        GeneralHandle(jData);
        yield return null;
    }

    IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        // Same decoding as HandleServiceTransport's game counterpart, but reads servicedata from a
        // ServiceTransportPacket.
        ServiceTransportPacket response = (ServiceTransportPacket)protocolObject;
        string data = Encoding.UTF8.GetString(response.servicedata);
        JObject jData = JObject.Parse(data);

        GeneralServiceHandle(jData);
        yield return null;
    }

    void GeneralServiceHandle(JObject jobject)
    {
        // A packet without "evt" makes ToString run on null and throw; codes other than "ivp" and
        // "uvip" are ignored.
        string evt_type = jobject["evt"].ToString();
        switch (evt_type)
        {
            case "ivp":
                ListInvite(jobject);
                break;
            case "uvip":
                UpVip(jobject);
                break;
        }
    }

    void GeneralHandle(JObject jobject)
    {
        // "ctable" and "stable" share one handler. Any code not listed here goes to
        // TienLenHandler, which knows the card-play codes.
        string evt_type = jobject["evt"].ToString();
        switch (evt_type)
        {
            case "0":
                ShowMessage(jobject);
                break;
            case "ctable":
            case "stable":
                VaoBanBinhThuong(jobject);
                break;
            case "vtable":
                VaoBanDangDanh(jobject);
                break;
            case "ltable":
                ThoatBan(jobject); 
                break;
            case "jtable":
                NguoiChoiKhacVaoBan(jobject);
                break;
            case "rtable":
                SanSang(jobject);
                break;
            case "cctable":
                ChuyenChuBan(jobject); 
                break;
            case "finish":
                KetThucGameRoiGameMoiThoi(jobject);
                break;
            case "chattable":
                ChatTrongGame(jobject);
                break;
            case "rjtable":
                Reconnect(jobject); 
                break;
            case "am":
                NhanTienTuSV(jobject); 
                break;
            case "setting":
                ChangeBetTable(jobject);
                break;
            default:
                TienLenHandler(jobject);
                break;
        }
    }

    private IEnumerator HandleLeaveTablePacket(ProtocolObject protocolObject)
    {
        // Only an OK status reaches the view, passing the table id as a string; other statuses
        // produce no update.
        LeaveResponsePacket response = (LeaveResponsePacket)protocolObject;
        string tableId = response.tableid.ToString();
        if (response.status == ResponseStatus.OK)
        {
            View.OnUpdateView("LeaveTable", tableId);
        }
        yield return null;
    }

    void ShowMessage(JObject jobject)
    {
        string message = jobject["data"].ToString();
        View.OnUpdateView("ShowMessage", message);
    }

    void Reconnect(JObject jobject)
    {
        // The "data" field is turned back into text and parsed again as an object. This parse sits
        // outside the try block, so malformed data throws to the caller instead of being caught
        // below.
        JObject jData = JObject.Parse(jobject["data"].ToString());
        try
        {
            long tienTable = long.Parse(jData["M"].ToString());
            int tableID = int.Parse(jData["Id"].ToString());
            // "LC" holds the card codes lying on the table at reconnect time; each entry is parsed
            // with int.Parse.
            JArray arrCardTable = JArray.Parse(jData["LC"].ToString());
            int[] cardsTable = new int[arrCardTable.Count];
            for (int i = 0; i < arrCardTable.Count; i++)
            {
                cardsTable[i] = int.Parse(arrCardTable[i].ToString());
            }

            JArray arrPlayer = JArray.Parse(jData["ArrP"].ToString());
            string nameChuBan = jData["CN"].ToString();
            List<DataPlayer> listDataPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrPlayer.Count; i++)
            {
                DataPlayer dataPlayer = new DataPlayer();
                dataPlayer.displayName = arrPlayer[i]["N"].ToString();
                dataPlayer.avatarID = arrPlayer[i]["Av"].ToString();
                dataPlayer.moneyChip = long.Parse(arrPlayer[i]["AG"].ToString());
                dataPlayer.vip = int.Parse(arrPlayer[i]["VIP"].ToString());
                dataPlayer.isReady = bool.Parse(arrPlayer[i]["isStart"].ToString());

                // Unlike a normal join, each player's own "Arr" card list is restored here.
                JArray arrCard = JArray.Parse(arrPlayer[i]["Arr"].ToString());
                dataPlayer.cards = new int[arrCard.Count];
                for (int j = 0; j < arrCard.Count; j++)
                {
                    dataPlayer.cards[j] = int.Parse(arrCard[j].ToString());
                }
                // The master flag goes by position: the first entry in "ArrP" is marked master.
                // The "CN" name is passed to the view separately alongside the list.
                dataPlayer.isMaster = false;
                if (i == 0)
                {
                    dataPlayer.isMaster = true;
                }
                listDataPlayer.Add(dataPlayer);
            }
            // Table id and stake go to the view first, then the players, the "CN" name and the
            // table cards.
            View.OnUpdateView("SetInfoTable", tableID, tienTable);
            View.OnUpdateView("HandleVaoBanReconnect", listDataPlayer, nameChuBan, cardsTable);
        }
        catch (System.Exception)
        {
        }
    }

    void NhanTienTuSV(JObject jobject)
    {
        try
        {
            // Sender name "N" and amount "M" are read from the top level of the packet, not from a
            // nested "data" object. Parse errors are logged rather than thrown.
            string nameSend = jobject["N"].ToString();
            long money = long.Parse(jobject["M"].ToString());
            View.OnUpdateView("NhanTienTuSV", nameSend, money);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
        }
    }

    void VaoBanBinhThuong(JObject jobject)
    {
        // The snapshot format matches Reconnect but without card lists, and it adds "FId" for each
        // player.
        JObject jData = JObject.Parse(jobject["data"].ToString());
        try
        {
            long tienTable = long.Parse(jData["M"].ToString());
            int tableID = int.Parse(jData["Id"].ToString());
            JArray arrPlayer = JArray.Parse(jData["ArrP"].ToString());
            List<DataPlayer> listDataPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrPlayer.Count; i++)
            {
                DataPlayer dataPlayer = new DataPlayer();
                dataPlayer.displayName = arrPlayer[i]["N"].ToString();
                dataPlayer.avatarID = arrPlayer[i]["Av"].ToString();
                dataPlayer.fId = arrPlayer[i]["FId"].ToString();
                dataPlayer.moneyChip = long.Parse(arrPlayer[i]["AG"].ToString());
                dataPlayer.vip = int.Parse(arrPlayer[i]["VIP"].ToString());
                dataPlayer.isReady = bool.Parse(arrPlayer[i]["isStart"].ToString());

                dataPlayer.isMaster = false;
                // As in Reconnect, the first player in "ArrP" becomes master.
                if (i == 0)
                {
                    dataPlayer.isMaster = true;
                }
                listDataPlayer.Add(dataPlayer);
            }

            // Drops players announced as leaving before this snapshot. Example: list ["B"] and
            // "ArrP" order A, B, C gives the view A and C with A as master. Clearing afterwards
            // means the name does not filter later snapshots.
            if (listThangThoatBan.Count > 0)
            {
                for (int i = 0; i < listThangThoatBan.Count; i++)
                {
                    for (int j = 0; j < listDataPlayer.Count; j++)
                    {
                        DataPlayer dataPlayer = listDataPlayer[j];
                        if (dataPlayer.displayName.Equals(listThangThoatBan[i]))
                        {
                            listDataPlayer.Remove(dataPlayer);
                        }
                    }
                }
                listThangThoatBan.Clear();
            }
            View.OnUpdateView("SetInfoTable", tableID, tienTable);
            View.OnUpdateView("HandleVaoBanBinhThuong", listDataPlayer);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }

    void VaoBanDangDanh(JObject jobject)
    {
        // Handles joining a table where a game is already running. The parsing is the same as
        // VaoBanBinhThuong, including the outer parse sitting outside the try block.
        JObject jData = JObject.Parse(jobject["data"].ToString());
        try
        {
            long tienTable = long.Parse(jData["M"].ToString());
            int tableID = int.Parse(jData["Id"].ToString());
            JArray arrPlayer = JArray.Parse(jData["ArrP"].ToString());
            List<DataPlayer> listDataPlayer = new List<DataPlayer>();
            for (int i = 0; i < arrPlayer.Count; i++)
            {
                DataPlayer dataPlayer = new DataPlayer();
                dataPlayer.displayName = arrPlayer[i]["N"].ToString();
                dataPlayer.avatarID = arrPlayer[i]["Av"].ToString();
                dataPlayer.moneyChip = long.Parse(arrPlayer[i]["AG"].ToString());
                dataPlayer.vip = int.Parse(arrPlayer[i]["VIP"].ToString());
                dataPlayer.isReady = bool.Parse(arrPlayer[i]["isStart"].ToString());
                dataPlayer.fId = arrPlayer[i]["FId"].ToString();
                dataPlayer.isMaster = false;
                if (i == 0)
                {
                    dataPlayer.isMaster = true;
                }
                listDataPlayer.Add(dataPlayer);
            }

            // When "ArrP" has fewer than 4 entries, the local user is appended from ClientConfig,
            // not ready and not master, with no fId set. Example: 3 server entries give 4 players,
            // the last being this client.
            if (arrPlayer.Count < 4)
            {
                DataPlayer dataPlayer = new DataPlayer();
                dataPlayer.displayName = AppConfig.ClientConfig.UserInfo.UNAME;
                dataPlayer.avatarID = AppConfig.ClientConfig.UserInfo.AVATAR_ID;
                dataPlayer.moneyChip = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
                dataPlayer.vip = AppConfig.ClientConfig.UserInfo.LEVEL;
                dataPlayer.isReady = false;
                dataPlayer.isMaster = false;
                listDataPlayer.Add(dataPlayer);
            }

            // The filter runs after the local user is appended, so a leaving name equal to the
            // local user name would remove that entry too.
            if (listThangThoatBan.Count > 0)
            {
                for (int i = 0; i < listThangThoatBan.Count; i++)
                {
                    for (int j = 0; j < listDataPlayer.Count; j++)
                    {
                        DataPlayer dataPlayer = listDataPlayer[j];
                        if(dataPlayer.displayName.Equals(listThangThoatBan[i]))
                        {
                            listDataPlayer.Remove(dataPlayer);
                        }
                    }
                }
                listThangThoatBan.Clear();
            }

            View.OnUpdateView("SetInfoTable", tableID, tienTable);
            View.OnUpdateView("HandleVaoBanDangDanh", listDataPlayer);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }

    void NguoiChoiKhacVaoBan(JObject jobject)
    {
        // A single joining player is parsed from "data" with no try block. The new player is never
        // marked master.
        JObject jData = JObject.Parse(jobject["data"].ToString());

        DataPlayer dataPlayer = new DataPlayer();
        dataPlayer.displayName = jData["N"].ToString();
        dataPlayer.avatarID = jData["Av"].ToString();
        dataPlayer.fId = jData["FId"].ToString();
        dataPlayer.moneyChip = long.Parse(jData["AG"].ToString());
        dataPlayer.vip = int.Parse(jData["VIP"].ToString());
        dataPlayer.isReady = bool.Parse(jData["isStart"].ToString());
        dataPlayer.isMaster = false;

        View.OnUpdateView("HandleNguoiChoiKhacVaoBan", dataPlayer);
    }

    void SanSang(JObject jobject)
    {
        // Ready and host-change notices carry only a "Name" field, passed through unchanged.
        string name = jobject["Name"].ToString();
        View.OnUpdateView("HandleNguoiChoiSanSang", name);
    }

    void ChuyenChuBan(JObject jobject)
    {
        string name = jobject["Name"].ToString();
        View.OnUpdateView("HandleChuyenChuBan", name);
    }

    void TienLenHandler(JObject serviceData)
    {
        // "lc" deals cards, "dc" plays cards and "cc" passes; any other code reaching here is
        // dropped without notice.
        string evt_type = serviceData["evt"].ToString();
        switch (evt_type)
        {
            case "lc":
                ChiaBai(serviceData);
                break;
            case "dc":
                DanhBai(serviceData);
                break;
            case "cc":
                BoLuot(serviceData);
                break;
            default:
                break;
        }
    }

    void ChiaBai(JObject jobject)
    {
        // "Arr" holds the dealt card codes and "NName" a player name. After the deal is shown, a
        // second update asks the view to clear the cards on the table.
        JArray jArray = JArray.Parse(jobject["Arr"].ToString());
        int[] cards = new int[jArray.Count];
        for (int i = 0; i < jArray.Count; i++)
        {
            cards[i] = int.Parse(jArray[i].ToString());
        }
        string name = jobject["NName"].ToString();
        View.OnUpdateView("HandleChiaBai", cards, name);
        View.OnUpdateView("HandleXoaBaiTrenBan");
    }

    void DanhBai(JObject jobject)
    {
        // "N" is the player who acted and "NN" the next player; the played cards come from "Arr".
        string name = jobject["N"].ToString();
        string nameNext = jobject["NN"].ToString();
        JArray jArray = JArray.Parse(jobject["Arr"].ToString());
        int[] cards = new int[jArray.Count];
        for (int i = 0; i < jArray.Count; i++)
        {
            cards[i] = int.Parse(jArray[i].ToString());
        }

        View.OnUpdateView("HandleDanhBai", name, nameNext, cards);
    }

    void BoLuot(JObject jobject)
    {
        string name = jobject["N"].ToString();
        string nameNext = jobject["NN"].ToString();
        View.OnUpdateView("HandleBoLuot", name, nameNext);
    }

    void KetThucGameRoiGameMoiThoi(JObject jobject)
    {
        // "data" is an array with one entry per player, holding "N", "M", "AG" and the "ArrCard"
        // card list. Each value is parsed as a string, so "M":"500" becomes tienBiTru 500 and
        // "AG":"12000" becomes moneyChip 12000.
        JArray jArray = JArray.Parse(jobject["data"].ToString());
        List<DataPlayer> listDataPlayer = new List<DataPlayer>();
        for (int i = 0; i < jArray.Count; i++)
        {
            string name = jArray[i]["N"].ToString();
            string tienBiTru = jArray[i]["M"].ToString();
            string moneyChip = jArray[i]["AG"].ToString();
            JArray jarrayCard = JArray.Parse(jArray[i]["ArrCard"].ToString());
            int[] cards = new int[jarrayCard.Count];
            for (int j = 0; j < jarrayCard.Count; j++)
            {
                cards[j] = int.Parse(jarrayCard[j].ToString());
            }
            DataPlayer dataPlayer = new DataPlayer();
            dataPlayer.displayName = name;
            dataPlayer.tienBiTru = long.Parse(tienBiTru);
            dataPlayer.moneyChip = long.Parse(moneyChip);
            dataPlayer.cards = cards;

            listDataPlayer.Add(dataPlayer);
        }
        View.OnUpdateView("KetThucGameRoiGameMoiThoi", listDataPlayer);
    }

    void ThoatBan(JObject jobject)
    {
        // The name is stored before the view is told, so a table snapshot arriving later can leave
        // this player out. The view key "LeaveTable" is the same one HandleLeaveTablePacket uses,
        // but here it carries a player name instead of a table id.
        string name = jobject["Name"].ToString();
        listThangThoatBan.Add(name);
        View.OnUpdateView("LeaveTable", name);     
    }

    void ChatTrongGame(JObject jobject)
    {
        try
        {
            // Each of "Name", "NName", "Data" and "T" is read with ToString. A missing key throws
            // before the view is called, and the catch below then discards the message.
            string name = string.IsNullOrEmpty(jobject["Name"].ToString()) ? string.Empty : jobject["Name"].ToString();
            string nameNext = string.IsNullOrEmpty(jobject["NName"].ToString()) ? string.Empty : jobject["NName"].ToString();
            string data = string.IsNullOrEmpty(jobject["Data"].ToString()) ? string.Empty : jobject["Data"].ToString();
            string type = string.IsNullOrEmpty(jobject["T"].ToString()) ? string.Empty : jobject["T"].ToString();
            View.OnUpdateView("HandleChatTrongGame", name, nameNext, data, type);
        }
        catch (System.Exception)
        {
        }
    }

    void ListInvite(JObject jobject)
    {
        // Each array entry is parsed again as an object, giving "Id", "N" as the name, "AG" as the
        // money and "V" as the VIP level.
        JArray jarray = JArray.Parse(jobject["data"].ToString());
        ItemInvite[] datas = new ItemInvite[jarray.Count];
        for (int i = 0; i < jarray.Count; i++)
        {
            JObject tempData = JObject.Parse(jarray[i].ToString());
            datas[i] = new ItemInvite();
            datas[i].Id = int.Parse(tempData["Id"].ToString());
            datas[i].Name = tempData["N"].ToString();
            datas[i].Money = long.Parse(tempData["AG"].ToString());
            datas[i].Vip = int.Parse(tempData["V"].ToString());

        }
        // The array is wrapped in an object[] so it arrives as one argument. Otherwise, for a
        // params object[] parameter, the ItemInvite[] itself could be taken as the argument list.
        View.OnUpdateView("HandleInvite", new object[] { datas });
    }

    void UpVip(JObject jobject)
    {
        // The granted amount is added to the cached balance and the level is set to 1. Example:
        // CASH_SILVER 1000 and AG 500 give 1500. The view then gets a money-received update with
        // the local user's own name, followed by the VIP notice.
        long tien = long.Parse(jobject["AG"].ToString());
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += tien;
        AppConfig.ClientConfig.UserInfo.LEVEL = 1;
        View.OnUpdateView("NhanTienTuSV", AppConfig.ClientConfig.UserInfo.UNAME, tien);
        View.OnUpdateView("ShowUpVip");
    }

    void ChangeBetTable(JObject jobject)
    {
        // "data" is parsed as an object holding "M" and "AG"; only the new stake "M" is passed to
        // the view.
        JObject jData = JObject.Parse(jobject["data"].ToString());
        long tien = long.Parse(jData["M"].ToString());
        long trangThai = long.Parse(jData["AG"].ToString());
        View.OnUpdateView("ChangeBetTable", tien);
    }
}
