/*
 * Tests the room scene from the program's start through Play. LogIn reaches the lobby, and
 * EnterRoom opens the room with the two ltv rows that Play sends, 100 and 500. Each test drives
 * the room's buttons, checks the packets the client sends and the scene it loads, and most end by
 * requiring that EngineLoop caught no exceptions.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class RoomTests
{
	[Fact]
	public void BackToLobbyThenBetRowAndPlayNowJoinATable()
	{
		using var play = new Play();
		play.LogIn();
		play.EnterRoom("8005");
		play.Do("tap RoomViewScripts.OnClickBack");
		Assert.True(play.Until(() => Play.Loaded("lobby") && !Play.Loaded("room")), "back did not reach the lobby");
		play.EnterRoom("8005");
		// The 500 row is the second ltv entry sent by Play.EnterRoom.
		Assert.True(play.Until(() => play.Screen.Contains("txt_bet \"500\"")), "no bet rows");
		play.Do("toggle RoomViewScripts.tg_solo on");
		play.Do("tap ItemBetUI.ClickItemMC");
		// With tg_solo on, the tapped 100 row sends playnow with M = 100 and S = 1.
		JObject bet = play.ExpectEvt("playnow");
		Assert.Equal(100, (int)bet["M"]);
		Assert.Equal(1, (int)bet["S"]);
		// Service evt 10 carries a text that the client shows.
		play.Service(new { evt = "10", data = "Ban da day" });
		Assert.True(play.Until(() => play.Screen.Contains("Ban da day")), "no join failure message");
		play.Do("tap RoomViewScripts.OnClickPlayNow");
		Assert.Equal("8005", play.ExpectEvt("searchT")["gameid"].ToString());
		// After a FAILED join the client sends searchT again, and the OK answer then opens tlmn.
		play.Send(new { type = "JoinResponsePacket", status = "FAILED" });
		play.ExpectEvt("searchT");
		play.Send(new { type = "JoinResponsePacket", status = "OK" });
		Assert.True(play.Until(() => Play.Loaded("tlmn")), "tlmn not loaded");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ThirteenStakesAreEachListedOnce()
	{
		using var play = new Play();
		play.LogIn();
		play.Do("tap LobbyViewScript.ClickItemGame 8005 127.0.0.1");
		play.ExpectEvt("selectG");
		// Stakes 100 to 1300. The check below sorts the client's list, so order does not matter,
		// but a repeated or missing stake fails.
		play.Service(new { evt = "ltv", data = Enumerable.Range(1, 13).Select(i => new { mark = i * 100, ag = i * 1000, condition = 0, currplay = 0 }) });
		Assert.True(play.Until(() => Play.Loaded("room")), "room not loaded");
		play.Run(0.2f);
		Assert.Equal(Enumerable.Range(1, 13).Select(i => (long)i * 100), GameControl.instance.lItemBet.Select(b => b.Mark).OrderBy(m => m));
	}

	[Fact]
	public void CreateTableThenChangeBetAtIt()
	{
		using var play = new Play();
		play.LogIn();
		play.EnterRoom("8005");
		play.Do("tap RoomViewScripts.OnClickCreateTable");
		Assert.True(play.Until(() => Play.Loaded("create_table")), "create_table not loaded");
		play.Run(0.2f);
		// OK with the sliders untouched asks for the lowest stake and two seats.
		play.Do("tap CreateTableViewScript.OnClickOk");
		JObject untouched = play.Expect(p => (string)p["type"] == "CreateTableRequestPacket");
		Assert.Equal(2, (int)untouched["seats"]);
		// Mark is compared as the string value carried in the packet.
		Assert.Equal("AAAAZA==", (string)untouched["parameters"].First(x => (string)x["key"] == "Mark")["value"]);
		play.Do("tap CreateTableViewScript.OnClickAddBet");
		play.Do("tap CreateTableViewScript.OnClickAddUser");
		play.Do("tap CreateTableViewScript.OnClickOk");
		JObject create = play.Expect(p => (string)p["type"] == "CreateTableRequestPacket");
		// One AddBet and one AddUser step change Mark and raise the seats from 2 to 3.
		Assert.Equal(3, (int)create["seats"]);
		Assert.Equal("AAAB9A==", (string)create["parameters"].First(x => (string)x["key"] == "Mark")["value"]);
		play.Send(new { type = "JoinResponsePacket", status = "OK" });
		Assert.True(play.Until(() => Play.Loaded("tlmn")), "tlmn not loaded");
		play.Game(new { evt = "cctable", Name = "tester1" });
		// The settings are opened only after cctable for tester1 has set IS_MASTER.
		Assert.True(play.Until(() => AppConfig.ClientConfig.UserInfo.IS_MASTER), "not the table master");
		play.Do("tap TLMNViewScript.ClickSetting");
		Assert.True(play.Until(() => Play.Loaded("setting")), "setting not loaded");
		play.Run(0.2f);
		play.Do("tap SettingViewScript.OnClickChangeBet");
		Assert.True(play.Until(() => Play.Loaded("change_bet")), "change_bet not loaded");
		play.Run(0.2f);
		play.Do("tap PanelChangeBetViewScript.OnClickOk");
		Assert.Equal(100, (int)play.ExpectEvt("setting")["M"]);
		play.Do("tap PanelChangeBetViewScript.OnClickAddBet");
		play.Do("tap PanelChangeBetViewScript.OnClickOk");
		JObject change = play.ExpectEvt("setting");
		// OK with nothing changed keeps 100. One AddBet step gives 500 with AG 5000, the second
		// ltv row.
		Assert.Equal(500, (int)change["M"]);
		Assert.Equal(5000, (int)change["AG"]);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
