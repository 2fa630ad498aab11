/*
 * Connects a card table's view to the server connection held by GameControl.instance.cubeia.
 * StartController registers three listeners: service packets, game packets and leave-table
 * responses. Each decodes UTF-8 JSON and picks a handler by the "evt" string; the handler parses
 * fields and calls View.OnUpdateView with a named event. Methods marked HandleUIEvent go the other
 * way, building small JSON requests sent as game data or service data. The only state shared
 * between handlers is listPlayerThoat: names from "ltable" are queued, then removed from the next
 * table snapshot, after which the queue is emptied.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Us.Mobile.CoreBase.Controller;
using Newtonsoft.Json.Linq;
using com.cubeia.firebase.io.protocol;
using com.cubeia.firebase.io.protocol.Enums;
using Styx;
using Us.Mobile.CoreBase;

public class LiengController : BaseAppController
{

    static Dictionary<string, int> dictionary;
    /// <summary>
    /// Names from "ltable" events wait here until the next "ctable", "stable" or "vtable" snapshot.
    /// There they are filtered out of the player list and the list is cleared, so each queued name
    /// affects only one snapshot.
    /// </summary>
    List<string> listPlayerThoat = new List<string>();


    public LiengController(Interface.IView v) : base(v)
    {
    }

    public override void StartController()
    {
        // The base setup runs before the in-game listeners are set. Until those three Set calls
        // run, none of this controller's packet handlers are reached, because they are only
        // referenced through these delegates.
        base.StartController();
        Listener.DataListener dataListenerService = new Listener.DataListener(HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceInGame(dataListenerService);

        Listener.DataListener dataListenerGame = new Listener.DataListener(HandleGameTransport);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(dataListenerGame);

        Listener.DataListener dataListenerLeaveGame = new Listener.DataListener(HandleLeaveTablePacket);
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(dataListenerLeaveGame);


    }

    #region Service Request
    /// <summary>
    /// Goes out on the service channel, not the game channel. The reply comes back through
    /// HandleServiceTransport as "uvip" and is applied by UpVip. KetThucGame calls it once enough
    /// games have finished.
    /// </summary>
    public void UpVipRequest()
    {
        JObject job = new JObject();
        job["evt"] = "uvip";
        job["vip"] = 1;
        GameControl.instance.cubeia.sendService(job);
        Debug.LogError("UP VIP: " + job);
    }

    //mời bạn
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void InviteRequest(params object[] param)
    {
        // Sends the table bet as AG on the service channel. The answer arrives as an "ivp" service
        // event and is turned into invite items by ListInvite.
        JObject job = new JObject();
        job["evt"] = "ivp";
        job["T"] = "0";
        job["AG"] = AppConfig.GameConfig.TableBet;
        GameControl.instance.cubeia.sendService(job);
    }

    //rời ván chơi
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void LeaveTableRequest(object[] obj)
    {
        // When connected, the leave packet's reply reaches HandleLeaveTablePacket. Otherwise the
        // code only reconnects and tells the view to wait, and no leave packet is sent in that
        // branch.
        if (GameControl.instance.cubeia.isConnected())
        {
            LeaveRequestPacket llv = new LeaveRequestPacket();
            llv.tableid = AppConfig.GameConfig.TableID;
            GameControl.instance.cubeia.sendPacket(llv);
        }
        else
        {
            GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            View.OnUpdateView("WaitConnectToLeaveTable");
        }
    }

    //cược
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void CuocAllRequest(object[] obj)
    {
        // Carries only the event name with no amount, unlike ToRequest.
        JObject job = new JObject();
        job["evt"] = "ba";
        GameControl.instance.cubeia.sendDataGame(job);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void ToRequest(object[] obj)
    {
        JObject job = new JObject();
        // obj[0] must be a boxed int, because the unboxing cast throws for a long or any other
        // type. For example, passing 500 sends {"evt":"bm","M":500}.
        int money = (int)obj[0];
        job["evt"] = "bm";
        job["M"] = money;
        GameControl.instance.cubeia.sendDataGame(job);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void UpBaiRequest(object[] obj)
    {
        JObject job = new JObject();
        // Like TheoRequest, this sends only the event name on the game channel. The server's "bd"
        // broadcast is handled by UpBai.
        job["evt"] = "bd";
        GameControl.instance.cubeia.sendDataGame(job);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void TheoRequest(object[] obj)
    {
        JObject job = new JObject();
        job["evt"] = "bt";
        GameControl.instance.cubeia.sendDataGame(job);

    }


    #endregion
    #region handle service transport
    /// <summary>
    /// All work happens before the first yield, so the handling is synchronous. Text that isn't
    /// JSON throws in Parse. A missing "evt" key makes GeneralServiceHandle throw, and any evt
    /// other than "ivp" or "uvip" is ignored.
    /// </summary>
    IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        ServiceTransportPacket response = (ServiceTransportPacket)protocolObject;
        string data = Encoding.UTF8.GetString(response.servicedata);
        JObject jData = JObject.Parse(data);
        GeneralServiceHandle(jData);
        yield return null;
    }

    void GeneralServiceHandle(JObject jobject)
    {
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
    #endregion

    #region game transport handle
    IEnumerator HandleGameTransport(ProtocolObject obj)
    {
        // Mirrors HandleServiceTransport but reads gamedata and routes through GeneralHandle
        // instead.
        GameTransportPacket response = (GameTransportPacket)obj;
        string data = Encoding.UTF8.GetString(response.gamedata);
        JObject jdata = JObject.Parse(data);
        GeneralHandle(jdata);
        yield return null;
    }
    IEnumerator HandleLeaveTablePacket(ProtocolObject obj)
    {
        Debug.LogError("leave package:" + obj.ToString());
        // Only a SUCCESS status reaches the view, and other statuses are just logged. The argument
        // is the table id as a string, while ThoatBan sends a player name under the same
        // "LeaveTable" event.
        LeaveResponsePacket response = (LeaveResponsePacket)obj;
        string idTable = response.tableid.ToString();
        //gui thong bao user leave table
        if (response.status == ResponseStatus.SUCCESS)
        {
            View.OnUpdateView("LeaveTable", idTable);
        }
        yield return null;
    }

    /// <summary>
    /// Uses two levels of dispatch. Table-level events are matched here, and any evt not listed
    /// falls through to PokerHandle. "0" and "rjtable" are matched and dropped, so they never reach
    /// PokerHandle.
    /// </summary>
    private void GeneralHandle(JObject jobject)
    {
        string type = jobject["evt"].ToString();
        Debug.LogError("Evt " + jobject.ToString());
        switch (type)
        {
            case "0":
                break;
            case "am":
                Debug.LogError("Nhan tien thoi");
                NhanTienTuSV(jobject);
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
                KetThucGame(jobject);
                break;
            case "chattable":
                ChatTrongGame(jobject);
                break;
            case "setting":
                ChangeBetTable(jobject);
                break;
            case "rjtable":
                break;
            default:
                PokerHandle(jobject);
                break;
        }
    }

    /// <summary>
    /// Handles round actions; evt values not listed here are ignored.
    /// </summary>
    private void PokerHandle(JObject obj)
    {
        string type = obj["evt"].ToString();
        switch (type)
        {
            case "lc":
                ChiaBai(obj);
                break;
            case "bm":
                DatCuoc(obj);
                break;
            case "bd":
                UpBai(obj);
                break;
            case "cc":
                LatBaiLen(obj);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each Arr element is parsed as an int, and Dealer is passed on as a string. For example,
    /// {"Arr":[12,25,40],"Dealer":"p1"} yields int[] {12,25,40} and "p1".
    /// </summary>
    void ChiaBai(JObject obj)
    {
        JArray Arr = JArray.Parse(obj["Arr"].ToString());
        int[] chiabai = new int[Arr.Count];
        for (int i = 0; i < chiabai.Length; i++)
        {
            chiabai[i] = int.Parse(Arr[i].ToString());
        }

        string Up = obj["Dealer"].ToString();
        View.OnUpdateView("HandleChiaBai", chiabai, Up);

    }

    /// <summary>
    /// AG and TotalAG are parsed as int, so they must fit in 32 bits; no handler here catches a
    /// parse failure.
    /// </summary>
    private void DatCuoc(JObject obj)
    {
        string name = obj["N"].ToString();
        string nickname = obj["NN"].ToString();
        int agMoney = int.Parse(obj["AG"].ToString());
        int totalMoney = int.Parse(obj["TotalAG"].ToString());
        View.OnUpdateView("HandleDatCuoc", name, nickname, agMoney, totalMoney);
    }

    /// <summary>
    /// Reads the same four fields as DatCuoc and reports them through the same view event.
    /// </summary>
    void UpBai(JObject obj)
    {
        string name = obj["N"].ToString();
        string nickname = obj["NN"].ToString();
        int agMoney = int.Parse(obj["AG"].ToString());
        int totalMoney = int.Parse(obj["TotalAG"].ToString());
        View.OnUpdateView("HandleDatCuoc", name, nickname, agMoney, totalMoney);
    }


    void LatBaiLen(JObject obj)
    {
        // "data" holds card values that are parsed one by one into a List<int>.
        JArray arrayData = JArray.Parse(obj["data"].ToString());
        List<int> cards = new List<int>();
        foreach (var item in arrayData)
        {
            cards.Add(int.Parse(item.ToString()));
        }
        View.OnUpdateView("HandleLatBaiLen", cards);
    }

    /// <summary>
    /// For each player, M goes to tienBiTru, AG to moneyChip and ArrCard to cards. After the view
    /// is told, players with LEVEL of 0 or below get NumGames incremented and NumGamesXD reset. For
    /// example, if NumGames is 1, it becomes 2 and UpVipRequest is sent. Since NumGames is not
    /// reset here, every later finish also sends it while LEVEL stays at 0 or below.
    /// </summary>
    void KetThucGame(JObject obj)
    {
        JArray arrayData = JArray.Parse(obj["data"].ToString());
        List<DataPlayer> datas = new List<DataPlayer>();

        for (int i = 0; i < arrayData.Count; i++)
        {
            string name = arrayData[i]["N"].ToString();
            string tienbitru = arrayData[i]["M"].ToString();
            string tienAnXu = arrayData[i]["AG"].ToString();

            JArray arrCard = JArray.Parse(arrayData[i]["ArrCard"].ToString());
            int[] carddem = new int[arrCard.Count];
            for (int j = 0; j < arrCard.Count; j++)
            {
                carddem[j] = int.Parse(arrCard[j].ToString());
            }
            DataPlayer d = new DataPlayer();
            d.displayName = name;
            d.tienBiTru = long.Parse(tienbitru);
            d.moneyChip = long.Parse(tienAnXu);
            d.cards = carddem;
            datas.Add(d);
        }
        View.OnUpdateView("KetThucGameRoiGameMoiThoi", datas);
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
        // Passes only the ready player's Name to the view.
        string name = jobject["Name"].ToString();
        View.OnUpdateView("HandleNguoiChoiSanSang", name);
    }

    void NhanTienTuSV(JObject jobject)
    {
        // Parse failures are logged and not rethrown, so a bad "am" packet skips the view update.
        try
        {
            string username = jobject["N"].ToString();
            long tien = long.Parse(jobject["M"].ToString());
            View.OnUpdateView("NhanTienTuSV", username, tien);

        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    void ChuyenChuBan(JObject jobject)
    {
        string name = jobject["Name"].ToString();
        View.OnUpdateView("HandleChuyenChuBan", name);
    }

    /// <summary>
    /// The empty-string checks map empty values to string.Empty, which is the same value. A missing
    /// key makes ToString throw on null, and the empty catch swallows it without logging, so that
    /// chat message is dropped.
    /// </summary>
    void ChatTrongGame(JObject jobject)
    {
        try
        {
            string displayName = string.IsNullOrEmpty(jobject["Name"].ToString()) ? string.Empty : jobject["Name"].ToString();
            string nickname = string.IsNullOrEmpty(jobject["NName"].ToString()) ? string.Empty : jobject["NName"].ToString();
            string msg = string.IsNullOrEmpty(jobject["Data"].ToString()) ? string.Empty : jobject["Data"].ToString();
            string type = string.IsNullOrEmpty(jobject["T"].ToString()) ? string.Empty : jobject["T"].ToString();
            View.OnUpdateView("HandleChatTrongGame", displayName, nickname, msg, type);
        }
        catch (System.Exception)
        {
        }

    }


    void NguoiChoiKhacVaoBan(JObject jobject)
    {
        // "data" is re-parsed from its text, so it may arrive either as a nested object or as a
        // string holding JSON. A player joining this way is never marked master.
        JObject jsonObject = JObject.Parse(jobject["data"].ToString());
        DataPlayer data = new DataPlayer();
        data.displayName = jsonObject["N"].ToString();
        data.avatarID = jsonObject["Av"].ToString();
        data.fId = jsonObject["FId"].ToString();

        data.moneyChip = long.Parse(jsonObject["AG"].ToString());
        data.vip = int.Parse(jsonObject["VIP"].ToString());
        data.isReady = bool.Parse(jsonObject["isStart"].ToString());
        data.isMaster = false;
        View.OnUpdateView("HandleNguoiChoiKhacVaoBan", data);
    }

    /// <summary>
    /// joingame
    /// </summary>
    /// <param name="jobject"></param>
    void VaoBanBinhThuong(JObject jobject)
    {
        // This parse sits outside the try, so a bad "data" field propagates to the caller.
        // Failures inside the try are only logged.
        JObject jsonObject = JObject.Parse(jobject["data"].ToString());
        try
        {
            long bet = long.Parse(jsonObject["M"].ToString());
            int idTable = int.Parse(jsonObject["Id"].ToString());

            JArray arrdata = JArray.Parse(jsonObject["ArrP"].ToString());
            List<DataPlayer> playData = new List<DataPlayer>();

            for (int i = 0; i < arrdata.Count; i++)
            {
                DataPlayer data = new DataPlayer();
                data.displayName = arrdata[i]["N"].ToString();
                data.avatarID = arrdata[i]["Av"].ToString();
                data.fId = arrdata[i]["FId"].ToString();
                data.moneyChip = long.Parse(arrdata[i]["AG"].ToString());
                data.vip = int.Parse(arrdata[i]["VIP"].ToString());
                data.isReady = bool.Parse(arrdata[i]["isStart"].ToString());
                data.isMaster = false;
                // The first entry in ArrP is taken as the table master.
                if (i == 0)
                {
                    data.isMaster = true;
                }
                playData.Add(data);
            }

            // Players whose displayName matches a queued name are removed before the view sees the
            // list.
            if (listPlayerThoat.Count > 0)
            {
                for (int i = 0; i < listPlayerThoat.Count; i++)
                {
                    for (int j = 0; j < playData.Count; j++)
                    {
                        var item = playData[j];
                        if (item.displayName.Equals(listPlayerThoat[i]))
                        {
                            playData.Remove(item);
                        }
                    }
                }
                listPlayerThoat.Clear();
            }

            // Table id and bet are sent before the player list.
            View.OnUpdateView("SetInfoTable", idTable, bet);
            View.OnUpdateView("HandleVaoBanBinhThuong", playData);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }

    /// <summary>
    /// The flow matches VaoBanBinhThuong, with two additions: AGC is parsed into currAG, and the
    /// local user may be appended.
    /// </summary>
    void VaoBanDangDanh(JObject obj)
    {
        JObject jsonObject = JObject.Parse(obj["data"].ToString());
        Debug.LogError("VaoBanDangDanh " + obj);
        try
        {
            long bet = long.Parse(jsonObject["M"].ToString());
            int idTable = int.Parse(jsonObject["Id"].ToString());

            JArray arrdata = JArray.Parse(jsonObject["ArrP"].ToString());
            List<DataPlayer> playData = new List<DataPlayer>();

            for (int i = 0; i < arrdata.Count; i++)
            {
                DataPlayer data = new DataPlayer();
                data.displayName = arrdata[i]["N"].ToString();
                data.avatarID = arrdata[i]["Av"].ToString();
                data.moneyChip = long.Parse(arrdata[i]["AG"].ToString());
                data.vip = int.Parse(arrdata[i]["VIP"].ToString());
                data.isReady = bool.Parse(arrdata[i]["isStart"].ToString());
                data.currAG = int.Parse(arrdata[i]["AGC"].ToString());
                data.fId = arrdata[i]["FId"].ToString();
                data.isMaster = false;
                if (i == 0)
                {
                    data.isMaster = true;
                }
                playData.Add(data);
            }

            // With fewer than 9 entries, the local user is appended from UserInfo as not ready,
            // not master and without fId. For example, 4 server entries give a list of 5. With 9
            // entries, nothing is added.
            if (arrdata.Count < 9)
            {
                DataPlayer data = new DataPlayer();
                data.displayName = AppConfig.ClientConfig.UserInfo.UNAME;
                data.avatarID = AppConfig.ClientConfig.UserInfo.AVATAR_ID;
                data.moneyChip = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
                data.vip = AppConfig.ClientConfig.UserInfo.LEVEL;
                data.isReady = false;
                data.isMaster = false;
                playData.Add(data);
            }

            if (listPlayerThoat.Count > 0)
            {
                for (int i = 0; i < listPlayerThoat.Count; i++)
                {
                    for (int j = 0; j < playData.Count; j++)
                    {
                        var item = playData[j];
                        if (item.displayName.Equals(listPlayerThoat[i]))
                        {
                            playData.Remove(item);
                        }
                    }
                }
                listPlayerThoat.Clear();
            }
            View.OnUpdateView("SetInfoTable", idTable, bet);
            View.OnUpdateView("HandleVaoBanDangDanh", playData);

        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    void ThoatBan(JObject jobject)
    {
        // The name is queued and the view is told at once. Removal from the next snapshot also
        // covers a player who is still listed there.
        string NAME = jobject["Name"].ToString();
        listPlayerThoat.Add(NAME);
        View.OnUpdateView("LeaveTable", NAME);
    }

    #endregion
    #region service transport handle
    void UpVip(JObject jobject)
    {
        // The award is added to CASH_SILVER locally before the view is told. It is reported
        // through the same "NhanTienTuSV" event that "am" uses, followed by "ShowUpVip".
        long money = long.Parse(jobject["AG"].ToString());
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += money;
        View.OnUpdateView("NhanTienTuSV", AppConfig.ClientConfig.UserInfo.UNAME, money);
        View.OnUpdateView("ShowUpVip");
    }

    void ListInvite(JObject jobject)
    {
        JArray jarr = JArray.Parse(jobject["data"].ToString());
        ItemInvite[] items = new ItemInvite[jarr.Count];
        for (int i = 0; i < jarr.Count; i++)
        {
            // Each element is re-parsed from its text into an ItemInvite with Id, N, AG and V.
            JObject jobj = JObject.Parse(jarr[i].ToString());
            items[i] = new ItemInvite();
            items[i].Id = int.Parse(jobj["Id"].ToString());
            items[i].Name = jobj["N"].ToString();
            items[i].Money = long.Parse(jobj["AG"].ToString());
            items[i].Vip = int.Parse(jobj["V"].ToString());
        }
        // The array is wrapped in object[] so the view receives it as one argument instead of as
        // separate items.
        View.OnUpdateView("HandleInvite", new object[] { items });
    }

    void ChangeBetTable(JObject jobject)
    {
        // The view receives only the new bet M, although AG is also parsed.
        JObject jsonObject = JObject.Parse(jobject["data"].ToString());
        long bet = long.Parse(jsonObject["M"].ToString());
        long money = long.Parse(jsonObject["AG"].ToString());
        View.OnUpdateView("ChangeBetTable", bet);

    }
    #endregion
}
