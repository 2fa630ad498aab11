/*
 * Connects a view to the Cubeia Firebase connection for one Mau Binh table. StartController
 * registers three listeners. Game and service packets are decoded from UTF-8 JSON and switched on
 * their "evt" field by GeneralHandle or GeneralServiceHandle; unmatched game events fall through
 * to MauBinhHandler. Each handler parses its fields into DataPlayer, ItemInvite or plain values
 * and hands them to the view through OnUpdateView with a string key. Methods marked HandleUIEvent
 * work the other way, building an "evt" JObject and sending it on the game or service channel. The
 * only state kept between packets is listThangThoatBan, filled by "ltable" events and emptied by
 * the next table-entry snapshot.
 */
using UnityEngine;
using System.Collections;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Interface;
using Newtonsoft.Json.Linq;
using System.Text;
using com.cubeia.firebase.io.protocol;
using com.cubeia.firebase.io.protocol.Enums;
using Styx;
using DG.Tweening;
using System.Collections.Generic;
using System;
using LitJson;
using AppConfig;


public class MauBinhController : BaseAppController
{
    /// <summary>
    /// Passes the view to the base controller; every handler below reports through
    /// this.View.OnUpdateView.
    /// </summary>
    public MauBinhController(IView view) : base(view)
    {
    }
    public override void StartController()
    {
        base.StartController();

        // Each packet kind gets its own listener: service data goes to HandleServiceTransport,
        // game data to HandleGameTransport, and leave responses to HandleLeaveTablePacket.
        Listener.DataListener listenerBattle= new Listener.DataListener(HandleServiceTransport);
        GameControl.instance.cubeia.SetDataListenerServiceInGame(listenerBattle);
        Listener.DataListener listenerBattle2 = new Listener.DataListener(HandleGameTransport);
        GameControl.instance.cubeia.SetDataListenerGameTransportInGame(listenerBattle2);
        Listener.DataListener listenerLeaveTable= new Listener.DataListener(HandleLeaveTablePacket);
        GameControl.instance.cubeia.SetDataListenerLeaveTableInGame(listenerLeaveTable);
    }
    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void UpVipRequest(params object[] param)
    {
        // Sent on the service channel with vip fixed at 1; the "uvip" service reply is handled by
        // UpVip, which updates the local cash and level.
        JObject parameters = new JObject();
        parameters["evt"] = "uvip";
        parameters["vip"] = 1;
        GameControl.instance.cubeia.sendService(parameters);
        Debug.LogError("UP VIP: "+parameters);
    }
	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void SanSangRequest(params object[] param)
	{	
		// Only the event name is sent on the game channel; an incoming "rtable" game event is
		// routed to SanSang.
		JObject parameters = new JObject();
		parameters["evt"] = "rtable";
		GameControl.instance.cubeia.sendDataGame (parameters);
	}
	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void BatDauRequest(params object[] param)
	{	
		JObject parameters = new JObject();
		parameters["evt"] = "sgame";
		GameControl.instance.cubeia.sendDataGame (parameters);
	}
	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void SoBaiRequest(params object[] param)
	{	
		// param[0] must be an int[] of card ids, or the cast throws; with no arguments the index
		// throws. For example {3,17,42} is sent as {"evt":"fsc","Arr":[3,17,42]}.
		int[] listCards = (int[])param[0];
		JObject parameters = new JObject();
		parameters["evt"] = "fsc";
		JArray ar=JArray.FromObject(listCards);
		parameters["Arr"] = ar;
		GameControl.instance.cubeia.sendDataGame (parameters);
	}
	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void XepLaiRequest(params object[] param)
	{	
		JObject parameters = new JObject();
		parameters["evt"] = "ufsc";
		GameControl.instance.cubeia.sendDataGame (parameters);
	}
	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void JackpotRequest(params object[] param)
	{	
		// Uses the same "jackpot" event as JackpotMoneyRequest but on the game channel; a game
		// "jackpot" reply reaches JackpotOnOff through MauBinhHandler.
		JObject parameters = new JObject();
		parameters["evt"] = "jackpot";
		GameControl.instance.cubeia.sendDataGame (parameters);
	}
	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void JackpotMoneyRequest(params object[] param)
	{	
		// On the service channel, a "jackpot" reply is read by JackpotMoney from its "G" field
		// instead.
		JObject parameters = new JObject();
		parameters["evt"] = "jackpot";
		parameters["D"] = 0;
		GameControl.instance.cubeia.sendService(parameters);
	}

	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void InviteRequest(params object[] param)
	{	
		JObject parameters = new JObject();
		parameters["evt"] = "ivp";
        // T is sent as the string "0" and AG carries the configured table bet; the "ivp" service
        // reply is turned into a list by ListInvite.
        parameters["T"] = "0";
        parameters["AG"] = AppConfig.GameConfig.TableBet;
		GameControl.instance.cubeia.sendService (parameters);
	}
	/// <summary>
	/// Builds one DataPlayer per entry in "data", counts how many have BL set and how many have a
	/// non-zero MB, and sends the list to the view. A missing field or an unparsable value anywhere
	/// aborts the whole list; the exception is only logged, and the view gets nothing.
	/// </summary>
	void KetThucGameRoiGameMoiThoi(JObject jobject)
	{	
			
		try {
			// "data" is serialized back to text and parsed again as an array; jarrayPlayers[i] is
			// then indexed by field name for each player.
			JArray jarrayPlayers = JArray.Parse (jobject ["data"].ToString ());
            
            Debug.LogError("===========Ket thuc: " + jarrayPlayers.ToString());
			List<DataPlayer> listPlayer= new List<DataPlayer>();
			int lenPlay = jarrayPlayers.Count;
            int countPlayerMauBinh = 0;
            int countPlayerBinhLung = 0;
			for (int i = 0; i < lenPlay; i++) {
				// ArrCard holds card ids, parsed one by one with int.Parse, so a non-integer entry
				// throws.
				JArray jCards = JArray.Parse (jarrayPlayers [i] ["ArrCard"].ToString ());
				int[] cards = new int[jCards.Count];
				for (int k = 0; k < jCards.Count; k++) {
					cards [k] = int.Parse (jCards [k].ToString ());
				}
				DataPlayer player= new DataPlayer();
				player.displayName=jarrayPlayers[i]["N"].ToString();
				player.tienBiTru=long.Parse(jarrayPlayers[i]["M"].ToString());
				player.moneyChip=long.Parse(jarrayPlayers[i]["AG"].ToString());
				player.cards = cards;
                player.IsBinhLung =  bool.Parse(jarrayPlayers[i]["BL"].ToString());
                player.MauBinh = int.Parse(jarrayPlayers[i]["MB"].ToString());


                // These counters feed the two flags in the final view call.
                if (player.IsBinhLung)
                {
                    countPlayerBinhLung++;
                }
                if(player.MauBinh != 0)
                {
                    countPlayerMauBinh++;
                }

                // Three per-chi values each come from numbered fields and are stored in order chi
                // 1, 2, 3, both for HeSoChi and for BonusChi.
                int hsChi1 = int.Parse (jarrayPlayers [i] ["hesochi1"].ToString ());
                int hsChi2 = int.Parse (jarrayPlayers [i] ["hesochi2"].ToString ());
                int hsChi3 = int.Parse (jarrayPlayers [i] ["hesochi3"].ToString ());
                player.HeSoChi = new int[3]{ hsChi1, hsChi2, hsChi3 };
                int bonusChi1 = int.Parse (jarrayPlayers [i] ["bonuschi1"].ToString ());
                int bonusChi2 = int.Parse (jarrayPlayers [i] ["bonuschi2"].ToString ());
                int bonusChi3 = int.Parse (jarrayPlayers [i] ["bonuschi3"].ToString ());
                player.BonusChi = new int[3]{ bonusChi1, bonusChi2, bonusChi3 };
                JArray jArrWin = JArray.Parse (jarrayPlayers [i] ["ArrWin"].ToString ());
                // IsDanhSapCaLang is only set when at least four players are listed and this
                // player's ArrWin has three or more entries. With four players and three ArrWin
                // entries it is true; with three players it is never set here.
                if (lenPlay >= 4) {
                    if (jArrWin.Count >= 3)
                        player.IsDanhSapCaLang = true;
                }
               
                // Each ArrWin entry adds a PlayerWinMauBinh with its Name and integer Score to
                // player.playerWinMB.
                for(int j=0;j<jArrWin.Count;j++)
                {
                    PlayerWinMauBinh pwmb ;
                             pwmb=new PlayerWinMauBinh();
                              pwmb.NamePlayer=jArrWin[j]["Name"].ToString();
                              pwmb.Score=int.Parse(jArrWin[j]["Score"].ToString());
                              player.playerWinMB.Add(pwmb);
                }

				listPlayer.Add(player);
			}
			// Each flag is true when all players but at most one are counted. With 4 players, 3
			// marked BL gives 3 >= 3, so true. With one or zero players the threshold is 0 or -1,
			// so both flags are true.
			this.View.OnUpdateView("KetThucGameRoiGameMoiThoi",listPlayer,countPlayerBinhLung>=lenPlay-1,countPlayerMauBinh>=lenPlay-1);
		} catch (Exception e) {
			Debug.LogException (e);
		}
	}

    /// <summary>
    /// Holds names from "ltable" events until the next VaoBanBinhThuong or VaoBanDangDanh snapshot
    /// removes those players from its list and clears it.
    /// </summary>
    List<string> listThangThoatBan = new List<string>();
	void ThoatBan(JObject jobject)
	{
		// The name is kept so a table snapshot arriving afterwards will not show this player
		// again. The view gets "LeaveTable" with the name, while HandleLeaveTablePacket uses the
		// same key with a table id.
		string name=jobject["Name"].ToString();
        listThangThoatBan.Add(name);
		this.View.OnUpdateView("LeaveTable",name);
	}
	void ChatTrongGame(JObject jobject){
		try {
		// If any of Name, NName, Data or T is missing, ToString on the null token throws and the
		// empty catch drops the message without a view update.
		string  user = string.IsNullOrEmpty(jobject["Name"].ToString())?string.Empty:jobject["Name"].ToString();
		string user2 = string.IsNullOrEmpty(jobject["NName"].ToString())?string.Empty:jobject["NName"].ToString();
		string text = string.IsNullOrEmpty(jobject["Data"].ToString())?string.Empty:jobject["Data"].ToString();
		string time = string.IsNullOrEmpty(jobject["T"].ToString())?string.Empty:jobject["T"].ToString();


			this.View.OnUpdateView("HandleChatTrongGame",user,user2,text,time);

		} catch (Exception) {

		}

    }
	void UpVip(JObject jobject){
		// AG is added to the locally held silver cash, and the level is set to 1 without waiting
		// for any other packet. The view then gets the money update, the message text and
		// "ShowUpVip", in that order.
		long money=long.Parse( jobject["AG"].ToString() );
		AppConfig.ClientConfig.UserInfo.CASH_SILVER+=money;
        AppConfig.ClientConfig.UserInfo.LEVEL = 1;
		this.View.OnUpdateView("NhanTienTuSV", AppConfig.ClientConfig.UserInfo.UNAME,money);

		this.View.OnUpdateView("ShowMessage",AppConfig.ClientConfig.Language.GetText("popup_msg_up_vip"));
		this.View.OnUpdateView("ShowUpVip");

    }
    void ChangeBetTable(JObject jobject)
    {
        // "data" is a nested object holding M and AG; only M is passed on with "ChangeBetTable".
        JObject jData= JObject.Parse(jobject["data"].ToString());
        long TableMinMoney = long.Parse(jData["M"].ToString());
        long TableMinMoneyVip = long.Parse(jData["AG"].ToString());
        this.View.OnUpdateView("ChangeBetTable",TableMinMoney);
    }
    void JackpotOnOff(JObject jobject){
        // bool.Parse accepts "true" or "false" in any letter case; any other value throws, and
        // this handler has no catch.
        bool jackpot =bool.Parse(jobject["Status"].ToString());
        this.View.OnUpdateView("JackpotOnOff",jackpot);
    }
    void JackpotMoney(JObject jobject){
        // G is read as a long, so a jackpot value above the int range still parses.
        long money=long.Parse( jobject["G"].ToString() );

        this.View.OnUpdateView("UpdateMoneyJackpot",money);
    }
    void JackpotWin(JObject jobject){
        string name = jobject["N"].ToString();
        long moneyWin =long.Parse(jobject["M"].ToString());

        this.View.OnUpdateView("JackpotWin",name,moneyWin);
    }
    void JackpotG(JObject jobject){
        Debug.LogError("JackpotG "+jobject.ToString());
        long money = long.Parse( jobject["G"].ToString() );
        this.View.OnUpdateView("JackpotG",money);
    }
    //Buoc 2
    IEnumerator HandleGameTransport(Styx.ProtocolObject protocolObject)
    {
        // The game payload is UTF-8 JSON. A malformed payload makes JObject.Parse throw before
        // GeneralHandle runs. Dispatch finishes before the single yield.
        GameTransportPacket response = (GameTransportPacket)protocolObject;
        
        byte[] byteArr = response.gamedata;
        string data = Encoding.UTF8.GetString(byteArr);
        JObject jData = JObject.Parse(data);        

        GeneralHandle(jData);
        yield return null;
    }

    //Buoc2
    IEnumerator HandleServiceTransport(Styx.ProtocolObject protocolObject)
    {
        // Same decoding as HandleGameTransport, but the service payload goes to
        // GeneralServiceHandle.
        ServiceTransportPacket response = (ServiceTransportPacket)protocolObject;
    
        byte[] byteArr = response.servicedata;
        string data = Encoding.UTF8.GetString(byteArr);

        JObject jData = JObject.Parse(data);
        
        GeneralServiceHandle(jData);
        yield return null;
    }

    void GeneralServiceHandle(JObject jobject){
        // A packet without "evt" throws here; every service packet is logged before the switch,
        // and unknown events are logged again in the default case.
        string evt = jobject ["evt"].ToString ();
        Debug.LogError("all "+jobject);
        switch (evt) {
            //Invite
        case "ivp":
            ListInvite (jobject);
			break;
            //APP
        case "uvip":
			UpVip (jobject);
			break;

        case "jackpot":
            JackpotMoney(jobject);
            break;
        default:
            Debug.LogError("service chưa xử lý "+jobject.ToString());
			break;
        }
    }
    void GeneralHandle(JObject jobject)
    {
        // Table events are matched here; any other event string, including the jackpot and card
        // events, is switched on again by MauBinhHandler.
        string evt = jobject ["evt"].ToString ();
        switch (evt) {
            // Thong Bao
        case "0":
            ShowMessage (jobject);
            break;
        case "ctable":
        // Both of these events produce the same normal table-entry snapshot.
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
            KetThucGameRoiGameMoiThoi (jobject);
            break;
        case "chattable":
            ChatTrongGame (jobject);
            break;
        case "rjtable":
            Reconnect (jobject);
            break;
        case "am":
            NhanTienTuSV (jobject);
            break;
        case "setting":
            ChangeBetTable(jobject);
            break;
        default:
            MauBinhHandler (jobject);
        break;
        }
    }

    void Reconnect(JObject jobject)
    {
        // "data" is parsed outside the try, so a missing or malformed "data" escapes this handler.
        // Inside it, the player fields are read as in VaoBanBinhThuong, plus the cards. isXepXong
        // is the negation of A, so A false gives isXepXong true. Unlike the table-entry handlers,
        // this list is not filtered by listThangThoatBan.
        JObject jData = JObject.Parse (jobject ["data"].ToString ());
        Debug.LogError("Reconnect "+jData);
        try {
            long minMoney = long.Parse(jData["M"].ToString());
            int tableID = int.Parse(jData["Id"].ToString());
            JArray jArrPlayer = JArray.Parse(jData["ArrP"].ToString());
            List<DataPlayer> listPlayer= new List<DataPlayer>();
            for(int i=0;i<jArrPlayer.Count;i++)
            {
                DataPlayer player= new DataPlayer();
                player.displayName=jArrPlayer[i]["N"].ToString();
                player.avatarID=jArrPlayer[i]["Av"].ToString();
                player.moneyChip=long.Parse(jArrPlayer[i]["AG"].ToString());
                player.vip = int.Parse(jArrPlayer[i]["VIP"].ToString());
                player.isReady=bool.Parse(jArrPlayer[i]["isStart"].ToString());
                player.isXepXong=!bool.Parse(jArrPlayer[i]["A"].ToString());
                
                JArray jArrCards = JArray.Parse(jArrPlayer[i]["Arr"].ToString());;
                player.cards = new int[jArrCards.Count];
                for(int j=0;j<jArrCards.Count;j++)
                {
                    player.cards[j] = int.Parse(jArrCards[j].ToString());
                }
                player.isMaster=false;
                // In every snapshot parser, the first entry of ArrP is taken as the table master
                // and all others are not.
                if(i==0) player.isMaster=true;
                
                listPlayer.Add(player);
            }


            // The table id and minimum money go to the view before the player list, the same order
            // the table-entry handlers use.
            this.View.OnUpdateView("SetInfoTable",tableID,minMoney);
            this.View.OnUpdateView("HandleVaoBanReconnect", listPlayer);
        } catch (System.Exception e) {
            Debug.LogException (e);
        }
    }

    void NhanTienTuSV(JObject jobject){
         try{
            // Fields are read inside the try, so a bad N or M is logged and the view is not
            // updated.
            string name = jobject["N"].ToString();
            long money = long.Parse(jobject["M"].ToString());

            this.View.OnUpdateView("NhanTienTuSV", name, money);
         }catch(Exception e){
			  Debug.LogException (e);
         }

    }
    void ShowMessage(JObject jobject)
    {
        // For event "0", the "data" field is shown as plain message text.
        string msg = jobject ["data"].ToString ();
        this.View.OnUpdateView("ShowMessage",msg);
    }

    //Buoc3
    IEnumerator HandleLeaveTablePacket(Styx.ProtocolObject protocolObject)
    {
        // Only an OK status reaches the view, as "LeaveTable" with the table id as a string; any
        // other status is ignored.
        LeaveResponsePacket response = (LeaveResponsePacket)protocolObject;
        string tableId = response.tableid.ToString();
        switch (response.status)
        {
            case ResponseStatus.OK:
                {
                    this.View.OnUpdateView("LeaveTable", tableId);
                    break;
                }
            default:
                break;
            }
        yield return null;
    }

	[HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
	void LeaveTableRequest(params object[] param)
	{	
		// When connected, a leave packet for the configured TableID is sent. Otherwise the client
		// reconnects to the configured IP and PORT and tells the view to wait; no leave packet is
		// sent in that branch.
		if(GameControl.instance.cubeia.isConnected()){
			LeaveRequestPacket servicePacket = new LeaveRequestPacket();
			servicePacket.tableid = AppConfig.GameConfig.TableID;
            GameControl.instance.cubeia.sendPacket(servicePacket);
		}else
        {
			GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            this.View.OnUpdateView("WaitConnectToLeaveTable");
		}
	}

    void ChiaBai(JObject jobject)
    {
        // "data" is an array of card ids and T is an integer. For example data [5,12,40] with T 30
        // becomes HandleChiaBai({5,12,40}, 30).
        JArray jArrCards = JArray.Parse(jobject["data"].ToString());
        int[] arrIdCards = new int[jArrCards.Count];
        for (int i = 0; i < jArrCards.Count; i++)
        {
            arrIdCards[i] = int.Parse(jArrCards[i].ToString());
        }
		int time = int.Parse(jobject["T"].ToString());
        this.View.OnUpdateView("HandleChiaBai", arrIdCards,time);
    }

    //////////
    ///Mau Binh
    //////////
    void MauBinhHandler(JObject serviceData)
    {
        // "dc" and "cc" are accepted and do nothing, and unknown events are dropped without
        // logging. On this channel "jackpot" carries an on/off Status, not a money value.
        string evt = serviceData ["evt"].ToString ();
        switch (evt) {
        //Deal
            case "lc":
                ChiaBai(serviceData);
                break;
        case "dc":
            break;
        case "cc":
            break;
        //Xep bai xong
        case "fsc":
                XepXong(serviceData);
			break;

        case "ufsc":
                XepLai(serviceData);
                break;

        //InFo Jackpot 
        case "jackpot":
            JackpotOnOff(serviceData);
			break;
        case "jackpotG":
            JackpotG(serviceData);
            break;
        case "jackpotwin":
            Debug.LogError("jackpot win:   " + serviceData.ToString());
            JackpotWin(serviceData);
            break;
        default:
                break;
        }
    }
    ///Invite Result
    void ListInvite(JObject jobject)
    {
        // Each entry is turned back into text and parsed as its own JObject before Id, N, AG and V
        // are read. A bad value throws, and there is no catch here.
        JArray jListPlayer = JArray.Parse(jobject["data"].ToString());
        ItemInvite[] arrListPlayer = new ItemInvite[jListPlayer.Count];
        for(int i=0;i<jListPlayer.Count;i++)
        {
            JObject player = JObject.Parse(jListPlayer[i].ToString());
            arrListPlayer[i] = new ItemInvite();
            arrListPlayer[i].Id = int.Parse(player["Id"].ToString());
            arrListPlayer[i].Name = player["N"].ToString();
            arrListPlayer[i].Money = long.Parse(player["AG"].ToString());
            arrListPlayer[i].Vip = int.Parse(player["V"].ToString());

        }
        // Wrapping the array in object[] is meant to pass it as one argument instead of letting a
        // params object[] parameter spread the ItemInvite array into separate elements.
        this.View.OnUpdateView("HandleInvite", new object[] { arrListPlayer });
    }
    void VaoBanBinhThuong(JObject jobject){
        // "data" is parsed outside the try, so only errors inside the player fields are caught and
        // logged.
        JObject jData = JObject.Parse (jobject ["data"].ToString ());
        try
        {
            long minMoney=long.Parse(jData["M"].ToString());
            int tableID=int.Parse(jData["Id"].ToString());
            JArray jArrPlayer=JArray.Parse(jData["ArrP"].ToString());
            List<DataPlayer> listPlayer= new List<DataPlayer>();
            for(int i=0;i<jArrPlayer.Count;i++)
            {
                DataPlayer player= new DataPlayer();
                player.displayName=jArrPlayer[i]["N"].ToString();
                player.avatarID=jArrPlayer[i]["Av"].ToString();
                player.fId=jArrPlayer[i]["FId"].ToString();
                player.moneyChip=long.Parse(jArrPlayer[i]["AG"].ToString());
                player.vip = int.Parse(jArrPlayer[i]["VIP"].ToString());
                player.isReady=bool.Parse(jArrPlayer[i]["isStart"].ToString());
                player.isMaster=false;
                if(i==0) player.isMaster=true;
                listPlayer.Add(player);

            }
            // Players named in listThangThoatBan are removed by displayName match, then the list
            // is cleared so the names apply to one snapshot only. For example players [A,B,C] with
            // pending ["B"] gives [A,C].
            if(listThangThoatBan.Count > 0)
            {
                for(int j=0;j<listThangThoatBan.Count;j++)
                {
                    for(int k=0;k<listPlayer.Count;k++)
                    {
                        DataPlayer dp = listPlayer[k];

                        if(dp.displayName.Equals(listThangThoatBan[j]))
                        {
                            listPlayer.Remove(dp);
                        }
                    }
                }
                listThangThoatBan.Clear();
            }
                
                        
            this.View.OnUpdateView("SetInfoTable",tableID,minMoney);
            this.View.OnUpdateView("HandleVaoBanBinhThuong",listPlayer);

        } catch (Exception e) {
            Debug.LogException (e);
        }
    }
	void VaoBanDangDanh(JObject jobject){
		JObject jData = JObject.Parse (jobject ["data"].ToString ());
		try
        {
			long minMoney=long.Parse(jData["M"].ToString());
			int tableID=int.Parse(jData["Id"].ToString());
			JArray jArrPlayer=JArray.Parse(jData["ArrP"].ToString());
			List<DataPlayer> listPlayer= new List<DataPlayer>();
			for(int i=0;i<jArrPlayer.Count;i++)
            {
				DataPlayer player= new DataPlayer();
				player.displayName=jArrPlayer[i]["N"].ToString();
				player.avatarID=jArrPlayer[i]["Av"].ToString();
				player.moneyChip=long.Parse(jArrPlayer[i]["AG"].ToString());
				player.vip = int.Parse(jArrPlayer[i]["VIP"].ToString());
				player.isReady=bool.Parse(jArrPlayer[i]["isStart"].ToString());
				player.fId=jArrPlayer[i]["FId"].ToString();
                player.isMaster=false;
                if(i==0) player.isMaster=true;
				listPlayer.Add(player);
				
			}
			// With fewer than four players listed, the local user is appended from ClientConfig
			// data as not ready and not master. Two listed players give three entries with the
			// local user last; four listed players add none.
			if(jArrPlayer.Count<4)
            {
                DataPlayer player= new DataPlayer();
                player.displayName=AppConfig.ClientConfig.UserInfo.UNAME;
                player.avatarID=AppConfig.ClientConfig.UserInfo.AVATAR_ID;
                player.moneyChip=AppConfig.ClientConfig.UserInfo.CASH_SILVER;
                player.vip =AppConfig.ClientConfig.UserInfo.LEVEL;
                player.isReady=false;
                player.isMaster=false;
                listPlayer.Add(player);
            }
            // Same filtering of names in listThangThoatBan as in VaoBanBinhThuong, applied after
            // the local user has been appended.
            if(listThangThoatBan.Count > 0)
            {
                for(int j=0;j<listThangThoatBan.Count;j++)
                {
                    for(int k=0;k<listPlayer.Count;k++)
                    {
                        DataPlayer dp = listPlayer[k];

                        if(dp.displayName.Equals(listThangThoatBan[j]))
                        {
                            listPlayer.Remove(dp);
                        }
                    }
                }
                listThangThoatBan.Clear();
            }
            
			this.View.OnUpdateView("SetInfoTable",tableID,minMoney);
			this.View.OnUpdateView("HandleVaoBanDangDanh",listPlayer);
			

		} catch (Exception e) {
			Debug.LogException (e);
		}
    }
	void NguoiChoiKhacVaoBan(JObject jobject){

		// A joining player arrives as a single object directly under "data" and is never marked as
		// master.
		JObject jData = JObject.Parse (jobject ["data"].ToString ());
		DataPlayer player= new DataPlayer();
		player.displayName=jData["N"].ToString();
		player.avatarID=jData["Av"].ToString();
		player.fId=jData["FId"].ToString();
		player.moneyChip=long.Parse(jData["AG"].ToString());
		player.vip = int.Parse(jData["VIP"].ToString());
		player.isReady=bool.Parse(jData["isStart"].ToString());
        player.isMaster=false;
		this.View.OnUpdateView("HandleNguoiChoiKhacVaoBan",player);
    }
		void SanSang(JObject jobject){
		
		// The name is passed to the view as "HandleNguoiChoiSanSang".
		string name = jobject["Name"].ToString();
			this.View.OnUpdateView("HandleNguoiChoiSanSang",name);
		}
		void ChuyenChuBan(JObject jobject){

			// The name is passed to the view as "HandleChuyenChuBan".
			string name = jobject["Name"].ToString();
			this.View.OnUpdateView("HandleChuyenChuBan",name);

		}
		void BoLuot(JObject jobject){
			// N and NN are passed in that order to "HandleBoLuot"; neither dispatcher switch
			// routes an event to this method.
			string name = jobject["N"].ToString();
			string namenext = jobject["NN"].ToString();
			this.View.OnUpdateView("HandleBoLuot",name,namenext);

    }
    void XepXong(JObject jobject)
    {
        // Reached through MauBinhHandler for "fsc"; only the player's name is passed on.
        string name = jobject["Name"].ToString();
        this.View.OnUpdateView("HandleXepXong", name);
    }

    void XepLai(JObject jobject)
    {
        // Reached through MauBinhHandler for "ufsc"; only the player's name is passed on.
        string name = jobject["Name"].ToString();
        this.View.OnUpdateView("HandleXepLai", name);
    }
}
