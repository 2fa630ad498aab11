/*
 * Lobby-side controller that logs the player into a game server, selects a game, and dispatches
 * the server's JSON service events to user data and whichever view singletons are open.
 * StartController registers HandleLoginResponse for login replies and HandleServiceTransport for
 * service packets. The normal chain is: SendGameIdRequest (or SendLoginRequest), then a successful
 * login reply, then SendSelectGame, then the "0" event with the player's data and the "ltv" bet
 * list. Once the room scene has loaded, both listeners are cleared. GameConfig.IP,
 * ClientConfig.UserInfo and the isSelectGame flag are the state that carries between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using Listener;
using Styx;
using com.cubeia.firebase.io.protocol;
using Event = com.cubeia.firebase.io.protocol.Event;
using com.cubeia.firebase.io.protocol.Enums;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;
using System.Linq;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using AppConfig;

public class LobbyController : BaseAppController
{
    // Biến kiểm tra khi nào trò chơi đã nhận được chọn game
    private bool isSelectGame;

    public LobbyController(Interface.IView view) : base(view)
    {

    }

    /// <summary>
    /// Registers the two lobby listeners on the shared connection object and resets isSelectGame,
    /// so a room load triggered by GetListBet needs a fresh SendSelectGame after each start.
    /// </summary>
    public override void StartController()
    {
        base.StartController();

        DataListener loginListener = new DataListener(HandleLoginResponse);
        GameControl.instance.cubeia.SetDataListenerLoginLobby(loginListener);

        DataListener tableListener = new DataListener(HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceLobby(tableListener);
        isSelectGame = false;
    }

    #region Command send server
    /// <summary>
    /// Gửi request chọn game
    /// </summary>
    /// <param name="param"></param>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    void SendGameIdRequest(params object[] param)
    {
        // Expects exactly three view arguments in this order: game id string, server IP string,
        // operator id int. A wrong type makes the cast throw, and OperatorId is only used in the
        // log line.
        String id = (String)param[0];
        String Ip = (String)param[1];
        int OperatorId = (int)param[2];
        // The game id is stored before the empty checks, so even an empty id overwrites the
        // current one that HandleLoginResponse later parses.
        ClientConfig.UserInfo.CURRENT_GAME_ID = id;
        if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(Ip))
        {
            // A different server IP means reconnecting to the new host and logging out, which in
            // turn asks the view to log in again. The select is then sent from HandleLoginResponse
            // rather than here.
            if (!Ip.Equals(GameConfig.IP))
            {
                GameConfig.IP = Ip;
                Debug.LogError("Id " + id + " Ip " + Ip + " OPERATOR_ID " + OperatorId);
                GameControl.instance.cubeia.Connect(GameConfig.IP, GameConfig.PORT);

                View.OnUpdateView("SendLogout");
            }
            else
            {
                // Same server but no live connection: the view runs the login flow, and this
                // method returns without selecting, since HandleLoginResponse sends the select on
                // success.
                if (!GameControl.instance.cubeia.isConnected())
                {
                    View.OnUpdateView("SendLoginRequest", 1);
                    return;
                }
                // Connected to the right server already, so the flag is cleared (letting the "0"
                // event load the room) and the game is selected directly. int.Parse throws on a
                // non-numeric id.
                GameConfig.isSendLoginFromGameControl = false;
                SendSelectGame(int.Parse(id));
            }
        }
    }

    /// <summary>
    /// Gửi yêu cầu logout
    /// </summary>
    /// <param name="param"></param>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    void SendLogout(params object[] param)
    {
        // Sends a logout packet and immediately asks the view to log in again with argument 1,
        // without waiting for a logout reply.
        LogoutPacket out_message_logout = new LogoutPacket();
        GameControl.instance.cubeia.sendPacket(out_message_logout);
        View.OnUpdateView("SendLoginRequest", 1);
    }

    /// <summary>
    /// Gửi request login
    /// </summary>
    /// <param name="param"></param>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    void SendLoginRequest(params object[] param)
    {
        // Builds the login packet. The user field carries a serialized JSON object rather than a
        // plain name, while the password and operator id travel in their own packet fields.
        LoginRequestPacket lolo = new LoginRequestPacket();

        JObject jsLogin = new JObject();
        jsLogin["Userid"] = 1;
        // On a first-time Facebook login the literal "1" is sent as the user name instead of the
        // stored UNAME.
        jsLogin["Username"] = ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK == 1 ? "1" : ClientConfig.UserInfo.UNAME; ;
        jsLogin["From"] = "mbacay"; ;
        jsLogin["gameid"] = ClientConfig.UserInfo.CURRENT_GAME_ID;
        jsLogin["deviceId"] = SystemInfo.deviceUniqueIdentifier;
        jsLogin["Signid"] = "YOUR_SIGN_ID";

        lolo.user = jsLogin.ToString();
        lolo.password = ClientConfig.UserInfo.PASSWORD;
        lolo.operatorid = GameConfig.OPERATOR_ID;

        // Cleared before sending so that the "0" login-data event treats this login as coming from
        // the lobby and may load the room itself.
        GameConfig.isSendLoginFromGameControl = false;
        GameControl.instance.cubeia.sendPacket(lolo);
        // Records when the login packet left, alongside timeReceiveLoginSuccess and
        // timeSendSelectG, so SocketIOController can time each step.
        SocketIOController.instance.timeSendLoginPackage = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Reports the publisher and app version to the server. It is called from the "0" event, after
    /// the player's data has been stored.
    /// </summary>
    void SendInfoRef()
    {
        JObject jsRef = new JObject();
        jsRef["evt"] = "ref";
        jsRef["data"] = GameConfig.PUBLISHER;
        jsRef["email"] = string.Empty;
        jsRef["version"] = Application.version;
        GameControl.instance.cubeia.sendService(jsRef);
    }
    #endregion

    #region Process Response

    /// <summary>
    /// Respone login từ server
    /// </summary>
    /// <param name="protocolObject"></param>
    IEnumerator HandleLoginResponse(ProtocolObject protocolObject)
    {
        // The cast assumes the login listener only ever receives LoginResponsePacket objects;
        // anything else throws.
        LoginResponsePacket loginPacket = (LoginResponsePacket)protocolObject;
        // Success needs both status OK and a positive player id. The game selected is the id
        // stored by SendGameIdRequest, which must parse as an int.
        if (loginPacket.status == ResponseStatus.OK && loginPacket.pid > 0)
        {
            SocketIOController.instance.timeReceiveLoginSuccess = Time.realtimeSinceStartup;
            SendSelectGame(int.Parse(ClientConfig.UserInfo.CURRENT_GAME_ID));
        }
        else if (loginPacket.code == -1) // Token hết hạn
        {
            // Code -1 logs out first (only if a connection exists), then asks the view to log in
            // again with argument 2.
            if (GameControl.instance.cubeia != null && GameControl.instance.cubeia.isConnected())
            {
                LogoutPacket out_packet1 = new LogoutPacket();
                GameControl.instance.cubeia.sendPacket(out_packet1);
            }

            View.OnUpdateView("SendLoginRequest", 2);
            // Clearing the IP makes the next SendGameIdRequest see a mismatch and reconnect,
            // rather than reuse this connection.
            GameConfig.IP = string.Empty;
        }
        else if (loginPacket.code == -1000)
        {
            // Code -1000 only clears the IP, with no message shown.
            GameConfig.IP = string.Empty;
        }
        else
        {
            String message = loginPacket.message;
            // Any other failure clears the IP and shows the server's message text.
            GameConfig.IP = string.Empty;
            PopupAndLoadingScript.instance.messageSytem.OnShow(message);
        }

        // This runs for every non-success branch above, including -1 and -1000: it hides the
        // loading indicator and reports the status and message to SocketIOController.
        if (loginPacket.status != ResponseStatus.OK || loginPacket.pid <= 0)
        {
            PopupAndLoadingScript.instance.HideLoading();

            SocketIOController.instance.OnLoginFail(loginPacket.status.ToString(), loginPacket.message);
        }

        // The view is notified in every case, success or failure, after the branch-specific work.
        View.OnUpdateView("HandleLogin");
        // Coroutine form for the listener; all work happens before the single yield.
        yield return null;
    }

    /// <summary>
    /// Gửi yêu cầu vào game
    /// </summary>
    /// <param name="param"></param>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    public void SendSelectGame(params object[] param)
    {
        // param[0] must be a boxed int. SendGameIdRequest and HandleLoginResponse both pass
        // int.Parse of the stored id string.
        int cmd = (int)param[0];
        JObject request = new JObject();
        request["evt"] = "selectG";
        request["gameid"] = cmd;
        GameControl.instance.cubeia.sendService(request);
        SocketIOController.instance.timeSendSelectG = Time.realtimeSinceStartup;
        // Marks that a select was sent, so the next "ltv" bet list may load the room scene in
        // GetListBet.
        isSelectGame = true;
    }

    /// <summary>
    /// Process data response from server
    /// </summary>
    /// <param name="protocolObject"></param>
    IEnumerator HandleServiceTransport(ProtocolObject protocolObject)
    {
        // The listener is assumed to receive only ServiceTransportPacket. Its payload is UTF-8
        // JSON whose "evt" field picks the case below, and a missing "evt" throws.
        ServiceTransportPacket servicePacket = (ServiceTransportPacket)protocolObject;
        string jsonServiceTransportPacket = System.Text.Encoding.UTF8.GetString(servicePacket.servicedata);
        JObject serviceData = JObject.Parse(jsonServiceTransportPacket);

        Debug.LogError("login info: " + serviceData.ToString());
        String evt = serviceData["evt"].ToString();

        switch (evt)
        {
            // Case "0" carries the player's data as a nested JSON string in "data". Each field is
            // parsed strictly, so a missing or non-numeric field throws and stops the whole
            // handler.
            case "0":
                // Data login
                JObject logindata = JObject.Parse(serviceData["data"].ToString());

                ClientConfig.UserInfo.USER_ID = int.Parse(logindata["Userid"].ToString());
                ClientConfig.UserInfo.UNAME = logindata["Username"].ToString();
                ClientConfig.UserInfo.DISPLAY_NAME = ClientConfig.UserInfo.UNAME;
                ClientConfig.UserInfo.CASH_SILVER = long.Parse(logindata["AG"].ToString());
                ClientConfig.UserInfo.LEVEL = int.Parse(logindata["VIP"].ToString());
                ClientConfig.UserInfo.LEVEL_PERCENT = int.Parse(logindata["MVip"].ToString());
                ClientConfig.UserInfo.AVATAR_ID = logindata["A"].ToString();
                // Only the last two digits of NM are kept, e.g. 205 gives 5. NUM_MAIL above zero
                // later triggers the mail prompt on room load.
                GameConfig.NUM_MAIL = int.Parse(logindata["NM"].ToString()) % 100;
                int so_mail_chua_nhan = int.Parse(logindata["MT"].ToString());

                string tinyUrl = logindata["Tinyurl"].ToString();
                // With avatar "0" and a Tinyurl containing "fb.", everything after the first three
                // characters becomes the Facebook id, e.g. "fb.12345" gives "12345".
                if (ClientConfig.UserInfo.AVATAR_ID.Equals("0") && tinyUrl.Contains("fb."))
                {
                    ClientConfig.UserInfo.FACEBOOK_ID = tinyUrl.Substring(3);
                }
                SendInfoRef();
                GameControl.instance.PushOneSignal();
                GameControl.instance.numberMailInBanh = so_mail_chua_nhan;
                // Loads the room here only for a lobby-started login whose bet list has already
                // arrived. Otherwise GetListBet performs the same room load once "ltv" comes in.
                if (!GameConfig.isSendLoginFromGameControl && GameControl.instance.lItemBet.Count > 0)
                {
                    LoadAssetBundle.LoadScene("room", "room", () =>
                    {
                        // Once the room is loaded the lobby stops receiving login and service
                        // packets, so later events go only to listeners registered elsewhere.
                        GameControl.instance.cubeia.SetDataListenerLoginLobby(null);
                        GameControl.instance.cubeia.SetDataListenerServiceLobby(null);
                        if (GameConfig.NUM_MAIL > 0)
                        {
                            SoundControl.instance.PlaySound("message");
                            PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("popup_mail_admin"), () =>
                            {
                                LoadAssetBundle.LoadScene("mail", "mail");
                            });
                        }
                        GameControl.instance.numberMailInBanh = so_mail_chua_nhan;
                        if (RoomViewScripts.instance != null)
                        {
                            RoomViewScripts.instance.UpdateSoMailConLaiTrongNganHang();
                        }

                        // The second popup callback sets isAnThongBaoCoThu, which suppresses this
                        // prompt on later room loads. The first callback opens the banh scene and
                        // requests the receive list there.
                        if (!GameConfig.isAnThongBaoCoThu && so_mail_chua_nhan > 0)
                        {
                            PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("popup_mail_co_tien"), () =>
                            {
                                LoadAssetBundle.LoadScene("banh", "banh", () =>
                                {
                                    BanhViewScript.instance.SendReceiveGoldRequest();
                                });
                            }, () =>
                            {
                                GameConfig.isAnThongBaoCoThu = true;
                            });
                        }
                    });
                }
                // Hidden right away, without waiting for the asynchronous room load started above.
                PopupAndLoadingScript.instance.HideLoading();
                break;

            //Danh sách nhận gold
            case "22":
                // Case "22" goes to DanhSachNhanGold and case "31" to NhanGold; both hide the
                // loading indicator themselves.
                DanhSachNhanGold(serviceData);
                break;

            case "31":
                NhanGold(serviceData);
                break;

            //Thay đổi avata
            case "changea":
                DoiAvata(serviceData);
                break;

            //Do thử xem tin
            case "10":
                // Case "10" shows the server's Cmd text if any, and asks an open DoThu view to
                // refresh the player's money.
                PopupAndLoadingScript.instance.HideLoading();
                string msg10 = serviceData["Cmd"].ToString();
                if (!string.IsNullOrEmpty(msg10))
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(msg10);
                }
                if (DoThuViewScript.instance != null)
                {
                    DoThuViewScript.instance.SendUAG();
                }
                break;

            //Chuyển gold
            case "13":
                PopupAndLoadingScript.instance.HideLoading();
                string msg13 = serviceData["Cmd"].ToString();
                if (!string.IsNullOrEmpty(msg13))
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(msg13);
                    // After case "13", a money refresh is only requested when the banh view is
                    // open and IsChuyenGold returns true, and only if a message was present.
                    if (BanhViewScript.instance != null && BanhViewScript.instance.IsChuyenGold())
                    {
                        BanhViewScript.instance.SendUAG();
                    }
                }
                break;

            // Case "15" only re-requests the receive list when the banh view is open, and is
            // otherwise ignored.
            case "15":
                if (BanhViewScript.instance != null)
                {
                    BanhViewScript.instance.SendReceiveGoldRequest();
                }
                break;

            case "20":
                // Cases "20" and "21" share one parser. The flag selects admin mails (true) or
                // mails from other senders (false).
                MailAdminOtherUser(serviceData, true);
                PopupAndLoadingScript.instance.HideLoading();
                break;
            case "21":
                MailAdminOtherUser(serviceData, false);
                PopupAndLoadingScript.instance.HideLoading();
                break;

            //Yêu cầu update tiền
            case "uag":
                // Case "uag" overwrites the cash value unconditionally. The level only changes,
                // with a popup, when it rises, e.g. level 3 to 4 shows it, 4 to 3 changes nothing.
                string money = serviceData["ag"].ToString();
                int newVip = int.Parse(serviceData["vip"].ToString());
                ClientConfig.UserInfo.CASH_SILVER = long.Parse(money);
                // Hiển thị up vip nếu lớn hơn
                if (newVip > ClientConfig.UserInfo.LEVEL)
                {
                    ClientConfig.UserInfo.LEVEL = newVip;
                    PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("popup_msg_up_vip"));
                }
                // After the lobby view, each open view that shows money is told to refresh.
                View.OnUpdateView("UpdateInfo");
                if (PoaymoenotoViewScript.instance != null)
                {
                    PoaymoenotoViewScript.instance.HandleUAGResponse();
                }
                if (DoThuViewScript.instance != null)
                {
                    DoThuViewScript.instance.UpdateInfo();
                }
                if (BanhViewScript.instance != null)
                {
                    BanhViewScript.instance.UpdateInfo();
                }
                if (DoThuViewScript.instance != null)
                {
                    DoThuViewScript.instance.UpdateInfo();
                }
                break;

            // Iap ios
            case "iap_ios":
                // Case "iap_ios" passes the fields on as raw strings, only when the
                // PoaymoenotoViewScript instance exists.
                string message_iap = serviceData["msg"].ToString();
                string gold_iap = serviceData["gold"].ToString();
                string vip_iap = serviceData["vip"].ToString();
                if (PoaymoenotoViewScript.instance != null)
                {
                    PoaymoenotoViewScript.instance.HandleIapIosResponse(gold_iap, vip_iap, message_iap);
                }
                break;

            //Đổi password
            case "changepass":
                PopupAndLoadingScript.instance.HideLoading();
                // Case "changepass": error "1" means success, so the new password from the info
                // view is stored. Any other non-empty value restores the old one, and an empty
                // value changes nothing.
                string errorChangePass = serviceData["error"].ToString();
                if (!string.IsNullOrEmpty(errorChangePass))
                {
                    if (errorChangePass.Equals("1"))
                    {
                        PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("setting_changepasssucccess"));

                        if (InfoPlayerViewScript.instance != null)
                            ClientConfig.UserInfo.PASSWORD = InfoPlayerViewScript.instance.new_pass;
                    }
                    else
                    {
                        PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("setting_changepassfail"));
                        if (InfoPlayerViewScript.instance != null)
                            ClientConfig.UserInfo.PASSWORD = InfoPlayerViewScript.instance.old_pass;
                    }
                }
                break;

            //Đổi tên hiển thị
            case "RUF":
                // Case "RUF" forwards the new display name to the view without storing it in
                // UserInfo.
                string newNameDisplay = serviceData["U"].ToString();
                View.OnUpdateView("UpdateName", newNameDisplay);
                break;

            //Lấy lịch sử hũ
            case "jackpothistory":
                GetHistoryHu(serviceData);
                PopupAndLoadingScript.instance.HideLoading();
                break;

            case "ltv":
                // Case "ltv": the data array replaces the bet list and may trigger the room load.
                JArray data = JArray.Parse(serviceData["data"].ToString());
                GetListBet(data);
                break;

            case "2": // Goi tin thanh cong
                // Case "2" only tells SocketIOController the login sequence succeeded. Unknown evt
                // values fall through the switch silently.
                SocketIOController.instance.OnLoginSuccess();
                break;
        }

        yield return null;
    }
    #endregion

    /// <summary>
    /// Process list bet from server
    /// </summary>
    /// <param name="jData"></param>

    void GetListBet(JArray jData)
    {
        // The shared bet list is rebuilt from scratch. A missing mark, ag, condition or currplay
        // field leaves that property at its default, while a present but non-numeric one throws.
        GameControl.instance.lItemBet.Clear();
        for (int i = 0; i < jData.Count; i++)
        {
            ItemBet itemBet = new ItemBet();
            if (jData[i]["mark"] != null)
            {
                itemBet.Mark = long.Parse(jData[i]["mark"].ToString());
            }
            if (jData[i]["ag"] != null)
            {
                itemBet.NeedMoney = long.Parse(jData[i]["ag"].ToString());
            }
            if (jData[i]["condition"] != null)
            {
                itemBet.Condition = long.Parse(jData[i]["condition"].ToString());
            }
            if (jData[i]["currplay"] != null)
            {
                itemBet.Currplay = long.Parse(jData[i]["currplay"].ToString());
            }
            GameControl.instance.lItemBet.Add(itemBet);
        }
        // The room is loaded only when it is not already loaded and a select was sent since
        // StartController, so a repeated list does not reload the scene.
        if (!SceneManager.GetSceneByName("room").isLoaded && isSelectGame)
        {
            LoadAssetBundle.LoadScene("room", "room", () =>
            {
                GameControl.instance.cubeia.SetDataListenerLoginLobby(null);
                GameControl.instance.cubeia.SetDataListenerServiceLobby(null);
                if (GameConfig.NUM_MAIL > 0)
                {
                    SoundControl.instance.PlaySound("message");
                    PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("popup_mail_admin"), () =>
                    {
                        LoadAssetBundle.LoadScene("mail", "mail");
                    });
                }
                if (RoomViewScripts.instance != null)
                {
                    RoomViewScripts.instance.UpdateSoMailConLaiTrongNganHang();
                }
                // Unlike the "0" case, this reads the pending count stored earlier in
                // numberMailInBanh by the "0" handler.
                if (!GameConfig.isAnThongBaoCoThu && GameControl.instance.numberMailInBanh > 0)
                {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("popup_mail_co_tien"), () =>
                    {
                        LoadAssetBundle.LoadScene("banh", "banh", () =>
                        {
                            BanhViewScript.instance.SendReceiveGoldRequest();
                        });
                    }, () =>
                    {
                        GameConfig.isAnThongBaoCoThu = true;
                    });
                }
                PopupAndLoadingScript.instance.HideLoading();
            });
        }
    }

    /// <summary>
    /// Process data from server DanhSachNhanGold
    /// </summary>
    /// <param name="serviceData"></param>
    void DanhSachNhanGold(JObject serviceData)
    {
        // Splits the received records in two: those whose sender equals the player's own name
        // (case-insensitive) go to the second list, all others to the first.
        PopupAndLoadingScript.instance.HideLoading();
        string p1 = serviceData["P"].ToString();
        JArray data = JArray.Parse(serviceData["data"].ToString());
        List<ItemReceiveGoldData> lItemReceive = new List<ItemReceiveGoldData>();
        List<ItemReceiveGoldData> lItemKetBac = new List<ItemReceiveGoldData>();
        for (int i = 0; i < data.Count; i++)
        {
            ItemReceiveGoldData itemReceive = new ItemReceiveGoldData();
            itemReceive.id = int.Parse(data[i]["Id"].ToString());
            itemReceive.nguoigui = data[i]["From"].ToString();
            itemReceive.tien = long.Parse(data[i]["AG"].ToString());
            itemReceive.noidung = data[i]["Msg"].ToString();
            itemReceive.isRead = bool.Parse(data[i]["S"].ToString());
            var time = double.Parse(data[i]["Time"].ToString());
            // Time is milliseconds since the Unix epoch. It is shifted to local time and formatted
            // day/month/year.
            var dateValue = new DateTime(1970, 1, 1).ToLocalTime().AddMilliseconds(time).ToString("dd/MM/yyyy");
            itemReceive.ngaygui = dateValue;

            if (itemReceive.nguoigui.ToUpper().Equals(ClientConfig.UserInfo.UNAME.ToUpper()))
            {
                lItemKetBac.Add(itemReceive);
            }
            else
            {
                lItemReceive.Add(itemReceive);
            }
        }

        // Both lists are only delivered when the banh view is open, and are otherwise dropped.
        if (BanhViewScript.instance != null)
        {
            BanhViewScript.instance.ReceiveGoldResponse(lItemReceive);
            BanhViewScript.instance.KetBacResponse(lItemKetBac);
        }
    }

    /// <summary>
    /// Process data from server NhanGold
    /// </summary>
    /// <param name="serviceData"></param>
    void NhanGold(JObject serviceData)
    {
        PopupAndLoadingScript.instance.HideLoading();
        // Case "31" reply: AG is the new balance passed to the view, and then the receive list is
        // re-requested so the view shows current items.
        long newMoney = long.Parse(serviceData["AG"].ToString());
        View.OnUpdateView("UpdateMoney", newMoney);

        if (BanhViewScript.instance != null)
        {
            BanhViewScript.instance.SendReceiveGoldRequest();
        }
    }

    /// <summary>
    /// receive DoiAvata
    /// </summary>
    /// <param name="serviceData"></param>
    void DoiAvata(JObject serviceData)
    {
        PopupAndLoadingScript.instance.HideLoading();
        // Error "0" means success, and the avatar id is taken from the info view's selection if
        // that view exists. "-2" shows a failure message, and any other code shows nothing.
        String error = serviceData["error"].ToString();
        if (error.Equals("0"))
        {
            if (InfoPlayerViewScript.instance != null)
            {
                ClientConfig.UserInfo.AVATAR_ID = InfoPlayerViewScript.instance.Id_Avata_Select + "";
            }
            PopupAndLoadingScript.instance.messageSytem.OnShow("Đổi avata thành công!");
            View.OnUpdateView("UpdateAvata");
        }
        else if (error.Equals("-2"))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow("Đổi avata thất bại!");
        }
    }

    /// <summary>
    /// nhận mail admin gửi cho người chơi
    /// </summary>
    /// <param name="serviceData"></param>
    void MailAdminOtherUser(JObject serviceData, bool isAdmin)
    {
        // Builds one mail list per call. Admin mode keeps senders whose upper-cased name contains
        // "ADMIN", and non-admin mode keeps all other senders.
        List<ItemMailData> lListMails = new List<ItemMailData>();
        JArray data = JArray.Parse(serviceData["data"].ToString());
        for (int i = 0; i < data.Count; i++)
        {
            ItemMailData itemMail = new ItemMailData();
            itemMail.Id = int.Parse(data[i]["Id"].ToString());
            itemMail.Vip = int.Parse(data[i]["Vip"].ToString());
            itemMail.From = data[i]["From"].ToString();
            itemMail.Content = data[i]["Msg"].ToString();
            itemMail.TimeDate = data[i]["Time"].ToString();
            itemMail.IsRead = bool.Parse(data[i]["S"].ToString());
            if (isAdmin)
            {
                //Thuộc loại admin system
                if (!lListMails.Contains(itemMail) && itemMail.From.ToUpper().Contains("ADMIN"))
                {
                    lListMails.Add(itemMail);
                }
            }
            else
            {
                //Thuộc loại mail từ người lạ
                if (!lListMails.Contains(itemMail) && !itemMail.From.ToUpper().Contains("ADMIN"))
                {
                    lListMails.Add(itemMail);
                }
            }
        }

        // With the mail view open, the list is handed over. For admin mail, the prompt appears
        // only if the view is not showing.
        if (MailViewScript.instance != null)
        {
            MailViewScript.instance.InitMail(lListMails, isAdmin);
            if(!MailViewScript.instance.isShow() && isAdmin)
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("popup_mail_admin"), () => {
                    LoadAssetBundle.LoadScene("mail", "mail", () => {
                        MailViewScript.instance.ClickHeThong();
                    });
                });
            }
        }
        else
        {
            // With no mail view, admin mail still prompts. Accepting it loads the mail scene and
            // switches to the system tab, and the parsed list is not delivered.
            if (isAdmin)
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(ClientConfig.Language.GetText("popup_mail_admin"), () => {
                    LoadAssetBundle.LoadScene("mail", "mail", () => {
                        MailViewScript.instance.ClickHeThong();
                    });
                });
            }
        }
    }

    #region Lịch sử trúng jackpot

    /// <summary>
    /// Lấy danh sách jackpot so với server
    /// </summary>
    /// <param name="param"></param>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    void SendJackPotRequest(params object[] param)
    {
        // Asks for jackpot history. The reply arrives as evt "jackpothistory" and is handled by
        // GetHistoryHu.
        JObject request = new JObject();
        request["evt"] = "jackpothistory";
        GameControl.instance.cubeia.sendService(request);
    }

    /// <summary>
    /// Xử lý history hũ
    /// </summary>
    /// <param name="serviceData"></param>
    void GetHistoryHu(JObject serviceData)
    {
        // Any parse error is logged and swallowed, so the view simply receives no history update.
        try
        {
            string jsonData = serviceData["data"].ToString();
            if (string.IsNullOrEmpty(jsonData))
            {
                return;
            }
            JObject dataParseHistoryHu = JObject.Parse(jsonData);
            // The data field is itself a JSON string whose "lswin" array holds one entry per win,
            // copied into an array of the same length.
            JArray jarrayJackpot = JArray.Parse(dataParseHistoryHu["lswin"].ToString());
            ItemJackPotData[] lListJackPotData = new ItemJackPotData[jarrayJackpot.Count];
            for (int i = 0; i < jarrayJackpot.Count; i++)
            {
                lListJackPotData[i] = new ItemJackPotData();
                lListJackPotData[i].UserId = jarrayJackpot[i]["userid"].ToString();
                lListJackPotData[i].UserName = jarrayJackpot[i]["username"].ToString();
                lListJackPotData[i].Avatar = int.Parse(jarrayJackpot[i]["avatar"].ToString());
                lListJackPotData[i].MarkUnit = long.Parse(jarrayJackpot[i]["markUnit"].ToString());
                lListJackPotData[i].MarkWin = long.Parse(jarrayJackpot[i]["markWin"].ToString());

                double time = double.Parse(jarrayJackpot[i]["timeWin"].ToString());

                // timeWin is milliseconds since the epoch, shown as local short time and short
                // date on two lines.
                var dateValue = new DateTime(1970, 1, 1).ToLocalTime().AddMilliseconds(time).ToShortTimeString();
                var dateValue2 = new DateTime(1970, 1, 1).ToLocalTime().AddMilliseconds(time).ToShortDateString();

                lListJackPotData[i].TimeWin = dateValue + "\n" + dateValue2;
                lListJackPotData[i].Vip = int.Parse(jarrayJackpot[i]["vip"].ToString());
                lListJackPotData[i].DiamondType = int.Parse(jarrayJackpot[i]["diamondType"].ToString());
            }
            View.OnUpdateView("ShowHistoryJackpot", new object[] { lListJackPotData });
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }
    #endregion

    /// <summary>
    /// Only forwards to the view's HandleLogoutResponse; nothing is sent to the server here.
    /// </summary>
    [HandleUIEvent(EventType = Us.Mobile.CoreBase.HandlerType.EVN_VIEW_HANDLER)]
    void LoadSceneLogin(params object[] parameters)
    {
        View.OnUpdateView("HandleLogoutResponse");
    }
}
