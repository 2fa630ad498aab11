/*
 * Bridges the shared cubeia connection and a table-game view. StartController registers three
 * listeners for service, game-transport and leave-table packets. Each listener decodes a UTF-8
 * JSON payload and dispatches on its "evt" string to a handler, which parses fields and calls
 * View.OnUpdateView with a string key and an object array. Methods marked HandleUIEvent go the
 * other way: they build small JSON requests and send them on the same connection. Shared state
 * lives in AppConfig: the bet-level list, the user's CASH_SILVER balance and level, and the
 * current TableID.
 */
using com.cubeia.firebase.io.protocol;
using com.cubeia.firebase.io.protocol.Enums;
using Newtonsoft.Json.Linq;
using Styx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using UnityEngine;

public class XocDiaController : BaseAppController
{
    public XocDiaController(Interface.IView view)
      : base(view)
    {
    }

    public override void StartController()
    {
        // The base start runs before the listeners are replaced, so packets that arrive after this
        // call reach the handlers below.
        base.StartController();
        // Each handler is wrapped as a HandleResponse delegate that returns an IEnumerator; every
        // handler here does its work synchronously and then yields once.
        Listener.DataListener dataListener = new Listener.DataListener(new Listener.HandleResponse(this.HandleServiceTransport));
        GameControl.instance.cubeia.SetDataListenerServiceInGame(dataListener);
        Listener.DataListener dataListener2 = new Listener.DataListener(new Listener.HandleResponse(this.HandleGameTransport));
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(dataListener2);
        Listener.DataListener dataListener3 = new Listener.DataListener(new Listener.HandleResponse(this.HandleLeaveTablePacket));
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(dataListener3);
        // The bet levels are set up last, after the listeners are wired, and the view gets its
        // level subset from the balance read at this moment.
        this.InitMucCuoc();
    }

    private void InitMucCuoc()
    {
        // The levels are appended in ascending order, and SetCacMucCuoc depends on that order to
        // find its neighbours.
        AppConfig.GameConfig.listMucCuoc.Add(100L);
        AppConfig.GameConfig.listMucCuoc.Add(500L);
        AppConfig.GameConfig.listMucCuoc.Add(1000L);
        AppConfig.GameConfig.listMucCuoc.Add(5000L);
        AppConfig.GameConfig.listMucCuoc.Add(10000L);
        AppConfig.GameConfig.listMucCuoc.Add(50000L);
        AppConfig.GameConfig.listMucCuoc.Add(100000L);
        AppConfig.GameConfig.listMucCuoc.Add(500000L);
        AppConfig.GameConfig.listMucCuoc.Add(1000000L);
        AppConfig.GameConfig.listMucCuoc.Add(5000000L);
        AppConfig.GameConfig.listMucCuoc.Add(10000000L);
        AppConfig.GameConfig.listMucCuoc.Add(50000000L);
        AppConfig.GameConfig.listMucCuoc.Add(100000000L);
        AppConfig.GameConfig.listMucCuoc.Add(500000000L);
        List<long> obj = this.SetCacMucCuoc();
        base.View.OnUpdateView("HandleSetMucCuoc", new object[]
        {
            obj
        });
    }

    /// <summary>
    /// Finds the first level at or above the current balance at index i. If i is 4 or more, it
    /// returns the four levels below it in descending order; otherwise it returns the first four
    /// levels in ascending order. For a balance of 7000, i is 4 (10000), giving 5000, 1000, 500,
    /// 100. For a balance of 300, i is 1, giving 100, 500, 1000, 5000. If no level reaches the
    /// balance, the list is empty.
    /// </summary>
    private List<long> SetCacMucCuoc()
    {
        long cASH_SILVER = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
        List<long> list = new List<long>();
        for (int i = 0; i < AppConfig.GameConfig.listMucCuoc.Count; i++)
        {
            if (AppConfig.GameConfig.listMucCuoc[i] >= cASH_SILVER)
            {
                // Requiring i >= 4 keeps the index i - 4 at zero or above.
                if (i >= 4)
                {
                    list.Add(AppConfig.GameConfig.listMucCuoc[i - 1]);
                    list.Add(AppConfig.GameConfig.listMucCuoc[i - 2]);
                    list.Add(AppConfig.GameConfig.listMucCuoc[i - 3]);
                    list.Add(AppConfig.GameConfig.listMucCuoc[i - 4]);
                    break;
                }
                // This branch reads indices 0 to 3, so it needs at least four levels in the list.
                for (int j = 0; j < 4; j++)
                {
                    list.Add(AppConfig.GameConfig.listMucCuoc[j]);
                }
                break;
            }
        }
        return list;
    }

    //CONTROLLER OBSERVER PARTERN
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void LeaveTableRequest(params object[] param)
    {
        // Only the table id is sent; the server's reply comes back through HandleLeaveTablePacket.
        LeaveRequestPacket packet = new LeaveRequestPacket();
        packet.tableid = AppConfig.GameConfig.TableID;
        GameControl.instance.cubeia.sendPacket(packet);
    }

    private IEnumerator HandleGameTransport(ProtocolObject protocolObject)
    {
        GameTransportPacket response = (GameTransportPacket)protocolObject;
        // Malformed UTF-8 or JSON throws here, before GeneralHandle runs, and nothing catches it
        // in this method.
        string data = Encoding.UTF8.GetString(response.gamedata);
        JObject jData = JObject.Parse(data);
        GeneralHandle(jData);
        yield return null;
    }

    private IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        ServiceTransportPacket response = (ServiceTransportPacket)protocolObject;
        string data = Encoding.UTF8.GetString(response.servicedata);
        JObject jData = JObject.Parse(data);
        GeneralServiceHandle(jData);
        yield return null;
    }

    private void GeneralServiceHandle(JObject jobject)
    {
        // If "evt" is missing, the Newtonsoft indexer returns null and ToString throws. Events
        // other than "ivp" and "uvip" are ignored without any log.
        string evt = jobject["evt"].ToString();
        switch (evt)
        {
            case "ivp":
                ListInvite(jobject);
                break;

            case "uvip":
                UpVip(jobject);
                break;
        }
    }

    private IEnumerator HandleLeaveTablePacket(ProtocolObject protocolObject)
    {
        LeaveResponsePacket response = (LeaveResponsePacket)protocolObject;
        string tableId = response.tableid.ToString();
        // Only an OK status reaches the view; any other status is dropped without notice.
        if (response.status == ResponseStatus.OK)
        {
            // The "LeaveTable" key carries the table id here, but ThoatBan sends a player name
            // under the same key.
            this.View.OnUpdateView("LeaveTable", new object[]
            {
                    tableId
            });
        }

        yield return null;
    }

    private void GeneralHandle(JObject jobject)
    {
        string evt = jobject["evt"].ToString();
        // Every game-transport event is written to the error log with its full JSON before it is
        // dispatched.
        Debug.LogError("=-=-==   " + evt + ":   " + jobject.ToString());
        switch (evt)
        {
            case "0":
                break;
            // "ctable" and "stable" share one handler, so both must carry the same data layout.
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
            case "chattable":
                ChatTrongGame(jobject);
                break;
            case "am":
                NhanTienTuSV(jobject);
                break;
            case "setting":
                ChangeBetTable(jobject);
                break;
            // Any event not matched here goes to XocDiaHandle, which switches on "evt" a second
            // time.
            default:
                XocDiaHandle(jobject);
                break;
        }
    }

    //============================ VAO BAN ==========================
    private void VaoBanBinhThuong(JObject jobject)
    {
        // "data" is turned to text and parsed again as an object; this happens outside the try, so
        // a missing or non-object "data" throws to the caller.
        JObject jData = JObject.Parse(jobject["data"].ToString());
        try
        {
            // M is parsed as a long, while S and T are parsed as int and overflow past Int32
            // range.
            long BetSilver = long.Parse(jData["M"].ToString());
            int RoomID = int.Parse(jData["Id"].ToString());
            int BetBig = int.Parse(jData["S"].ToString());
            int BetMin = int.Parse(jData["T"].ToString());
            JArray ArrP = JArray.Parse(jData["ArrP"].ToString());

            List<DataPlayer> listDataPlayer = new List<DataPlayer>();
            for (int i = 0; i < ArrP.Count; i++)
            {
                DataPlayer data = new DataPlayer();
                data.displayName = ArrP[i]["N"].ToString();
                data.avatarID = ArrP[i]["Av"].ToString();
                data.fId = ArrP[i]["FId"].ToString();
                data.moneyChip = long.Parse(ArrP[i]["AG"].ToString());
                data.vip = int.Parse(ArrP[i]["VIP"].ToString());
                // A JSON boolean converts to "True" or "False", which bool.Parse accepts; any
                // other text throws and is caught below.
                data.isReady = bool.Parse(ArrP[i]["isStart"].ToString());
                listDataPlayer.Add(data);
            }
            // The table info is sent before the player list. If any player entry fails to parse,
            // the catch skips both updates.
            this.View.OnUpdateView("SetInfoTable", new object[]
                 {
                          RoomID,
                          BetSilver,
                          BetBig,
                          BetMin
                });

            this.View.OnUpdateView("HandleVaoBanBinhThuong", new object[]
           {
                    listDataPlayer
           });
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    private void VaoBanDangDanh(JObject jobject)
    {
        JObject jData = JObject.Parse(jobject["data"].ToString());
        Debug.LogError("Vao ban dang danh " + jobject);
    }

    private void ThoatBan(JObject jobject)
    {
        // The leaving player's name is read from the top level of the message, not from a "data"
        // object.
        string PlayerName = jobject["Name"].ToString();
        this.View.OnUpdateView("LeaveTable", new object[]
            {
                    PlayerName
            });
    }

    private void NguoiChoiKhacVaoBan(JObject jobject)
    {
        JObject data = JObject.Parse(jobject["data"].ToString());

        // The joining player gets the same fields as in a normal table entry and is marked as not
        // the master.
        DataPlayer playerInTable = new DataPlayer();
        playerInTable.displayName = data["N"].ToString();
        playerInTable.avatarID = data["Av"].ToString();
        playerInTable.fId = data["FId"].ToString();
        playerInTable.moneyChip = long.Parse(data["AG"].ToString());
        playerInTable.vip = int.Parse(data["VIP"].ToString());
        playerInTable.isReady = bool.Parse(data["isStart"].ToString());
        playerInTable.isMaster = false;
        this.View.OnUpdateView("HandleNguoiChoiKhacVaoBan", new object[]
           {
                    playerInTable
           });
    }

    private void ChatTrongGame(JObject jobject)
    {
        Debug.LogError(jobject.ToString());
        try
        {
            // Reading a missing key throws a NullReferenceException, which the empty catch
            // swallows, so the chat message is dropped without a log.
            string Name = string.IsNullOrEmpty(jobject["Name"].ToString()) ? string.Empty : jobject["Name"].ToString();
            string NName = string.IsNullOrEmpty(jobject["NName"].ToString()) ? string.Empty : jobject["NName"].ToString();
            string Data = string.IsNullOrEmpty(jobject["Data"].ToString()) ? string.Empty : jobject["Data"].ToString();
            string T = string.IsNullOrEmpty(jobject["T"].ToString()) ? string.Empty : jobject["T"].ToString();
            this.View.OnUpdateView("HandleChatTrongGame", new object[]
            {
                Name,
                NName,
                Data,
                T
            });
        }
        catch (Exception)
        {
        }
    }

    //================================= GAME XỐC DĨA ==================================
    private void XocDiaHandle(JObject serviceData)
    {
        // Only events that fell through GeneralHandle's switch arrive here.
        switch (serviceData["evt"].ToString())
        {
            case "startgame":
                BatDauChoi();
                break;
            case "dealer":
                SetDuaLamCai(serviceData);
                break;
            case "canceldealer":
                HuyLamCai(serviceData);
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
                // Unhandled events are logged, not thrown.
                Debug.LogError("Case chua su dung " + serviceData.ToString());
                break;
        }
    }

    //bắt đầu :
    private void BatDauChoi()
    {
        this.View.OnUpdateView("HandleBatDauChoi", new object[]
        {
        });
    }

    //set dua lam cai
    private void SetDuaLamCai(JObject json)
    {
        // The dealer payload is passed to the view as raw text, without parsing.
        string data = json["data"].ToString();
        this.View.OnUpdateView("HandleSetDuaLamCai", new object[]
        {
            data
        });
    }

    //Hủy làm cái
    private void HuyLamCai(JObject json)
    {
        this.View.OnUpdateView("HandleHuyLamCai", new object[]
        {
        });
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendLamCai(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "dealer";
        // Dealer requests go through sendDataGame as game data, unlike UpVipRequest, which uses
        // sendService.
        GameControl.instance.cubeia.sendDataGame(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void UpVipRequest(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "uvip";
        // The requested vip value is always 1. The server's "uvip" reply is routed through the
        // service listener to UpVip.
        json["vip"] = 1;
        GameControl.instance.cubeia.sendService(json);

        Debug.LogError("UP VIP: " + json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SendHuyCai(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "canceldealer";
        GameControl.instance.cubeia.sendDataGame(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void DatCuaCuocRequest(params object[] param)
    {
        // param[0] must be a boxed long and param[1] a boxed int; any other boxed type throws
        // InvalidCastException.
        long MucCuoc = (long)param[0];
        int CuaCuoc = (int)param[1];
        JObject json = new JObject();
        // A stake larger than the cached balance is not sent, and the view gets no notice.
        if (MucCuoc <= AppConfig.ClientConfig.UserInfo.CASH_SILVER)
        {
            json["evt"] = "bet";
            json["M"] = MucCuoc;
            json["N"] = CuaCuoc;
            GameControl.instance.cubeia.sendDataGame(json);
        }
    }
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void HuyCuocRequest(params object[] param)
    {
        JObject json = new JObject();
        json["evt"] = "unbet";
        // The cancel request always sends door number 0.
        json["N"] = 0;
        GameControl.instance.cubeia.sendDataGame(json);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void DatCuocX2VaLaiRequest(params object[] param)
    {
        // The two lists are parallel: each door index pairs with the stake at the same position,
        // so listMucCuoc must be at least as long as listCuaCuoc.
        List<int> listCuaCuoc = (List<int>)param[0];
        List<long> listMucCuoc = (List<long>)param[1];
        string MucCuoc = string.Empty;
        string CuaCuoc = string.Empty;
        for (int i = 0; i < listCuaCuoc.Count; i++)
        {
            // With compound assignment, the right side is evaluated first, so the door index is
            // incremented as a number before it is joined. Doors [0, 2] with stakes [100, 500]
            // give N "1;3" and M "100;500". DatCuaResponse subtracts the 1 again. Unlike
            // DatCuaCuocRequest, this path does not check stakes against the balance.
            CuaCuoc += listCuaCuoc[i] + 1;
            MucCuoc += listMucCuoc[i];
            if (i != listCuaCuoc.Count - 1)
            {
                CuaCuoc += ";";
                MucCuoc += ";";
            }
        }
        JObject json = new JObject();
        json["evt"] = "bet";
        json["M"] = MucCuoc;
        json["N"] = CuaCuoc;

        GameControl.instance.cubeia.sendDataGame(json);
    }

    private void DatCuaResponse(JObject serviceData)
    {
        string Name = serviceData["N"].ToString();
        // A trailing ';' is appended so a single value still splits into an array. The empty
        // pieces this leaves are skipped below. M "100;500" becomes "100;500;" and then [100,
        // 500].
        string _moneyStr = serviceData["M"].ToString() + ";";
        string _cuaStr = serviceData["Num"].ToString() + ";";
        string[] moneyArr = _moneyStr.Trim().Split(new char[] { ';' });
        List<long> moneyList = new List<long>();
        for (int i = 0; i < moneyArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(moneyArr[i]))
            {
                moneyList.Add(long.Parse(moneyArr[i]));
            }
        }

        string[] cuaArr = _cuaStr.Trim().Split(new char[] { ';' });
        List<int> cuaList = new List<int>();
        for (int i = 0; i < cuaArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(cuaArr[i]))
            {
                // The server's door numbers are shifted back to zero-based, so Num "1;3" gives [0,
                // 2].
                cuaList.Add(int.Parse(cuaArr[i]) - 1);
            }
        }
        // The fourth view argument is always false on this path.
        bool a = false;
        this.View.OnUpdateView("HandleDatCuaCuoc", new object[]
        {
            moneyList.ToArray(), Name, cuaList.ToArray(), a
        });
    }

    private void HuyCuaResponse(JObject serviceData)
    {
        string Name = serviceData["N"].ToString();
        this.View.OnUpdateView("HandleHuyCuoc", new object[]
            {
                    Name
            });
    }

    private void KetThucGameResponse(JObject serviceData)
    {
        Debug.LogError("serviceData     " + serviceData.ToString());
        // "data" must be an array in which each entry has N, AG, M, NW and MW.
        JArray arrr = JArray.Parse(serviceData["data"].ToString());
        List<DataPlayer> listThongKet = new List<DataPlayer>();
        for (int i = 0; i < arrr.Count; i++)
        {
            DataPlayer playerData = new DataPlayer();
            playerData.displayName = arrr[i]["N"].ToString();
            playerData.moneyChip = long.Parse(arrr[i]["AG"].ToString());
            playerData.tienBiTru = long.Parse(arrr[i]["M"].ToString());
            // NW and MW are split on ';' but are neither filtered nor parsed. A trailing separator
            // leaves an empty string at the end of each array, and the view receives those arrays
            // as they are.
            playerData.CuaThang = arrr[i]["NW"].ToString().Trim().Split(new char[] { ';' });
            playerData.TienThang = arrr[i]["MW"].ToString().Trim().Split(new char[] { ';' });
            listThongKet.Add(playerData);
        }

        //Cửa thắng
        string ketQuaStr = serviceData["result"].ToString();

        this.View.OnUpdateView("HandleKetThucGame", new object[]
        {
            listThongKet,ketQuaStr
             
        });

    }

    private void NhanTienTuSV(JObject jobject)
    {
        // A missing key or a non-numeric M is caught and logged, and in that case the view is not
        // updated.
        try
        {
            string Name = jobject["N"].ToString();
            long SoTien = long.Parse(jobject["M"].ToString());

            this.View.OnUpdateView("NhanTienTuSV", new object[]
            {
                Name,SoTien
            });
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    private void ListInvite(JObject jobject)
    {
        // Each array entry is turned to text and parsed again as an object; any parse failure here
        // is not caught.
        JArray jData = JArray.Parse(jobject["data"].ToString());
        ItemInvite[] arrItemInvite = new ItemInvite[jData.Count];
        for (int i = 0; i < jData.Count; i++)
        {
            JObject jObjectItemInvite = JObject.Parse(jData[i].ToString());
            arrItemInvite[i] = new ItemInvite();
            arrItemInvite[i].Id = int.Parse(jObjectItemInvite["Id"].ToString());
            arrItemInvite[i].Name = jObjectItemInvite["N"].ToString();
            arrItemInvite[i].Money = long.Parse(jObjectItemInvite["AG"].ToString());
            arrItemInvite[i].Vip = int.Parse(jObjectItemInvite["V"].ToString());
        }
        this.View.OnUpdateView("HandleInvite", new object[]
        {
            arrItemInvite
        });
    }

    private void UpVip(JObject jobject)
    {
        // The server's amount is added to the locally cached balance, and the level is set to 1,
        // before the view is told.
        long soTien = long.Parse(jobject["AG"].ToString());
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += soTien;
        AppConfig.ClientConfig.UserInfo.LEVEL = 1;
        // The existing "NhanTienTuSV" key is reused with the current user's name, so the view
        // handles this like any other money-received message.
        this.View.OnUpdateView("NhanTienTuSV", new object[]
        {
            AppConfig.ClientConfig.UserInfo.UNAME,soTien
        });
        this.View.OnUpdateView("ShowUpVip", new object[]
        {
        });
    }

    private void ChangeBetTable(JObject jobject)
    {
        // Unlike NhanTienTuSV, parse failures here are not caught, and only the new table stake M
        // goes to the view.
        JObject jData = JObject.Parse(jobject["data"].ToString());
        long BetSilver = long.Parse(jData["M"].ToString());
        long AG = long.Parse(jData["AG"].ToString());
        this.View.OnUpdateView("ChangeBetTable", new object[]
        {
            BetSilver
        });
    }
}
