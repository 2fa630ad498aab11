/*
 * Drives the client through full tables of two dice games, 8013 on the xocdia scene and 8027 on
 * mini_dice, by feeding it scripted server packets through Play. Each check then reads the screen
 * text, the packets sent and the history widgets. Sit always comes first: it logs in, enters the
 * room, queues the first table packet and joins the scene. Bet then plays one betting round, each
 * finish packet closes a round, and Leave returns to the room. The two full-table tests also
 * require that EngineLoop recorded no exceptions.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class XocDiaMiniDiceTests
{
	/// <summary>
	/// Builds a seated player entry with name n and balance ag.
	/// </summary>
	static object P(string n, long ag) => new { N = n, Av = "1", FId = "", AG = ag, VIP = 1, isStart = false };

	/// <summary>
	/// Builds finish rows in which tester1 has balance me and result won, and bob has 20000 and 0.
	/// </summary>
	static object Result(long me, long won) => new[] { new { N = "tester1", AG = me, M = won, NW = "", MW = "" }, new { N = "bob", AG = 20000L, M = 0L, NW = "", MW = "" } };

	/// <summary>Logs in with 7000 (chips 100, 500, 1000, 5000) and joins table 7 of the game; its
	/// first packet (ctable, or vtable to watch a round in play: tester1 and bob seated) arrives
	/// before the scene has loaded and waits for it.</summary>
	static Play Sit(string gameId, string scene, string first, int vip = 1)
	{
		var play = new Play();
		play.LogIn("tester1", 7000, vip);
		play.EnterRoom(gameId);
		// The table packet is sent before JoinTable. Its M of 1000 later shows as "Mức cược 1000",
		// and its Id 7 is the table id that Leave expects.
		play.Game(new { evt = first, data = new { M = 1000, Id = 7, S = 0, T = 0, ArrP = new[] { P("tester1", 7000), P("bob", 20000) } } });
		play.Run(0.5f);
		play.JoinTable(scene);
		Assert.True(play.Until(() => play.Screen.Contains("bob") && play.Screen.Contains("Mức cược 1000")), "table not shown");
		return play;
	}

	/// <summary>Starts a round, picks the 5000 chip and taps a door (0-based); the bet it sends.</summary>
	static JObject Bet(Play play, string view, int door)
	{
		play.Game(new { evt = "startgame" });
		play.Run(3);
		// Index 3 picks the fourth chip, 5000, from the 100, 500, 1000 and 5000 that Sit's login
		// provides.
		play.Do("press " + view + ".objMucCuocs 3");
		// The door index is 0-based, and the bet sent carries it 1-based: door 0 gives N 1, and
		// door 2 gives N 3.
		play.Do("press " + view + ".objCuaCuoc " + door);
		return play.ExpectEvt("bet");
	}

	static void Leave(Play play, string view)
	{
		play.Do("tap " + view + ".OnClickBack");
		play.Do("tap MessageSystem.OnClickOK");
		// The leave request must name table 7, the Id from Sit's first packet.
		Assert.Equal(7, (int)play.Expect(p => (string)p["type"] == "LeaveRequestPacket")["tableid"]);
		play.Send(new { type = "LeaveResponsePacket", tableid = 7, status = "OK" });
		// Leaving is done only when the room is loaded and the table scene, chosen from the view
		// name, is unloaded.
		Assert.True(play.Until(() => Play.Loaded("room") && !Play.Loaded(view == "XocDiaView" ? "xocdia" : "mini_dice")), "not back in the room");
	}

	[Fact]
	public void XocDiaTableFromTheStart()
	{
		using var play = Sit("8013", "xocdia", "ctable", 0);
		play.Game(new { evt = "jtable", data = P("carol", 30000) });
		play.Game(new { evt = "vtable", data = new { } });
		play.Game(new { evt = "chattable", Name = "bob", NName = "", Data = "hello", T = "" });
		Assert.True(play.Until(() => play.Screen.Contains("carol") && play.Screen.Contains("hello")));
		for (int round = 1; round <= 5; round++)
		{
			JObject bet = Bet(play, "XocDiaView", 0);
			Assert.Equal(5000, (int)bet["M"]);
			Assert.Equal(1, (int)bet["N"]);
			play.Game(new { evt = "bet", N = "tester1", M = "5000", Num = "1" });
			play.Game(new { evt = "bet", N = "bob", M = "1000", Num = "2" });
			// The expected values come from tester1's 7000 minus the 5000 bet, which is 2.000, and
			// bob's 20000 minus 1000, which is 19.000.
			Assert.True(play.Until(() => play.Screen.Contains("\"2.000\"") && play.Screen.Contains("\"19.000\"")));
			if (round == 1)
			{
				// 5000 is above the 2000 left: no bet goes out, the dealer request after it is the next packet.
				play.Do("press XocDiaView.objCuaCuoc 0");
				play.Do("tap XocDiaView.ClickLamCai");
				Assert.Equal("dealer", (string)play.Expect(p => p["gamedata"] != null)["gamedata"]["evt"]);
				play.Game(new { evt = "dealer", data = "bob" });
				Assert.True(play.Until(() => play.Screen.Contains("bob đang làm cái")));
				play.Do("tap XocDiaView.ClickHuyCai");
				play.ExpectEvt("canceldealer");
				play.Game(new { evt = "canceldealer" });
			}
			if (round == 2)
			{
				play.Run(0.5f);
				play.Do("tap XocDiaView.OnClickHuyCuoc");
				play.ExpectEvt("unbet");
				play.Game(new { evt = "unbet", N = "tester1" });
				play.Game(new { evt = "am", N = "carol", M = 500 });
				// The unbet gives tester1 back 7.000, and carol's 30000 plus 500 shows as 30.500.
				Assert.True(play.Until(() => play.Screen.Contains("\"7.000\"") && play.Screen.Contains("\"30.500\"")));
			}
			// Round 2 wins 0 because its bet was cancelled, rounds 1, 3 and 5 win 5000, and round
			// 4 loses 5000. The result strings run from 1 to 5.
			play.Game(new { evt = "finish", data = Result(7000, round == 2 ? 0 : round % 2 == 1 ? 5000 : -5000), result = round.ToString() });
			play.Run(7);
		}
		// Results 1 and 3 count as Chẵn and results 2, 4 and 5 count as Lẻ, which gives the counts
		// 2 and 3 (see XocDiaHistoryCountsEvenAndOdd).
		Assert.Contains("Chẵn \n2", play.Screen);
		Assert.Contains("Lẻ \n3", play.Screen);
		// The history items list the newest result first.
		Assert.Equal(new[] { 5, 4, 3, 2, 1 }, Play.Find<XocDiaView>().gameObject.GetComponentsInChildren<ItemHistoryXocDia>().Select(h => h.result));
		Assert.Equal(1, (int)play.ExpectEvt("uvip")["vip"]);
		play.Service(new { evt = "uvip", AG = 5000 });
		play.Game(new { evt = "setting", data = new { M = 2000, AG = 0 } });
		play.Game(new { evt = "ltable", Name = "carol" });
		// 12.000 is the last finish balance of 7000 plus the uvip AG of 5000, and the setting
		// packet's M of 2000 becomes the shown stake.
		Assert.True(play.Until(() => play.Screen.Contains("\"12.000\"") && play.Screen.Contains("Mức cược 2000")));
		Leave(play, "XocDiaView");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MiniDiceTableFromTheStart()
	{
		// Starting with vtable seats tester1 and bob in a round already in play, at the default
		// vip of 1.
		using var play = Sit("8027", "mini_dice", "vtable");
		play.Game(new { evt = "jtable", data = P("carol", 30000) });
		play.Game(new { evt = "chattable", Name = "bob", NName = "", Data = "hello", T = "" });
		play.Game(new { evt = "dealer", data = "bob" });
		Assert.True(play.Until(() => play.Screen.Contains("carol") && play.Screen.Contains("hello")));
		for (int round = 1; round <= 2; round++)
		{
			JObject bet = Bet(play, "MiniDiceViewScript", 2);
			Assert.Equal(5000, (int)bet["M"]);
			Assert.Equal(3, (int)bet["N"]);
			play.Game(new { evt = "bet", N = "tester1", M = "5000", Num = "3" });
			play.Game(new { evt = "bet", N = "bob", M = "1000", Num = "7" });
			Assert.True(play.Until(() => play.Screen.Contains("\"2.000\"") && play.Screen.Contains("\"19.000\"")));
			if (round == 1)
			{
				// 5000 is above the 2000 left: no bet goes out, the unbet after it is the next packet.
				play.Do("press MiniDiceViewScript.objCuaCuoc 2");
				play.Do("tap MiniDiceViewScript.OnClickHuyCuoc");
				Assert.Equal("unbet", (string)play.Expect(p => p["gamedata"] != null)["gamedata"]["evt"]);
				play.Game(new { evt = "unbet", N = "tester1" });
				play.Game(new { evt = "am", N = "carol", M = 500 });
				Assert.True(play.Until(() => play.Screen.Contains("\"7.000\"") && play.Screen.Contains("\"30.500\"")));
			}
			// Round 1 is cancelled and rolls 3, 4 and 5, a sum of 12. Round 2 wins 5000 at a
			// balance of 12000 and rolls 1, 3 and 6, a sum of 10.
			play.Game(new { evt = "finish", data = Result(round == 1 ? 7000 : 12000, round == 1 ? 0 : 5000), result = round == 1 ? "3;4;5" : "1;3;6" });
			play.Run(6);
		}
		// The text labels run oldest first, 12 then 10, and the 12 is yellow while the 10 is
		// white.
		Assert.Equal(new[] { "12", "10" }, History(play).Select(t => t.text));
		Assert.Equal(new[] { Color.yellow, Color.white }, History(play).Select(t => t.color));
		// The history items run newest first, so their dice sums appear in the opposite order to
		// the labels.
		Assert.Equal(new[] { "10", "12" }, Play.Find<MiniDiceViewScript>().gameObject.GetComponentsInChildren<ItemHistoryMiniDice>().Select(h => h.ArrDicesValue().Sum().ToString()));
		play.Game(new { evt = "setting", data = new { M = 2000, AG = 0 } });
		play.Game(new { evt = "ltable", Name = "carol" });
		Assert.True(play.Until(() => play.Screen.Contains("\"12.000\"") && play.Screen.Contains("Mức cược 2000")));
		Leave(play, "MiniDiceViewScript");
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>Xóc Đĩa history: a result counts as even (Chẵn) or odd (Lẻ) by its white pieces.</summary>
	[Theory]
	[InlineData(1, "Chẵn"), InlineData(2, "Lẻ"), InlineData(3, "Chẵn"), InlineData(4, "Lẻ"), InlineData(5, "Lẻ"), InlineData(6, "Chẵn")]
	public void XocDiaHistoryCountsEvenAndOdd(int result, string side)
	{
		// Plays one round with the given result and expects that side's counter to show 1.
		using var play = Sit("8013", "xocdia", "ctable");
		play.Game(new { evt = "startgame" });
		play.Run(3);
		play.Game(new { evt = "finish", data = Result(7000, 0), result = result.ToString() });
		Assert.True(play.Until(() => play.Screen.Contains(side + " \n1")), "not counted as " + side);
	}

	/// <summary>My bets add up per door (doors 1-based from the server), others' bets don't count,
	/// my unbet clears them.</summary>
	[Theory]
	[InlineData("8013", "xocdia")]
	[InlineData("8027", "mini_dice")]
	public void BetTotalsPerDoor(string game, string scene)
	{
		using var play = Sit(game, scene, "ctable");
		play.Game(new { evt = "startgame" });
		play.Run(3);
		play.Game(new { evt = "bet", N = "tester1", M = "500", Num = "3" });
		play.Game(new { evt = "bet", N = "tester1", M = "1000;2000", Num = "3;6" });
		play.Game(new { evt = "bet", N = "bob", M = "1000", Num = "3" });
		// tester1 spends 500, 1000 and 2000 of 7000, leaving 3.500. Bob's bet changes only his own
		// balance, to 19.000.
		Assert.True(play.Until(() => play.Screen.Contains("\"19.000\"") && play.Screen.Contains("\"3.500\"")));
		// Door 3, at 0-based index 2, totals 500 plus 1000, which shows as 1.5K. Door 6, at index
		// 5, holds 2K, and bob's 1000 on door 3 is not added.
		Assert.Contains("txt_money_dat_cuoc[2] \"1.5K\"", play.Screen);
		Assert.Contains("txt_money_dat_cuoc[5] \"2K\"", play.Screen);
		Assert.Equal(2, play.Screen.Split("txt_money_dat_cuoc").Length - 1);
		play.Game(new { evt = "unbet", N = "tester1" });
		// tester1's unbet removes every per-door label and restores the balance to 7.000.
		Assert.True(play.Until(() => !play.Screen.Contains("txt_money_dat_cuoc") && play.Screen.Contains("\"7.000\"")));
	}

	/// <summary>
	/// Collects the mini-dice history labels in hierarchy order by their name prefix.
	/// </summary>
	static Text[] History(Play play) => Play.Find<MiniDiceViewScript>().gameObject.GetComponentsInChildren<Text>().Where(t => t.name.StartsWith("Text_LichSu_MiniDice")).ToArray();
}
