/*
 * Connects one table's view to the game server. UI event handlers build small JSON messages keyed
 * by "evt" and send them as service data or game data. StartController registers listeners for
 * incoming service, game and leave-table packets. Each packet is decoded from UTF-8 JSON and
 * routed by its "evt" through GeneralServiceHandle or GeneralHandle, with SamHandler as the final
 * fallback; handlers parse fields and report to the view through View.OnUpdateView with a string
 * key. The one piece of shared state is a list of names taken from "ltable" messages, which the
 * next table-entry snapshot uses and then clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Styx;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;

public class SamController : BaseAppController
{
    /// <summary>
    /// Names read from "ltable" messages by ThoatBan. VaoBanBinhThuong and VaoBanDangDanh remove
    /// matching players from their next snapshot and then clear the list, so each name filters only
    /// one snapshot.
    /// </summary>
    private List<string> listThangThoatBan = new List<string>();

    public SamController(global::Interface.IView view) : base(view)
    {
    }

    /// <summary>
    /// The base controller is started before the listeners are registered. The three registrations
    /// are what connect incoming service, game and leave-table packets to the handler coroutines
    /// below.
    /// </summary>
    public override void StartController()
    {
        base.StartController();
        // The handlers return IEnumerator, so their bodies only run once the receiver iterates
        // them; each finishes after its single yield.
        Listener.DataListener dataListener = new Listener.DataListener(HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceInGame(dataListener);
        Listener.DataListener dataListener2 = new Listener.DataListener(HandleGameTransport);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(dataListener2);
        Listener.DataListener dataListener3 = new Listener.DataListener(HandleLeaveTablePacket);
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(dataListener3);
    }

    /// <summary>
    /// Sends a service message with vip set to 1; the server's "uvip" reply comes back through
    /// GeneralServiceHandle to UpVip.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void UpVipRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "uvip";
        jobject["vip"] = 1;
        GameControl.instance.cubeia.sendService(jobject);
        Debug.LogError("UP VIP: " + jobject);
    }

    /// <summary>
    /// Sends "T" as the string "0" and the current table bet as "AG" over the service channel; the
    /// "ivp" reply is turned into an invite list by ListInvite.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void InviteRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "ivp";
        jobject["T"] = "0";
        jobject["AG"] = AppConfig.GameConfig.TableBet;
        GameControl.instance.cubeia.sendService(jobject);
    }

    /// <summary>
    /// Like the other gameplay requests, this goes through sendDataGame rather than sendService, so
    /// any reply arrives on the game-transport listener and is routed by GeneralHandle.
    /// </summary>
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void SanSangRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "rtable";
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void BoLuotRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "cc";
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void BatDauRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "sgame";
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void DanhBaiRequest(params object[] param)
    {
        // param[0] must be a List<int>, otherwise the cast throws. An empty list sends an empty
        // "Arr". For example, [3, 17] becomes {"evt":"dc","Arr":[3,17]}.
        int[] array = ((List<int>)param[0]).ToArray();
        JObject jobject = new JObject();
        jobject["evt"] = "dc";
        JArray content = JArray.FromObject(array);
        jobject["Arr"] = content;
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void BaoSamRequest(params object[] param)
    {
        // Uses the same "asam" event as KhongSamRequest; the two differ only in "sam", 2 here and
        // 1 there. The incoming "asam" is passed to the view by BaoSam.
        JObject jobject = new JObject();
        jobject["evt"] = "asam";
        jobject["sam"] = 2;
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void KhongSamRequest(params object[] param)
    {
        JObject jobject = new JObject();
        jobject["evt"] = "asam";
        jobject["sam"] = 1;
        GameControl.instance.cubeia.sendDataGame(jobject);
    }

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    private void LeaveTableRequest(params object[] param)
    {
        // When connected, a leave packet for the configured TableID is sent and the answer arrives
        // at HandleLeaveTablePacket.
        if (GameControl.instance.cubeia.isConnected())
        {
            com.cubeia.firebase.io.protocol.LeaveRequestPacket leaveRequestPacket = new com.cubeia.firebase.io.protocol.LeaveRequestPacket();
            leaveRequestPacket.tableid = AppConfig.GameConfig.TableID;
            GameControl.instance.cubeia.sendPacket(leaveRequestPacket);
        }
        else
        {
            // When not connected, this branch only starts a connection and tells the view to wait;
            // it sends no leave packet itself.
            GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            View.OnUpdateView("WaitConnectToLeaveTable");
        }
    }

    private IEnumerator HandleGameTransport(ProtocolObject protocolObject)
    {
        // The cast throws if a packet of another type reaches this listener. JObject.Parse throws
        // on text that is not a JSON object, and that exception surfaces from the iteration.
        com.cubeia.firebase.io.protocol.GameTransportPacket response = (com.cubeia.firebase.io.protocol.GameTransportPacket)protocolObject;
        string @string = System.Text.Encoding.UTF8.GetString(response.gamedata);
        JObject jobject = JObject.Parse(@string);
        GeneralHandle(jobject);
        yield return null;
    }

    private IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        com.cubeia.firebase.io.protocol.ServiceTransportPacket response = (com.cubeia.firebase.io.protocol.ServiceTransportPacket)protocolObject;
        string @string = System.Text.Encoding.UTF8.GetString(response.servicedata);
        JObject jObject = JObject.Parse(@string);
        GeneralServiceHandle(jObject);
        yield return null;
    }

    private void GeneralServiceHandle(JObject jobject)
    {
        // A message without "evt" makes this ToString throw before anything is logged or
        // dispatched.
        string text = jobject["evt"].ToString();
        Debug.LogError("==GeneralServiceHandle:   " + jobject.ToString());
        if (text != null)
        {
            // Only "ivp" and "uvip" are acted on; any other service event is logged and dropped.
            if (!(text == "ivp"))
            {
                if (text == "uvip")
                {
                    UpVip(jobject);
                }
            }
            else
            {
                ListInvite(jobject);
            }
        }
    }

    private IEnumerator HandleLeaveTablePacket(ProtocolObject protocolObject)
    {
        com.cubeia.firebase.io.protocol.LeaveResponsePacket response = (com.cubeia.firebase.io.protocol.LeaveResponsePacket)protocolObject;
        // The table id comes from the response, not from config. A status other than OK produces
        // no view update.
        string tableId = response.tableid.ToString();
        if (response.status == com.cubeia.firebase.io.protocol.Enums.ResponseStatus.OK)
        {
            View.OnUpdateView("LeaveTable", tableId);
        }
        yield return null;
    }

    private void GeneralHandle(JObject jobject)
    {
        // Routing: "0" goes to ShowMessage; "ctable" and "stable" both go to VaoBanBinhThuong;
        // each other table event has its own handler. Anything unmatched, such as "lc", falls
        // through to SamHandler for gameplay events.
        string text = jobject["evt"].ToString();
        Debug.LogError("==GeneralHandle:   " + jobject.ToString());
        if (text != null)
        {
            if (!(text == "0"))
            {
                if (!(text == "ctable") && !(text == "stable"))
                {
                    if (!(text == "vtable"))
                    {
                        if (!(text == "ltable"))
                        {
                            if (!(text == "jtable"))
                            {
                                if (!(text == "rtable"))
                                {
                                    if (!(text == "cctable"))
                                    {
                                        if (!(text == "finish"))
                                        {
                                            if (!(text == "chattable"))
                                            {
                                                if (!(text == "rjtable"))
                                                {
                                                    if (!(text == "am"))
                                                    {
                                                        if (!(text == "setting"))
                                                        {
                                                            SamHandler(jobject);
                                                        }
                                                        else
                                                        {
                                                            ChangeBetTable(jobject);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        NhanTienTuSV(jobject);
                                                    }
                                                }
                                                else
                                                {
                                                    Reconnect(jobject);
                                                }
                                            }
                                            else
                                            {
                                                ChatTrongGame(jobject);
                                            }
                                        }
                                        else
                                        {
                                            KetThucGameRoiGameMoiThoi(jobject);
                                        }
                                    }
                                    else
                                    {
                                        ChuyenChuBan(jobject);
                                    }
                                }
                                else
                                {
                                    SanSang(jobject);
                                }
                            }
                            else
                            {
                                NguoiChoiKhacVaoBan(jobject);
                            }
                        }
                        else
                        {
                            ThoatBan(jobject);
                        }
                    }
                    else
                    {
                        VaoBanDangDanh(jobject);
                    }
                }
                else
                {
                    VaoBanBinhThuong(jobject);
                }
            }
            else
            {
                ShowMessage(jobject);
            }
        }
    }

    private void ShowMessage(JObject jobject)
    {
        // The message text is read from "data" and passed to the view unchanged.
        string text = jobject["data"].ToString();
        View.OnUpdateView("ShowMessage", text);
    }

    private void Reconnect(JObject jobject)
    {
        // "data" holds a JSON string that is parsed a second time. This parse is outside the try,
        // so malformed data throws to the caller, while a missing or bad field inside the try is
        // swallowed and no view update is sent.
        JObject jobject2 = JObject.Parse(jobject["data"].ToString());
        try
        {
            long value = long.Parse(jobject2["M"].ToString());
            int value2 = int.Parse(jobject2["Id"].ToString());
            // "LC" becomes an int array passed as the third argument of HandleVaoBanReconnect;
            // "CN" is passed as a plain string.
            JArray jarray = JArray.Parse(jobject2["LC"].ToString());
            int[] array = new int[jarray.Count];
            for (int i = 0; i < jarray.Count; i++)
            {
                array[i] = int.Parse(jarray[i].ToString());
            }
            JArray jarray2 = JArray.Parse(jobject2["ArrP"].ToString());
            string value3 = jobject2["CN"].ToString();
            List<DataPlayer> list = new List<DataPlayer>();
            for (int j = 0; j < jarray2.Count; j++)
            {
                DataPlayer dataPlayer = new DataPlayer();
                dataPlayer.displayName = jarray2[j]["N"].ToString();
                dataPlayer.avatarID = jarray2[j]["Av"].ToString();
                dataPlayer.moneyChip = long.Parse(jarray2[j]["AG"].ToString());
                dataPlayer.vip = int.Parse(jarray2[j]["VIP"].ToString());
                dataPlayer.isReady = bool.Parse(jarray2[j]["isStart"].ToString());
                // Unlike the other snapshots, each player here also gets cards from "Arr", and no
                // FId is read.
                JArray jarray3 = JArray.Parse(jarray2[j]["Arr"].ToString());
                dataPlayer.cards = new int[jarray3.Count];
                for (int k = 0; k < jarray3.Count; k++)
                {
                    dataPlayer.cards[k] = int.Parse(jarray3[k].ToString());
                }
                dataPlayer.isMaster = false;
                // The first entry in the server's array is marked master; every other player is
                // not.
                if (j == 0)
                {
                    dataPlayer.isMaster = true;
                }
                list.Add(dataPlayer);
            }
            // SetInfoTable always receives Id first and M second, and it is sent before the player
            // list in every snapshot handler.
            View.OnUpdateView("SetInfoTable", value2, value);
            View.OnUpdateView("HandleVaoBanReconnect", list, value3, array);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Uses the same payload layout as Reconnect but without cards and with FId. Parse or field
    /// errors inside the try are logged, and then no view update is sent.
    /// </summary>
    private void VaoBanBinhThuong(JObject jobject)
    {
        JObject jobject2 = JObject.Parse(jobject["data"].ToString());
        try
        {
            long value = long.Parse(jobject2["M"].ToString());
            int value2 = int.Parse(jobject2["Id"].ToString());
            JArray jarray = JArray.Parse(jobject2["ArrP"].ToString());
            List<DataPlayer> list = new List<DataPlayer>();
            for (int i = 0; i < jarray.Count; i++)
            {
                DataPlayer dataPlayer = new DataPlayer();
                dataPlayer.displayName = jarray[i]["N"].ToString();
                dataPlayer.avatarID = jarray[i]["Av"].ToString();
                dataPlayer.fId = jarray[i]["FId"].ToString();
                dataPlayer.moneyChip = long.Parse(jarray[i]["AG"].ToString());
                dataPlayer.vip = int.Parse(jarray[i]["VIP"].ToString());
                dataPlayer.isReady = bool.Parse(jarray[i]["isStart"].ToString());
                dataPlayer.isMaster = false;
                // isMaster is assigned from the server's order before the leave filter runs below.
                if (i == 0)
                {
                    dataPlayer.isMaster = true;
                }
                list.Add(dataPlayer);
            }
            if (listThangThoatBan.Count > 0)
            {
                for (int j = 0; j < listThangThoatBan.Count; j++)
                {
                    for (int k = 0; k < list.Count; k++)
                    {
                        DataPlayer item = list[k];
                        // Matching uses exact, case-sensitive string equality on displayName.
                        if (item.displayName.Equals(listThangThoatBan[j]))
                        {
                            list.Remove(item);
                        }
                    }
                }
                // Clearing here means a name recorded by ThoatBan affects only the first snapshot
                // that follows it.
                listThangThoatBan.Clear();
            }
            View.OnUpdateView("SetInfoTable", value2, value);
            View.OnUpdateView("HandleVaoBanBinhThuong", list);
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    private void VaoBanDangDanh(JObject jobject)
    {
        JObject jobject2 = JObject.Parse(jobject["data"].ToString());
        try
        {
            long value = long.Parse(jobject2["M"].ToString());
            int value2 = int.Parse(jobject2["Id"].ToString());
            JArray jarray = JArray.Parse(jobject2["ArrP"].ToString());
            List<DataPlayer> list = new List<DataPlayer>();
            for (int i = 0; i < jarray.Count; i++)
            {
                DataPlayer dataPlayer = new DataPlayer();
                dataPlayer.displayName = jarray[i]["N"].ToString();
                dataPlayer.avatarID = jarray[i]["Av"].ToString();
                dataPlayer.moneyChip = long.Parse(jarray[i]["AG"].ToString());
                dataPlayer.vip = int.Parse(jarray[i]["VIP"].ToString());
                dataPlayer.isReady = bool.Parse(jarray[i]["isStart"].ToString());
                dataPlayer.fId = jarray[i]["FId"].ToString();
                dataPlayer.isMaster = false;
                if (i == 0)
                {
                    dataPlayer.isMaster = true;
                }
                list.Add(dataPlayer);
            }
            // With fewer than 5 server entries, the local user is appended from UserInfo as not
            // ready and not master, with no FId or cards. For example, 3 entries give a list of 4,
            // while 5 entries add nobody.
            if (jarray.Count < 5)
            {
                DataPlayer dataPlayer2 = new DataPlayer();
                dataPlayer2.displayName = AppConfig.ClientConfig.UserInfo.UNAME;
                dataPlayer2.avatarID = AppConfig.ClientConfig.UserInfo.AVATAR_ID;
                dataPlayer2.moneyChip = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
                dataPlayer2.vip = AppConfig.ClientConfig.UserInfo.LEVEL;
                dataPlayer2.isReady = false;
                dataPlayer2.isMaster = false;
                list.Add(dataPlayer2);
            }
            // The appended local user goes through the same name filter as everyone else.
            if (listThangThoatBan.Count > 0)
            {
                for (int j = 0; j < listThangThoatBan.Count; j++)
                {
                    for (int k = 0; k < list.Count; k++)
                    {
                        DataPlayer item = list[k];
                        if (item.displayName.Equals(listThangThoatBan[j]))
                        {
                            list.Remove(item);
                        }
                    }
                }
                listThangThoatBan.Clear();
            }
            View.OnUpdateView("SetInfoTable", value2, value);
            View.OnUpdateView("HandleVaoBanDangDanh", list);
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    private void NguoiChoiKhacVaoBan(JObject jobject)
    {
        // A single player object in the "data" string. A newcomer is never marked master here, and
        // there is no try, so a bad field throws to the caller.
        JObject jobject2 = JObject.Parse(jobject["data"].ToString());
        DataPlayer dataPlayer = new DataPlayer();
        dataPlayer.displayName = jobject2["N"].ToString();
        dataPlayer.avatarID = jobject2["Av"].ToString();
        dataPlayer.fId = jobject2["FId"].ToString();
        dataPlayer.moneyChip = long.Parse(jobject2["AG"].ToString());
        dataPlayer.vip = int.Parse(jobject2["VIP"].ToString());
        dataPlayer.isReady = bool.Parse(jobject2["isStart"].ToString());
        dataPlayer.isMaster = false;
        View.OnUpdateView("HandleNguoiChoiKhacVaoBan", dataPlayer);
    }

    private void SanSang(JObject jobject)
    {
        // "Name" is read from the top level, not from "data".
        string text = jobject["Name"].ToString();
        View.OnUpdateView("HandleNguoiChoiSanSang", text);
    }

    private void ChuyenChuBan(JObject jobject)
    {
        string text = jobject["Name"].ToString();
        View.OnUpdateView("HandleChuyenChuBan", text);
    }

    private void ThoatBan(JObject jobject)
    {
        // The name is recorded for the next snapshot's filter. It is then sent under the same
        // "LeaveTable" key that HandleLeaveTablePacket uses with a table id, so the view receives
        // either a player name or a table id there.
        string text = jobject["Name"].ToString();
        listThangThoatBan.Add(text);
        View.OnUpdateView("LeaveTable", text);
    }

    private void SamHandler(JObject serviceData)
    {
        // Reads "evt" again. Only "lc", "dc", "cc", "asam" and "sdc" are handled; any other event,
        // already logged by GeneralHandle, is ignored.
        string text = serviceData["evt"].ToString();
        if (text != null)
        {
            if (text == "lc")
            {
                ChiaBai(serviceData);
            }
            else if (text == "dc")
            {
                DanhBai(serviceData);
            }
            else if (text == "cc")
            {
                BoLuot(serviceData);
            }
            else if (text == "asam")
            {
                BaoSam(serviceData);
            }
            else if (text == "sdc")
            {
                SetTurnDanh(serviceData);
            }
        }
    }

    private void ChiaBai(JObject jobject)
    {
        // Cards are read from the top-level "Arr" through a string round-trip. The view gets the
        // hand first and then the instruction to clear the table, in that order.
        JArray jarray = JArray.Parse(jobject["Arr"].ToString());
        int[] array = new int[jarray.Count];
        for (int i = 0; i < jarray.Count; i++)
        {
            array[i] = int.Parse(jarray[i].ToString());
        }
        View.OnUpdateView("HandleChiaBai", array);
        View.OnUpdateView("HandleXoaBaiTrenBan");
    }

    private void DanhBai(JObject jobject)
    {
        // "N" and "NN" are passed through as strings, followed by the played cards.
        string value = jobject["N"].ToString();
        string value2 = jobject["NN"].ToString();
        JArray jarray = JArray.Parse(jobject["Arr"].ToString());
        int[] array = new int[jarray.Count];
        for (int i = 0; i < jarray.Count; i++)
        {
            array[i] = int.Parse(jarray[i].ToString());
        }
        View.OnUpdateView("HandleDanhBai", value, value2, array);
    }

    private void BoLuot(JObject jobject)
    {
        string value = jobject["N"].ToString();
        string value2 = jobject["NN"].ToString();
        View.OnUpdateView("HandleBoLuot", value, value2);
    }

    private void BaoSam(JObject jobject)
    {
        string value = jobject["N"].ToString();
        // "sam" is parsed to int, so a non-numeric value throws; it carries the same field that
        // BaoSamRequest and KhongSamRequest send.
        int value2 = int.Parse(jobject["sam"].ToString());
        View.OnUpdateView("HandleBaoSam", value, value2);
    }

    private void SetTurnDanh(JObject jobject)
    {
        Debug.LogError(jobject);
        string name = jobject["N"].ToString();
        // The value passed to the view as the turn time is read from the "sam" field.
        int time = int.Parse(jobject["sam"].ToString());
        View.OnUpdateView("HandleBatDauDanh", name, time);
    }

    private void KetThucGameRoiGameMoiThoi(JObject jobject)
    {
        // "data" holds a JSON array of results. "M" fills tienBiTru, "AG" fills moneyChip and
        // "ArrCard" fills cards. There is no try, so one bad entry throws and the whole result is
        // lost.
        JArray jarray = JArray.Parse(jobject["data"].ToString());
        List<DataPlayer> list = new List<DataPlayer>();
        for (int i = 0; i < jarray.Count; i++)
        {
            string value = jarray[i]["N"].ToString();
            string value2 = jarray[i]["M"].ToString();
            string value3 = jarray[i]["AG"].ToString();
            JArray jarray2 = JArray.Parse(jarray[i]["ArrCard"].ToString());
            int[] array = new int[jarray2.Count];
            for (int j = 0; j < jarray2.Count; j++)
            {
                array[j] = int.Parse(jarray2[j].ToString());
            }
            DataPlayer dataPlayer = new DataPlayer();
            dataPlayer.displayName = value;
            dataPlayer.tienBiTru = long.Parse(value2);
            dataPlayer.moneyChip = long.Parse(value3);
            dataPlayer.cards = array;
            list.Add(dataPlayer);
        }
        View.OnUpdateView("KetThucGameRoiGameMoiThoi", list);
    }

    private void ChatTrongGame(JObject jobject)
    {
        try
        {
            // A missing key makes ToString throw; the catch below then drops the whole chat
            // message without notifying the view.
            string name = (string.IsNullOrEmpty(jobject["Name"].ToString()) ? string.Empty : jobject["Name"].ToString());
            string nName = (string.IsNullOrEmpty(jobject["NName"].ToString()) ? string.Empty : jobject["NName"].ToString());
            string msg = (string.IsNullOrEmpty(jobject["Data"].ToString()) ? string.Empty : jobject["Data"].ToString());
            string text = (string.IsNullOrEmpty(jobject["T"].ToString()) ? string.Empty : jobject["T"].ToString());
            View.OnUpdateView("HandleChatTrongGame", name, nName, msg, text);
        }
        catch (Exception)
        {
        }
    }

    private void NhanTienTuSV(JObject jobject)
    {
        try
        {
            // Errors in "N" or "M" are logged and no update is sent.
            string nName = jobject["N"].ToString();
            long money = long.Parse(jobject["M"].ToString());
            View.OnUpdateView("NhanTienTuSV", nName, money);
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    private void ListInvite(JObject jobject)
    {
        JArray jarray = JArray.Parse(jobject["data"].ToString());
        ItemInvite[] array = new ItemInvite[jarray.Count];
        for (int i = 0; i < jarray.Count; i++)
        {
            // Each element is re-parsed as a JObject; "V" fills Vip and "AG" fills Money.
            JObject jobject2 = JObject.Parse(jarray[i].ToString());
            array[i] = new ItemInvite();
            array[i].Id = int.Parse(jobject2["Id"].ToString());
            array[i].Name = jobject2["N"].ToString();
            array[i].Money = long.Parse(jobject2["AG"].ToString());
            array[i].Vip = int.Parse(jobject2["V"].ToString());
        }
        // The array is wrapped in a one-element object[], so the view receives it as a single
        // argument rather than having its items spread out as separate arguments.
        View.OnUpdateView("HandleInvite", new object[] { array });
    }

    private void UpVip(JObject jobject)
    {
        // "AG" is added to the stored balance and LEVEL is set to 1 before the view is told, so
        // the view reads the new values. For example, a balance of 1000 and an "AG" of 500 gives
        // 1500.
        long num = long.Parse(jobject["AG"].ToString());
        Debug.LogError("Tien trc up vip:   " + AppConfig.ClientConfig.UserInfo.CASH_SILVER);
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += num;
        Debug.LogError("Tien sau up vip:   " + AppConfig.ClientConfig.UserInfo.CASH_SILVER);
        AppConfig.ClientConfig.UserInfo.LEVEL = 1;
        // Reuses the "NhanTienTuSV" view key with the local user's name and the added amount, then
        // asks the view to show the upgrade.
        View.OnUpdateView("NhanTienTuSV", AppConfig.ClientConfig.UserInfo.UNAME, num);
        View.OnUpdateView("ShowUpVip");
    }

    private void ChangeBetTable(JObject jobject)
    {
        // "data" is a JSON string; only its "M" value is passed to the view as the new bet.
        JObject jobject2 = JObject.Parse(jobject["data"].ToString());
        long num = long.Parse(jobject2["M"].ToString());
        long value = long.Parse(jobject2["AG"].ToString());
        View.OnUpdateView("ChangeBetTable", num);
    }
}
