/*
 * Connects the poker table view to the Cubeia connection, in both directions. StartController
 * registers three listeners: service data, game data and leave-table responses. Incoming packets
 * are decoded from UTF-8 JSON and routed on their "evt" string, first through GeneralHandle and
 * then through PokerHandle, and each result goes to the View as a string key plus arguments.
 * Outgoing requests are JObjects with an "evt" key, sent on either the game or the service
 * channel. Leave events store names in listPlayerThoat, and the next table snapshot filters those
 * names out and clears the list.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using Styx;
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using com.cubeia.firebase.io.protocol;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Interface;
using Listener;

/// <summary>
/// UI requests arrive through the HandleUIEvent-tagged methods, and every server-side result is
/// reported through the inherited View.
/// </summary>
public class PokerController : BaseAppController {

    static Dictionary<string, int> dicManual;
    /// <summary>
    /// Filled by ThoatBan, then read and cleared by VaoBanBinhThuong or VaoBanDangDanh; names are
    /// compared with exact, case-sensitive string Equals against displayName.
    /// </summary>
    List<string> listPlayerThoat = new List<string> ();
    public PokerController (IView v) : base (v) {

    }

    /// <summary>
    /// base.StartController runs first, then each handler below is wired to its own channel:
    /// HandleServiceTransport, HandleGameTransport and HandleLeaveTablePacket.
    /// </summary>
    public override void StartController () {
        base.StartController ();
        DataListener dataListener = new DataListener (HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceInGame (dataListener);
        DataListener dataListenerGT = new DataListener (HandleGameTransport);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame (dataListenerGT);
        DataListener _listenerLV = new DataListener (HandleLeaveTablePacket);
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame (_listenerLV);
    }

    /// <summary>
    /// Goes over the service channel, not the game channel, so the server's "uvip" reply comes back
    /// through HandleServiceTransport into UpVip. KetThucGame calls this once its game counter
    /// reaches the threshold.
    /// </summary>
    public void UpVipRequest () {
        var objSend = new JObject ();
        objSend["evt"] = "uvip";
        objSend["vip"] = 1;
        GameControl.instance.cubeia.sendService (objSend);
        Debug.LogError("UP VIP: " + objSend);
    }

    #region SEND REQUEST

    /// <summary>
    /// When connected, sends a LeaveRequestPacket for the configured TableID, and the reply is
    /// handled by HandleLeaveTablePacket. When not connected, it only starts a connection and tells
    /// the view to wait; no leave packet is sent in this call.
    /// </summary>
    [HandleUIEvent (EventType = HandlerType.EVN_VIEW_HANDLER) ]
    void LeaveTableRequest (object[] obj) {
        if (GameControl.instance.cubeia.isConnected ()) {
            LeaveRequestPacket send = new LeaveRequestPacket();
            send.tableid = AppConfig.GameConfig.TableID;
            GameControl.instance.cubeia.sendPacket (send);
        } else {
            GameControl.instance.cubeia.Connect (AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            View.OnUpdateView ("WaitConnectToLeaveTable");
        }

    }

    /// <summary>
    /// The argument array is ignored; only the bare event code goes out on the game channel.
    /// </summary>
    [HandleUIEvent (EventType = HandlerType.EVN_VIEW_HANDLER) ]
        void CuocAllRequest (object[] obj) {
            var objSend = new JObject ();

            objSend["evt"] = "ba";

            GameControl.instance.cubeia.sendDataGame (objSend);
        }

    /// <summary>
    /// obj[0] must be a boxed int: unboxing a long or any other type throws InvalidCastException
    /// before anything is sent.
    /// </summary>
    [HandleUIEvent (EventType = HandlerType.EVN_VIEW_HANDLER) ]
        void ToRequest (object[] obj) {
            var objSend = new JObject ();
            // The amount travels under key "M".
            int money = (int) obj[0];

            objSend["evt"] = "bm";
            objSend["M"] = money;

            GameControl.instance.cubeia.sendDataGame (objSend);
        }

    /// <summary>
    /// Sends only the event code, with no parameters.
    /// </summary>
    [HandleUIEvent (EventType = HandlerType.EVN_VIEW_HANDLER) ]
        void UpBaiRequest (object[] obj) {
            var objSend = new JObject ();

            objSend["evt"] = "bd";

            GameControl.instance.cubeia.sendDataGame (objSend);
        }

    /// <summary>
    /// Sends only the event code, with no parameters.
    /// </summary>
    [HandleUIEvent (EventType = HandlerType.EVN_VIEW_HANDLER) ]
        void TheoRequest (object[] obj) {
            var objSend = new JObject ();

            objSend["evt"] = "bt";

            GameControl.instance.cubeia.sendDataGame (objSend);
        }



    /// <summary>
    /// Sent on the service channel, so the server's "ivp" reply is handled by ListInvite rather
    /// than GeneralHandle. "T" is sent as the string "0", not a number.
    /// </summary>
    [HandleUIEvent (EventType = HandlerType.EVN_VIEW_HANDLER) ]
    void InviteRequest (params object[] param) {
        var objSend = new JObject ();

        objSend["evt"] = "ivp";
        objSend["T"] = "0";
        objSend["AG"] = AppConfig.GameConfig.TableBet;
        GameControl.instance.cubeia.sendService (objSend);
    }
    #endregion

    #region HANDLER
    /// <summary>
    /// All work happens before the single yield. If servicedata is not valid JSON, JObject.Parse
    /// throws and nothing here catches it.
    /// </summary>
    IEnumerator HandleServiceTransport (ProtocolObject protocolObject) {
        ServiceTransportPacket response = (ServiceTransportPacket) protocolObject;
        string data = Encoding.UTF8.GetString (response.servicedata);
        JObject jData = JObject.Parse (data);
        GeneralServiceHandle (jData);
        yield return null;
    }

    /// <summary>
    /// Only two service events are acted on; every other value falls through and is ignored. A
    /// packet without "evt" throws NullReferenceException on ToString.
    /// </summary>
    private void GeneralServiceHandle (JObject jobject) {
        string evt = jobject["evt"].ToString ();
        switch (evt) {
            case "ivp":
                ListInvite (jobject);
                break;
            case "uvip":
                UpVip (jobject);
                break;
        }
    }
    /// <summary>
    /// Same decoding as HandleServiceTransport, but reads gamedata and dispatches through
    /// GeneralHandle.
    /// </summary>
    IEnumerator HandleGameTransport (ProtocolObject obj) {
        GameTransportPacket response = (GameTransportPacket) obj;
        string data = Encoding.UTF8.GetString (response.gamedata);
        JObject jdata = JObject.Parse (data);
        GeneralHandle (jdata);
        yield return null;
    }

    /// <summary>
    /// The view is notified only when the status is OK, with the table id passed as a string; any
    /// other status is dropped without a message.
    /// </summary>
    IEnumerator HandleLeaveTablePacket (ProtocolObject obj) {
        LeaveResponsePacket response = (LeaveResponsePacket) obj;
        string idTable = response.tableid.ToString ();
        if (response.status == com.cubeia.firebase.io.protocol.Enums.ResponseStatus.OK) {
            View.OnUpdateView ("LeaveTable", idTable);
        }
        yield return null;
    }

    /// <summary>
    /// Handles table-level events first. "0" and "rjtable" are deliberately consumed with no
    /// action, and every unmatched code falls to PokerHandle.
    /// </summary>
    private void GeneralHandle (JObject jobject) {

        string evt = jobject["evt"].ToString ();

        // Logs every incoming game packet at error level, whatever its event.
        Debug.LogError ("Evt " + jobject.ToString ());
        switch (evt) {
            case "0":
                break;
            case "am":
                Debug.LogError ("Nhan tien thoi");
                NhanTienTuSV (jobject);
                break;
            case "ctable":
            case "stable":
                VaoBanBinhThuong (jobject);
                break;
            case "vtable":
                VaoBanDangDanh (jobject);
                break;
            case "ltable":
                ThoatBan (jobject);
                break;
            case "jtable":
                NguoiChoiKhacVaoBan (jobject);
                break;
            case "rtable":
                SanSang (jobject);
                break;
            case "cctable":
                ChuyenChuBan (jobject);
                break;
            case "finish":
                KetThucGame (jobject);
                break;
            case "chattable":
                ChatTrongGame (jobject);
                break;
            case "setting":
                ChangeBetTable (jobject);
                break;
            case "rjtable":
                break;
            default:
                PokerHandle (jobject);
                break;
        }
    }

    /// <summary>
    /// Handles the four round-level codes; any other code is silently dropped.
    /// </summary>
    private void PokerHandle (JObject obj) {
        string evt = obj["evt"].ToString ();
        switch (evt) {
            case "lc":
                ChiaBai (obj);
                break;
            case "bm":
                DatCuoc (obj);
                break;
            case "bd":
                UpBai (obj);
                break;
            case "cc":
                LatBaiLen (obj);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each element of "Arr" is converted through its string form with int.Parse, keeping the
    /// order. For example, Arr [12, 40] becomes {12, 40}; a non-integer element throws
    /// FormatException.
    /// </summary>
    void ChiaBai (JObject obj) {
        JArray arrStr = JArray.Parse (obj["Arr"].ToString ());
        int[] arrRs = new int[arrStr.Count];
        for (int i = 0; i < arrRs.Length; i++) {
            arrRs[i] = int.Parse (arrStr[i].ToString ());
        }
        string displayNameSeat = obj["Dealer"].ToString();
        View.OnUpdateView ("HandleChiaBai", arrRs, displayNameSeat);
    }

    /// <summary>
    /// AG and TotalAG are parsed as int, so values above 2147483647 throw OverflowException.
    /// KetThucGame parses its amounts as long.
    /// </summary>
    void DatCuoc (JObject obj) {
        string userName = obj["N"].ToString ();
        string nextPlayer = obj["NN"].ToString ();

        int money = int.Parse (obj["AG"].ToString ());
        int totalMoney = int.Parse (obj["TotalAG"].ToString ());

        View.OnUpdateView ("HandleDatCuoc", userName, nextPlayer, money, totalMoney);
    }

    /// <summary>
    /// Reads the same four fields as DatCuoc and hands them to the view under the same key and
    /// argument order.
    /// </summary>
    void UpBai (JObject obj) {
        string userName = obj["N"].ToString ();
        string nextPlayer = obj["NN"].ToString ();

        int money = int.Parse (obj["AG"].ToString ());

        int totalMoney = int.Parse (obj["TotalAG"].ToString ());

        View.OnUpdateView ("HandleDatCuoc", userName, nextPlayer, money, totalMoney);
    }
    /// <summary>
    /// Unlike ChiaBai, this builds a List&lt;int&gt; rather than an array, and the view receives it
    /// in that form.
    /// </summary>
    void LatBaiLen (JObject obj) {
        JArray data = JArray.Parse (obj["data"].ToString ());
        List<int> arrCard = new List<int> ();
        foreach (var item in data) {
            arrCard.Add (int.Parse (item.ToString ()));
        }
        View.OnUpdateView ("HandleLatBaiLen", arrCard);
    }

    /// <summary>
    /// Every entry in "data" must carry N, M, AG, ArrCard, ArrWin and S. There is no try block, so
    /// one malformed entry aborts the whole result and the view gets nothing.
    /// </summary>
    private void KetThucGame (JObject obj) {

        JArray results = JArray.Parse (obj["data"].ToString ());
        List<DataPlayer> listDataPlayer = new List<DataPlayer> ();
        for (int i = 0; i < results.Count; i++) {
            string displayName = results[i]["N"].ToString ();
            string tienBiTru = results[i]["M"].ToString ();
            string moneyChip = results[i]["AG"].ToString ();

            JArray arrCard = JArray.Parse (results[i]["ArrCard"].ToString ());
            int[] cards = new int[arrCard.Count];
            for (int j = 0; j < arrCard.Count; j++) {
                cards[j] = int.Parse (arrCard[j].ToString ());
            };
            JArray arrWin = JArray.Parse (results[i]["ArrWin"].ToString ());
            int[] arrWinRes = new int[arrWin.Count];
            for (int j = 0; j < arrWin.Count; j++) {
                arrWinRes[j] = int.Parse (arrWin[j].ToString ());
            };

            DataPlayer dataP = new DataPlayer ();
            dataP.displayName = displayName;
            // The money fields are parsed as long, so large totals do not overflow here.
            dataP.tienBiTru = long.Parse (tienBiTru);
            dataP.moneyChip = long.Parse (moneyChip);
            dataP.cards = cards;
            dataP.winType = int.Parse (results[i]["S"].ToString ());
            dataP.arrWin = arrWinRes;
            listDataPlayer.Add (dataP);
        }
        View.OnUpdateView("KetThucGameRoiGameMoiThoi", listDataPlayer);
        // The counter logic runs only after the view has the results, and only while the user's
        // LEVEL is 0 or below. Example: NumGames 0 becomes 1 with no request; the next finish
        // makes it 2 and sends UpVipRequest; a third finish makes it 3 and sends it again.
        if(AppConfig.ClientConfig.UserInfo.LEVEL <= 0)
        {
            GameControl.instance.NumGames ++;
            GameControl.instance.NumGamesXD = 0;
            if(GameControl.instance.NumGames >= 2)
            {
                UpVipRequest();
            }
        }
    }

    /// <summary>
    /// Reads the player from "Name", not the "N" key that the round events use.
    /// </summary>
    private void SanSang (JObject jobject) {
        string displayName = jobject["Name"].ToString ();
        View.OnUpdateView ("HandleNguoiChoiSanSang", displayName);
    }

    /// <summary>
    /// A missing or non-numeric field is logged and the event is dropped, so the view is not
    /// updated.
    /// </summary>
    private void NhanTienTuSV (JObject jobject) {
        try {
            string userName = jobject["N"].ToString ();
            long moneyPrice = long.Parse (jobject["M"].ToString ());
            View.OnUpdateView ("NhanTienTuSV", userName, moneyPrice);
        } catch (System.Exception ex) {
            Debug.LogException (ex);
        }
    }

    /// <summary>
    /// Passes the new owner's name straight to the view, with no local ownership state kept.
    /// </summary>
    private void ChuyenChuBan (JObject jobject) {
        string uName = jobject["Name"].ToString ();
        View.OnUpdateView ("HandleChuyenChuBan", uName);

    }

    /// <summary>
    /// Each ternary yields the same string on both branches. A missing key makes the indexer return
    /// null, ToString throws, and the empty catch drops the whole chat line silently.
    /// </summary>
    private void ChatTrongGame (JObject jobject) {
        try {
            string fromName = string.IsNullOrEmpty (jobject["Name"].ToString ()) ? string.Empty : jobject["Name"].ToString ();
            string toName = string.IsNullOrEmpty (jobject["NName"].ToString ()) ? string.Empty : jobject["NName"].ToString ();
            string textChat = string.IsNullOrEmpty (jobject["Data"].ToString ()) ? string.Empty : jobject["Data"].ToString ();
            string type = string.IsNullOrEmpty (jobject["T"].ToString ()) ? string.Empty : jobject["T"].ToString ();

            View.OnUpdateView ("HandleChatTrongGame", fromName, toName, textChat, type);
        } catch (System.Exception) {

        }
    }
    /// <summary>
    /// "data" arrives as a JSON string and is parsed again. A joining player is always marked as
    /// not master, and every field is required.
    /// </summary>
    private void NguoiChoiKhacVaoBan (JObject jobject) {
        JObject dataPlayer = JObject.Parse (jobject["data"].ToString ());
        DataPlayer data = new DataPlayer ();
        data.displayName = dataPlayer["N"].ToString ();
        data.avatarID = dataPlayer["Av"].ToString ();
        data.fId = dataPlayer["FId"].ToString ();

        data.moneyChip = long.Parse (dataPlayer["AG"].ToString ());

        data.vip = int.Parse (dataPlayer["VIP"].ToString ());
        data.isReady = bool.Parse (dataPlayer["isStart"].ToString ());
        data.isMaster = false;
        View.OnUpdateView ("HandleNguoiChoiKhacVaoBan", data);
    }

    /// <summary>
    /// Parsing of "data" happens outside the try, so a bad payload there propagates; errors inside
    /// the try are only logged.
    /// </summary>
    private void VaoBanBinhThuong (JObject jobject) {
        JObject dataTable = JObject.Parse (jobject["data"].ToString ());
        try {
            long betTable = long.Parse (dataTable["M"].ToString ());
            int idTable = int.Parse (dataTable["Id"].ToString ());
            JArray arrayPlayer = JArray.Parse (dataTable["ArrP"].ToString ());
            List<DataPlayer> list = new List<DataPlayer> ();
            for (int i = 0; i < arrayPlayer.Count; i++) {
                DataPlayer data = new DataPlayer ();
                data.displayName = arrayPlayer[i]["N"].ToString ();
                data.avatarID = arrayPlayer[i]["Av"].ToString ();
                data.fId = arrayPlayer[i]["FId"].ToString ();
                data.moneyChip = long.Parse (arrayPlayer[i]["AG"].ToString ());
                data.vip = int.Parse (arrayPlayer[i]["VIP"].ToString ());
                data.isReady = bool.Parse (arrayPlayer[i]["isStart"].ToString ());
                data.isMaster = false;
                // The first entry in ArrP is treated as the table master; every other entry is
                // not.
                if (i == 0) {
                    data.isMaster = true;
                }
                list.Add (data);
            }

            //Neu trong phong co nguoi thoat thi ko add json vao nua       
            if (listPlayerThoat.Count > 0) {
                for (int j = 0; j < listPlayerThoat.Count; j++) {
                    for (int i = 0; i < list.Count; i++) {
                        DataPlayer item = list[i];
                        if (item.displayName.Equals (listPlayerThoat[j])) {
                            list.Remove (item);
                        }
                    }
                }
                listPlayerThoat.Clear ();
            }
            // Table id and bet are sent before the player list.
            View.OnUpdateView ("SetInfoTable", idTable, betTable);
            View.OnUpdateView ("HandleVaoBanBinhThuong", list);
        } catch (System.Exception ex) {

            Debug.LogException (ex);
        }
    }

    /// <summary>
    /// Same shape as VaoBanBinhThuong, plus AGC as current stake and "A" as chuaUpBai. There is no
    /// try block, so any bad field propagates out of the handler.
    /// </summary>
    private void VaoBanDangDanh (JObject obj) {
        JObject dataTable = JObject.Parse (obj["data"].ToString ());
        long betTable = long.Parse (dataTable["M"].ToString ());
        int idTable = int.Parse (dataTable["Id"].ToString ());
        JArray arrayPlayer = JArray.Parse (dataTable["ArrP"].ToString ());
        List<DataPlayer> list = new List<DataPlayer> ();
        for (int i = 0; i < arrayPlayer.Count; i++) {
            DataPlayer data = new DataPlayer ();
            data.displayName = arrayPlayer[i]["N"].ToString ();
            data.avatarID = arrayPlayer[i]["Av"].ToString ();
            data.moneyChip = long.Parse (arrayPlayer[i]["AG"].ToString ());
            data.vip = int.Parse (arrayPlayer[i]["VIP"].ToString ());
            data.isReady = bool.Parse (arrayPlayer[i]["isStart"].ToString ());
            data.currAG = int.Parse (arrayPlayer[i]["AGC"].ToString ());
            data.fId = arrayPlayer[i]["FId"].ToString ();
            data.chuaUpBai = bool.Parse (arrayPlayer[i]["A"].ToString ());
            data.isMaster = false;
            if (i == 0) {
                data.isMaster = true;
            }
            list.Add (data);

        }

        // With fewer than 9 entries, the local user is appended from UserInfo: not ready, not
        // master, and with no fId. For example, 3 server players give a list of 4, while 9 give no
        // append. The appended entry also passes through the name filter below.
        if (arrayPlayer.Count < 9) {
            DataPlayer data = new DataPlayer ();
            data.displayName = AppConfig.ClientConfig.UserInfo.UNAME;
            data.avatarID = AppConfig.ClientConfig.UserInfo.AVATAR_ID;
            data.moneyChip = AppConfig.ClientConfig.UserInfo.CASH_SILVER;
            data.vip = AppConfig.ClientConfig.UserInfo.LEVEL;
            data.isReady = false;
            data.isMaster = false;
            list.Add (data);
        }
        //Neu trong phong co nguoi thoat thi ko add json vao nua       
        if (listPlayerThoat.Count > 0) {
            for (int j = 0; j < listPlayerThoat.Count; j++) {
                for (int i = 0; i < list.Count; i++) {
                    DataPlayer item = list[i];
                    if (item.displayName.Equals (listPlayerThoat[j])) {
                        list.Remove (item);
                    }
                }
            }
            listPlayerThoat.Clear ();
        }

        View.OnUpdateView ("SetInfoTable", idTable, betTable);
        View.OnUpdateView ("HandleVaoBanDangDanh", list);

        // "Arr" is optional. When it is present, the cards are sent after the player list so the
        // view already has its seats.
        if (dataTable["Arr"] != null) {
            JArray arrayCard = JArray.Parse (dataTable["Arr"].ToString ());
            List<int> arrCard = new List<int> ();
            foreach (var item in arrayCard) {
                arrCard.Add (int.Parse (item.ToString ()));
            }

            View.OnUpdateView ("HandleLatBaiLenDangDanh", arrCard);
        }
    }

    /// <summary>
    /// Records the name for the next snapshot filter, then uses the same "LeaveTable" view key that
    /// HandleLeaveTablePacket sends with a table id.
    /// </summary>
    private void ThoatBan (JObject jobject) {
        string displayName = jobject["Name"].ToString ();
        listPlayerThoat.Add (displayName);
        View.OnUpdateView ("LeaveTable", displayName);
    }
    /// <summary>
    /// Adds AG to the local CASH_SILVER before notifying the view. It reuses the "NhanTienTuSV" key
    /// with the local UNAME, then asks the view to show "ShowUpVip".
    /// </summary>
    private void UpVip(JObject jobject)
    {
        long moneyPrice = long.Parse (jobject["AG"].ToString());
        AppConfig.ClientConfig.UserInfo.CASH_SILVER += moneyPrice;
        View.OnUpdateView ("NhanTienTuSV", AppConfig.ClientConfig.UserInfo.UNAME, moneyPrice);
        View.OnUpdateView ("ShowUpVip");
    }

    /// <summary>
    /// Each element of "data" is parsed again as its own object, and all four fields are required.
    /// The finished array is passed to the view wrapped in a one-element object array.
    /// </summary>
    private void ListInvite (JObject jobject) {
        JArray arrayItemInvite = JArray.Parse (jobject["data"].ToString ());
        ItemInvite[] arrayItem = new ItemInvite[arrayItemInvite.Count];
        for (int i = 0; i < arrayItemInvite.Count; i++) {
            JObject objData = JObject.Parse (arrayItemInvite[i].ToString ());
            arrayItem[i] = new ItemInvite ();
            arrayItem[i].Id = int.Parse (objData["Id"].ToString ());
            arrayItem[i].Name = objData["N"].ToString ();
            arrayItem[i].Money = long.Parse (objData["AG"].ToString ());
            arrayItem[i].Vip = int.Parse (objData["V"].ToString ());
        }
        View.OnUpdateView ("HandleInvite", new object[] { arrayItem });
    }

    /// <summary>
    /// Only "M" reaches the view, as maxUser; "AG" is parsed, so a non-numeric value still throws.
    /// </summary>
    private void ChangeBetTable (JObject jobject) {
        JObject dataTable = JObject.Parse (jobject["data"].ToString ());
        long maxUser = long.Parse (dataTable["M"].ToString ());
        long currAg = long.Parse (dataTable["AG"].ToString ());

        View.OnUpdateView ("ChangeBetTable", maxUser);
    }
    #endregion
}
