/*
 * Connects a dice mini-game screen to the game server. StartController registers three packet
 * callbacks with the shared cubeia connection, then fills the shared bet-amount list and sends the
 * view four values chosen by the player's balance. View events arrive through the methods tagged
 * HandleUIEvent, which turn user actions into a leave packet or JSON objects with an "evt" field
 * sent by sendDataGame. Incoming game packets are decoded from UTF-8 JSON and routed by "evt",
 * first through GeneralHandle for table events and then MiniDiceHandle for round events. The
 * handlers pass parsed values to View.OnUpdateView under string keys, so those keys and argument
 * orders must match what the view expects.
 */
using com.cubeia.firebase.io.protocol;
using com.cubeia.firebase.io.protocol.Enums;
using Listener;
using Newtonsoft.Json.Linq;
using Styx;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

public class MiniDiceController : BaseAppController
{

    public MiniDiceController(Interface.IView view)
        : base(view)
    {
    }
    /// <summary>
    /// Calls the base first, then hooks service, game-transport and leave-table packets to this
    /// controller's handlers before sending the bet levels to the view.
    /// </summary>
    public override void StartController()
    {
        base.StartController();
        DataListener listener = new DataListener(HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceInGame(listener);

        DataListener listener2 = new DataListener(HandleGameTransport);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(listener2);

        DataListener listener3 = new DataListener(HandleLeaveTablePacket);
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(listener3);

        InitMucCuoc();
    }

    /// <summary>
    /// Appends fourteen fixed amounts, ascending from 100 to 500000000, to the shared AppConfig
    /// list, then sends the view the values SetCacMucCuoc picks for the current balance.
    /// </summary>
    private void InitMucCuoc()
    {
        AppConfig.GameConfig.listMucCuoc.Add(100);
        AppConfig.GameConfig.listMucCuoc.Add(500);
        AppConfig.GameConfig.listMucCuoc.Add(1000);
        AppConfig.GameConfig.listMucCuoc.Add(5000);
        AppConfig.GameConfig.listMucCuoc.Add(10000);
        AppConfig.GameConfig.listMucCuoc.Add(50000);
        AppConfig.GameConfig.listMucCuoc.Add(100000);
        AppConfig.GameConfig.listMucCuoc.Add(500000);
        AppConfig.GameConfig.listMucCuoc.Add(1000000);
        AppConfig.GameConfig.listMucCuoc.Add(5000000);
        AppConfig.GameConfig.listMucCuoc.Add(10000000);
        AppConfig.GameConfig.listMucCuoc.Add(50000000);
        AppConfig.GameConfig.listMucCuoc.Add(100000000);
        AppConfig.GameConfig.listMucCuoc.Add(500000000);

        List<long> listMucCuoc = SetCacMucCuoc();
        View.OnUpdateView("HandleSetMucCuoc", listMucCuoc);
    }

    /// <summary>
    /// Finds the first level at or above the CASH_SILVER balance. From index 4 upward it returns
    /// the four levels just below it, highest first: a balance of 20000 stops at 50000 (index 5)
    /// and yields 10000, 5000, 1000, 500. Earlier matches return the first four levels in ascending
    /// order, so 3000 stops at 5000 (index 3) and yields 100, 500, 1000, 5000. A balance above
    /// every level finds no match and returns an empty list.
    /// </summary>
    private List<long> SetCacMucCuoc()
    {
        long myChip = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
        List<long> tmp = new List<long>();

        for (int i = 0; i < AppConfig.GameConfig.listMucCuoc.Count; i++)
        {
            if (AppConfig.GameConfig.listMucCuoc[i] >= myChip)
            {
                if (i >= 4)
                {
                    tmp.Add(AppConfig.GameConfig.listMucCuoc[i - 1]);
                    tmp.Add(AppConfig.GameConfig.listMucCuoc[i - 2]);
                    tmp.Add(AppConfig.GameConfig.listMucCuoc[i - 3]);
                    tmp.Add(AppConfig.GameConfig.listMucCuoc[i - 4]);
                    break;
                }
                else
                {
                    for (int j = 0; j < 4; j++)
                    {
                        tmp.Add(AppConfig.GameConfig.listMucCuoc[j]);
                    }
                    break;
                }
            }
        }

        return tmp;
    }

    #region ==========View Request

    /// <summary>
    /// Sends a leave packet for the stored TableID; the view hears of it only when
    /// HandleLeaveTablePacket sees an OK response.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void LeaveTableRequest(params object[] param)
    {
        LeaveRequestPacket packet = new LeaveRequestPacket();
        packet.tableid = AppConfig.GameConfig.TableID;
        GameControl.instance.cubeia.sendPacket(packet);
    }

    /// <summary>
    /// param[0] must be a boxed long and param[1] a boxed int, or the unboxing casts throw. A bet
    /// larger than the CASH_SILVER balance is dropped with no message; otherwise one amount M goes
    /// to door N as JSON numbers.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void DatCuaCuocRequest(params object[] param)
    {
        long cuoc = (long)param[0];
        int cua = (int)param[1];
        JObject json = new JObject();
   
        if (cuoc <= AppConfig.ClientConfig.UserInfo.CASH_SILVER)
        {
            json["evt"] = "bet";
            json["M"] = cuoc;
            json["N"] = cua;
            GameControl.instance.cubeia.sendDataGame(json);
        }
    }

    /// <summary>
    /// Sends unbet with N fixed at 0 and carries no amount or door.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void HuyCuocRequest(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "unbet";
        json["N"] = 0;
        GameControl.instance.cubeia.sendDataGame(json);
    }

    /// <summary>
    /// Joins two parallel lists into ';' strings, shifting zero-based doors to one-based: doors [0,
    /// 5] with amounts [500, 1000] send N "1;6" and M "500;1000". listCuoc needs at least as many
    /// entries as listCang. Unlike the single bet, no balance check is made, and M and N go as
    /// strings.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void DatCuocX2VaLaiRequest(params object[] param)
    {
        List<int> listCang = (List<int>)param[0];
        List<long> listCuoc = (List<long>)param[1];
        string cuoc = string.Empty;
        string cang = string.Empty;
        for (int j = 0; j < listCang.Count; j++)
        {
            cang = cang + (listCang[j] + 1);
            cuoc = cuoc + listCuoc[j];

            // Leaving out the separator after the last pair keeps both strings free of a trailing
            // ';'.
            if (j != listCang.Count - 1)
            {
                cang = cang + ";";
                cuoc = cuoc + ";";
            }
        }

        JObject json = new JObject();
        json["evt"] = "bet";
        json["M"] = cuoc;
        json["N"] = cang;
        GameControl.instance.cubeia.sendDataGame(json);
    }

    #endregion =========End_of_View_Request

    /// <summary>
    /// Decodes the payload as UTF-8 JSON and dispatches it at once; the single yield comes after
    /// all the work, so everything happens on the enumerator's first step.
    /// </summary>
    private IEnumerator HandleGameTransport(ProtocolObject protocolObject)
    {
        GameTransportPacket response = (GameTransportPacket)protocolObject;
        string data = Encoding.UTF8.GetString(response.gamedata);
        JObject jData = JObject.Parse(data);
        GeneralHandle(jData);
        yield return null;
    }

    private IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        ServiceTransportPacket response = (ServiceTransportPacket)protocolObject;
        string data = Encoding.UTF8.GetString(response.servicedata);
        yield return null;
    }

    /// <summary>
    /// Only an OK status reaches the view, passing the table id as text under the same LeaveTable
    /// key that ThoatBan uses for a player name.
    /// </summary>
    private IEnumerator HandleLeaveTablePacket(ProtocolObject protocolObject)
    {
        LeaveResponsePacket response = (LeaveResponsePacket)protocolObject;
        string tableId = response.tableid.ToString();
        if (response.status == ResponseStatus.OK)
        {
            View.OnUpdateView("LeaveTable", tableId);
        }
        yield return null;
    }

    /// <summary>
    /// Table-level events are handled here and "0" is ignored; any other evt falls through to
    /// MiniDiceHandle, which switches on the same field again. A packet without evt throws
    /// NullReferenceException, since the JObject indexer yields null for a missing key.
    /// </summary>
    private void GeneralHandle(JObject jobject)
    {
        switch (jobject["evt"].ToString())
        {
            case "0":
                break;
            case "ctable": //Join thẳng vào bàn chơi
            case "stable":// join có chọn bàn chơi
                VaoBanBinhThuong(jobject);
                break;
            case "vtable":// Vào xem bàn chơi
                VaoBanDangDanh(jobject);
                break;
            case "ltable"://Thoát bàn chơi
                ThoatBan(jobject);
                break;
            case "jtable"://Người chơi khác vào bàn
                NguoiChoiKhacVaoBan(jobject);
                break;
            case "chattable": // Chat trong bàn chơi
                ChatTrongGame(jobject);
                break;
            case "am":
                NhanTienTuSV(jobject);
                break;
            case "setting":
                ChangeBetTable(jobject);
                break;
            default:
                MiniDiceHandle(jobject);
                break;
        }
    }

    /// <summary>
    /// data is re-parsed from its text, so it may arrive as a nested object or as a JSON string.
    /// That parse sits outside the try; a bad field inside is logged, and the view then gets
    /// neither update, since both calls come after the loop.
    /// </summary>
    private void VaoBanBinhThuong(JObject jobject)
    {
        JObject data = JObject.Parse(jobject["data"].ToString());
        try
        {
            long M = long.Parse(data["M"].ToString());
            int M2 = int.Parse(data["Id"].ToString());
            int S = int.Parse(data["S"].ToString());
            int T = int.Parse(data["T"].ToString());
            JArray ArrP = JArray.Parse(data["ArrP"].ToString());
            List<DataPlayer> listPlayer = new List<DataPlayer>();
            for (int i = 0; i < ArrP.Count; i++)
            {
                DataPlayer player = new DataPlayer();
                player.displayName = ArrP[i]["N"].ToString();
                player.avatarID = ArrP[i]["Av"].ToString();
                player.fId = ArrP[i]["FId"].ToString();
                player.moneyChip = long.Parse(ArrP[i]["AG"].ToString());
                player.vip = int.Parse(ArrP[i]["VIP"].ToString());
                player.isReady = bool.Parse(ArrP[i]["isStart"].ToString());
                listPlayer.Add(player);
            }
            // SetInfoTable receives Id, M, S and T in that order; VaoBanDangDanh sends only Id and
            // M under the same key.
            View.OnUpdateView("SetInfoTable", M2, M, S, T);
            View.OnUpdateView("HandleVaoBanBinhThuong", listPlayer);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void ThoatBan(JObject jobject)
    {
        string name = jobject["Name"].ToString();
        View.OnUpdateView("LeaveTable", name);
    }

    /// <summary>
    /// Parses like VaoBanBinhThuong but reads no S, T or per-player FId, and reuses the
    /// HandleVaoBanBinhThuong key for the player list.
    /// </summary>
    private void VaoBanDangDanh(JObject jobject)
    {
        JObject data = JObject.Parse(jobject["data"].ToString());
        try
        {
            long M = long.Parse(data["M"].ToString());
            int M2 = int.Parse(data["Id"].ToString());
            JArray ArrP = JArray.Parse(data["ArrP"].ToString());
            List<DataPlayer> listPlayer = new List<DataPlayer>();
            for (int i = 0; i < ArrP.Count; i++)
            {
                DataPlayer player = new DataPlayer();
                player.displayName = ArrP[i]["N"].ToString();
                player.avatarID = ArrP[i]["Av"].ToString();
                player.moneyChip = long.Parse(ArrP[i]["AG"].ToString());
                player.vip = int.Parse(ArrP[i]["VIP"].ToString());
                player.isReady = bool.Parse(ArrP[i]["isStart"].ToString());
                listPlayer.Add(player);
            }
            View.OnUpdateView("SetInfoTable", M2, M);
            View.OnUpdateView("HandleVaoBanBinhThuong", listPlayer);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Has no try, so a missing field or bad number propagates out of GeneralHandle. The joining
    /// player is always marked as not master.
    /// </summary>
    private void NguoiChoiKhacVaoBan(JObject jobject)
    {
        JObject data = JObject.Parse(jobject["data"].ToString());
        DataPlayer player = new DataPlayer();
        player.displayName = data["N"].ToString();
        player.avatarID = data["Av"].ToString();
        player.fId = data["FId"].ToString();
        player.moneyChip = long.Parse(data["AG"].ToString());
        player.vip = int.Parse(data["VIP"].ToString());
        player.isReady = bool.Parse(data["isStart"].ToString());
        player.isMaster = false;
        View.OnUpdateView("HandleNguoiChoiKhacVaoBan", player);
    }

    /// <summary>
    /// An event matching none of the cases is only logged as an error, so the packet is dropped
    /// without failing.
    /// </summary>
    private void MiniDiceHandle(JObject serviceData)
    {
        switch (serviceData["evt"].ToString())
        {
            case "startgame":
                BatDauChoi();
                break;
            case "dealer":
                SetDuaLamCai(serviceData);
                break;
            case "bet":
                DatCuaResponse(serviceData);
                break;
            case "unbet":
                HuyCuaResponse(serviceData);
                break;
            case "finish":
                KetThucGameResponse(serviceData);
                break;
            default:
                Debug.LogError("Case chua su dung " + serviceData.ToString());
                break;
        }
    }

    #region Case Command
    /// <summary>
    /// Bắt đầu chơi
    /// </summary>
    private void BatDauChoi()
    {
        View.OnUpdateView("HandleBatDauChoi");
    }

    /// <summary>
    /// The whole data value is passed on as the id text, unparsed.
    /// </summary>
    private void SetDuaLamCai(JObject json)
    {
        string id = json["data"].ToString();
        View.OnUpdateView("HandleSetDuaLamCai", id);
    }

    /// <summary>
    /// N is the bettor; M and Num are ';' lists of amounts and 1-based doors, e.g. "500;1000" and
    /// "2;7" give doors 1 and 6 for the view.
    /// </summary>
    private void DatCuaResponse(JObject serviceData)
    {
        string name = serviceData["N"].ToString();
        List<long> money = new List<long>();
        List<int> doors = new List<int>();
        // Empty pieces are skipped, so an empty string or trailing ';' adds nothing, and the two
        // arrays can differ in length if the server's lists do.
        foreach (string m in serviceData["M"].ToString().Split(';'))
            if (m.Length > 0) money.Add(long.Parse(m));
        foreach (string n in serviceData["Num"].ToString().Split(';'))
            if (n.Length > 0) doors.Add(int.Parse(n) - 1);
        View.OnUpdateView("HandleDatCuaCuoc", money.ToArray(), name, doors.ToArray(), false);
    }

    private void HuyCuaResponse(JObject serviceData)
    {
        string money = serviceData["N"].ToString();
        View.OnUpdateView("HandleHuyCuoc", money);
    }

    private void KetThucGameResponse(JObject serviceData)
    {
        // data holds each player's N, AG (new balance) and M (won or lost); result the three dice
        // as "x;y;z".
        JArray historyArray = JArray.Parse(serviceData["data"].ToString());
        // Each entry keeps only the name, new balance and the M amount in tienBiTru; no other
        // DataPlayer fields are set here.
        List<DataPlayer> players = new List<DataPlayer>();
        for (int i = 0; i < historyArray.Count; i++)
        {
            DataPlayer player = new DataPlayer();
            player.displayName = historyArray[i]["N"].ToString();
            player.moneyChip = long.Parse(historyArray[i]["AG"].ToString());
            player.tienBiTru = long.Parse(historyArray[i]["M"].ToString());
            players.Add(player);
        }
        // result must split into at least three pieces or the indexing throws; the dice reach the
        // view as unparsed strings.
        string[] dices = serviceData["result"].ToString().Split(';');
        View.OnUpdateView("HandleKetThucGame", players, dices[0], dices[1], dices[2]);
    }

    /// <summary>
    /// Logs every chat packet through Debug.LogError. A missing key makes ToString throw on a null
    /// token, and the empty catch then drops the message with nothing logged.
    /// </summary>
    private void ChatTrongGame(JObject jobject)
    {
        Debug.LogError(jobject.ToString());
        try
        {
            string playerName = string.IsNullOrEmpty(jobject["Name"].ToString()) ? string.Empty : jobject["Name"].ToString();
            string nName = string.IsNullOrEmpty(jobject["NName"].ToString()) ? string.Empty : jobject["NName"].ToString();
            string content = string.IsNullOrEmpty(jobject["Data"].ToString()) ? string.Empty : jobject["Data"].ToString();
            string type = string.IsNullOrEmpty(jobject["T"].ToString()) ? string.Empty : jobject["T"].ToString();
            View.OnUpdateView("HandleChatTrongGame", playerName,nName, content, type);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Nhận tiền từ server
    /// </summary>
    /// <param name="jobject"></param>
    private void NhanTienTuSV(JObject jobject)
    {
        // A missing N or a non-numeric M is logged and the view gets no update.
        try
        {
            string n = jobject["N"].ToString();
            long m = long.Parse(jobject["M"].ToString());
            View.OnUpdateView("NhanTienTuSV", n, m);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Only the parsed M reaches the view under ChangeBetTable, and nothing here catches a parse
    /// failure.
    /// </summary>
    private void ChangeBetTable(JObject jobject)
    {
        JObject data = JObject.Parse(jobject["data"].ToString());
        long M = long.Parse(data["M"].ToString());
        long AG = long.Parse(data["AG"].ToString());
        View.OnUpdateView("ChangeBetTable", M);
    }
}
#endregion
