using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Tiến Lên (8005) and Sâm (8012) tables from the program's start.</summary>
public class TlmnSamTests
{
	Play play;
	static object P(string n, long ag, bool ready = false) => new { N = n, Av = "1", FId = "0", AG = ag, VIP = 1, isStart = ready };
	static object H(string n, long ag, int[] cards) => new { N = n, Av = "1", AG = ag, VIP = 1, isStart = true, Arr = cards };
	static object R(string n, long m, long ag, params int[] cards) => new { N = n, M = m, AG = ag, ArrCard = cards };

	/// <summary>The server sends a game packet; frames run until the screen shows what it changes.</summary>
	void G(object data, Func<string, bool> shown)
	{
		play.Game(data);
		Assert.True(play.Until(() => shown(play.Screen)), "not shown: " + Newtonsoft.Json.JsonConvert.SerializeObject(data) + "\n" + string.Join("\n", EngineLoop.Exceptions));
	}

	/// <summary>Joins table 7; the first table packet comes before the game scene has loaded.</summary>
	void Join(string gameId, string scene, object first, string shown)
	{
		play.LogIn("tester1", 500000, vip: 0);
		play.EnterRoom(gameId);
		play.Do("type RoomViewScripts.inputIdTable 7");
		play.Do("tap RoomViewScripts.ClickSearchTableTheoId");
		play.Expect(p => (string)p["type"] == "JoinRequestPacket");
		play.Send(new { type = "JoinResponsePacket", tableid = 7, seat = 0, status = "OK" });
		Assert.False(Play.Loaded(scene));
		G(first, s => s.Contains(shown));
	}

	static PlayersViewScript Seat(List<PlayersViewScript> seats, string name) => seats.First(p => p.GetNamePlayer() == name);

	static void TapCard(PlayersViewScript me, int id) => me.CardHand.GetCardbyIDCard(id).GetComponent<Button>().onClick.Invoke();

	int[] Sent(string evt) => play.ExpectEvt(evt)["Arr"].ToObject<int[]>();

	[Fact]
	public void TheHostStartsTheFirstGame()
	{
		using var p = play = new Play();
		Join("8005", "tlmn", new { evt = "ctable", data = new { M = 100, Id = 7, ArrP = new[] { P("tester1", 500000), P("bob", 300000, true) } } }, "bob");
		play.Do("tap TLMNViewScript.ClickBatDau");
		play.ExpectEvt("sgame");
	}

	[Fact]
	public void TienLenTableTwoRoundsThenLeave()
	{
		using var p = play = new Play();
		// Joined while bob and carol play: their hands lie face down, tester1 waits.
		Join("8005", "tlmn", new { evt = "vtable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 300000), P("carol", 200000) } } }, "carol");
		var seats = TLMNViewScript.instance.listPlayersView;
		Assert.Contains("ID 7", play.Screen);
		Assert.Contains("Mức cược 100", play.Screen);
		Assert.Equal(new[] { 2, 0, 3 }, new[] { "bob", "tester1", "carol" }.Select(n => Seat(seats, n).sitNumber));
		Assert.Equal(13, Seat(seats, "carol").CardHand.GetSizeOfListCardHand());
		G(new { evt = "finish", data = new[] { R("bob", 1300, 301300, new int[0]), R("carol", -1300, 198700, 2, 3) } }, s => s.Contains("301.300") && s.Contains("198.700"));
		play.Run(3.5f);
		play.Do("tap TLMNViewScript.ClickSanSang");
		play.ExpectEvt("rtable");
		G(new { evt = "rtable", Name = "tester1" }, s => Seat(seats, "tester1").isPlaying);
		G(new { evt = "rtable", Name = "carol" }, s => Seat(seats, "carol").isPlaying);

		// Round 1: tester1 leads; a play with no card chosen is refused before anything is sent.
		var me = Seat(seats, "tester1");
		G(new { evt = "lc", Arr = new[] { 48, 1, 5, 9, 13, 14, 17, 21, 25, 29, 30, 33, 45 }, NName = "tester1" }, s => s.Contains("A♥") && s.Contains("3♠"));
		play.Do("tap TLMNViewScript.ClickDanh");
		Assert.True(play.Until(() => play.Screen.Contains("Chưa chọn bài")));
		TapCard(me, 1);
		play.Do("tap TLMNViewScript.ClickDanh");
		Assert.Equal(new[] { 1 }, Sent("dc"));
		G(new { evt = "dc", N = "tester1", NN = "carol", Arr = new[] { 1 } }, s => me.CardHand.GetSizeOfListCardHand() == 12);
		play.Game(new { evt = "dc", N = "carol", NN = "bob", Arr = new[] { 10 } });
		// bob's 7♥ is beaten by the weakest single that beats it, 8♠, raised for tester1.
		G(new { evt = "dc", N = "bob", NN = "tester1", Arr = new[] { 20 } }, s => s.Contains("7♥") && me.CardHand.GetCardbyIDCard(21).IsChoose);
		play.Do("tap TLMNViewScript.ClickDanh");
		Assert.Equal(new[] { 21 }, Sent("dc"));
		play.Game(new { evt = "dc", N = "tester1", NN = "carol", Arr = new[] { 21 } });
		play.Game(new { evt = "dc", N = "carol", NN = "bob", Arr = new[] { 52 } });
		// Nothing in hand beats carol's 2♥: the turn passes by itself after 5 seconds.
		G(new { evt = "cc", N = "bob", NN = "tester1" }, s => s.Contains("2♥"));
		play.ExpectEvt("cc");
		play.Game(new { evt = "cc", N = "tester1", NN = "bob" });
		G(new { evt = "cc", N = "bob", NN = "carol" }, s => !s.Contains("2♥"));
		G(new { evt = "finish", data = new[] { R("tester1", -1300, 498700, 5, 9), R("carol", 2600, 202600), R("bob", -1300, 300000, 2) } }, s => s.Contains("498.700") && s.Contains("+2.600"));

		// Round 2: bob leaves, tester1 becomes host; starting before dave is ready is refused.
		G(new { evt = "ltable", Name = "bob" }, s => !s.Contains("bob"));
		// A table snapshot that still lists bob leaves him out; carol, listed first, hosts.
		G(new { evt = "stable", data = new { M = 100, Id = 7, ArrP = new[] { P("carol", 202600), P("tester1", 498700), P("bob", 300000) } } }, s => Seat(seats, "carol").isMaster && !me.isMaster);
		Assert.DoesNotContain("bob", play.Screen);
		G(new { evt = "cctable", Name = "tester1" }, s => me.isMaster);
		G(new { evt = "jtable", data = P("dave", 100000) }, s => s.Contains("dave"));
		play.Run(3.5f);
		play.Do("tap TLMNViewScript.ClickBatDau");
		Assert.Contains("Chưa phải tất cả người chơi đều sẵn sàng.", play.Screen);
		play.Do("tap MessageSystem.OnClickOK");
		G(new { evt = "rtable", Name = "dave" }, s => Seat(seats, "dave").isPlaying);
		play.Do("tap TLMNViewScript.ClickBatDau");
		play.ExpectEvt("sgame");
		G(new { evt = "lc", Arr = new[] { 25, 26, 27, 28, 2, 6, 10, 14, 18, 22, 34, 38, 42 }, NName = "carol" }, s => s.Contains("9♥"));
		// carol's 2♠ is chopped by four 9s, suggested to tester1: 2 × bet moves from carol.
		G(new { evt = "dc", N = "carol", NN = "tester1", Arr = new[] { 49 } }, s => s.Contains("2♠") && me.CardHand.GetCardbyIDCard(28).IsChoose);
		play.Do("tap TLMNViewScript.ClickDanh");
		Assert.Equal(new[] { 25, 26, 27, 28 }, Sent("dc"));
		G(new { evt = "dc", N = "tester1", NN = "dave", Arr = new[] { 25, 26, 27, 28 } }, s => s.Contains("+ 200") && s.Contains("202.400"));
		G(new { evt = "finish", data = new[] { R("tester1", 5000, 503700), R("carol", -2500, 200100, 3), R("dave", -2500, 97500, 4) } }, s => s.Contains("503.700"));
		// The second game of a player without VIP asks for it.
		play.ExpectEvt("uvip");
		play.Service(new { evt = "uvip", AG = 1000 });
		Assert.True(play.Until(() => play.Screen.Contains("504.700") && play.Screen.Contains("Chúc mừng! Bạn đã được lên VIP.")));
		play.Do("tap MessageSystem.OnClickOK");

		// Between games: money from the server, chat, a new bet, an invite.
		G(new { evt = "am", N = "dave", M = 500 }, s => s.Contains("98.000"));
		G(new { evt = "chattable", Name = "dave", NName = "", Data = "hello", T = "" }, s => s.Contains("hello"));
		G(new { evt = "setting", data = new { M = 500, AG = 0 } }, s => s.Contains("Mức cược 500"));
		play.Do("tap TLMNViewScript.ClickInvite");
		Assert.Equal("0", play.ExpectEvt("ivp")["T"].ToString());
		play.Service(new { evt = "ivp", data = new object[0] });
		Assert.True(play.Until(() => play.Screen.Contains("Hiện không có ai để mời.")));
		play.Do("tap MessageSystem.OnClickOK");

		// Leaving: asked, confirmed, LeaveRequestPacket; the answer takes the player back to the room.
		play.Do("tap TLMNViewScript.Back");
		play.Do("tap MessageSystem.OnClickOK");
		Assert.Equal(7, (int)play.Expect(x => (string)x["type"] == "LeaveRequestPacket")["tableid"]);
		play.Send(new { type = "LeaveResponsePacket", tableid = 7, status = "OK" });
		Assert.True(play.Until(() => Play.Loaded("room") && !Play.Loaded("tlmn")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SamTableTwoRoundsThenLeave()
	{
		using var p = play = new Play();
		// tester1 hosts; bob is ready, carol joins not ready: starting is refused until she is.
		Join("8012", "sam", new { evt = "ctable", data = new { M = 100, Id = 7, ArrP = new[] { P("tester1", 500000), P("bob", 300000, true) } } }, "bob");
		var seats = SamView.instance.listPlayersView;
		var me = Seat(seats, "tester1");
		G(new { evt = "jtable", data = P("carol", 200000) }, s => s.Contains("carol"));
		Assert.Equal(new[] { 0, 1, 2 }, new[] { "tester1", "bob", "carol" }.Select(n => Seat(seats, n).sitNumber));
		play.Do("tap SamView.ClickBatDau");
		Assert.Contains("Chưa phải tất cả người chơi đều sẵn sàng.", play.Screen);
		play.Do("tap MessageSystem.OnClickOK");
		G(new { evt = "rtable", Name = "carol" }, s => Seat(seats, "carol").isPlaying);
		play.Do("tap SamView.ClickBatDau");
		play.ExpectEvt("sgame");

		// Round 1: 10 cards each, tester1 calls Sâm, bob does not; tester1 leads a straight.
		G(new { evt = "lc", Arr = new[] { 49, 1, 6, 11, 16, 17, 22, 29, 41, 45 } }, s => s.Contains("2♠") && s.Contains("\"10\""));
		play.Do("tap SamView.ClickBaoSam");
		Assert.Equal(2, (int)play.ExpectEvt("asam")["sam"]);
		G(new { evt = "asam", N = "tester1", sam = 2 }, s => s.Contains("Báo Sâm"));
		G(new { evt = "asam", N = "bob", sam = 1 }, s => s.Contains("Không báo Sâm"));
		G(new { evt = "sdc", N = "tester1", sam = 1 }, s => !s.Contains("Không báo Sâm"));
		foreach (int id in new[] { 1, 6, 11 }) TapCard(me, id);
		play.Do("tap SamView.ClickDanh");
		Assert.Equal(new[] { 1, 6, 11 }, Sent("dc"));
		G(new { evt = "dc", N = "tester1", NN = "bob", Arr = new[] { 1, 6, 11 } }, s => me.CardHand.GetSizeOfListCardHand() == 7);
		// bob's 4-5-6 is beaten by tester1's weakest higher straight, 6-7-8, raised for him.
		G(new { evt = "dc", N = "bob", NN = "tester1", Arr = new[] { 5, 9, 14 } }, s => s.Contains("\"7\"") && me.CardHand.GetCardbyIDCard(22).IsChoose);
		play.Do("tap SamView.ClickDanh");
		Assert.Equal(new[] { 16, 17, 22 }, Sent("dc"));
		G(new { evt = "dc", N = "tester1", NN = "bob", Arr = new[] { 16, 17, 22 } }, s => s.Contains("8♣"));
		G(new { evt = "dc", N = "bob", NN = "carol", Arr = new[] { 32, 36, 40 } }, s => s.Contains("Q♥") && s.Contains("\"4\""));
		G(new { evt = "cc", N = "carol", NN = "tester1" }, s => s.Contains("Bỏ Lượt"));
		play.Do("tap SamView.ClickBoLuot");
		play.ExpectEvt("cc");
		G(new { evt = "finish", data = new[] { R("tester1", -2000, 498000, 29, 41, 45, 49), R("bob", 3000, 303000), R("carol", -1000, 199000, 2) } }, s => s.Contains("498.000") && s.Contains("+3.000"));

		// Round 2: bob leads a 2, tester1's four 9s chop it: 5 × bet for a red 2.
		play.Run(3.5f);
		play.Do("tap SamView.ClickBatDau");
		play.ExpectEvt("sgame");
		int[] hand = { 25, 26, 27, 28, 2, 7, 12, 30, 35, 39 };
		G(new { evt = "lc", Arr = hand }, s => s.Contains("9♥"));
		TapCard(me, 2);
		Assert.True(me.CardHand.GetCardbyIDCard(2).IsChoose);
		play.Do("tap SamView.ClickKhongSam");
		Assert.Equal(1, (int)play.ExpectEvt("asam")["sam"]);
		G(new { evt = "asam", N = "tester1", sam = 1 }, s => s.Contains("Không báo Sâm"));
		// A reconnect snapshot puts back the hands, the money and whose turn it is.
		G(new { evt = "rjtable", data = new { M = 100, Id = 7, LC = new int[0], CN = "bob", ArrP = new[] { H("tester1", 498000, hand), H("bob", 303000, new int[10]), H("carol", 198000, new int[10]) } } }, s => s.Contains("198.000"));
		G(new { evt = "sdc", N = "bob", sam = 0 }, s => !s.Contains("Không báo Sâm"));
		G(new { evt = "dc", N = "bob", NN = "tester1", Arr = new[] { 52 } }, s => s.Contains("2♥") && me.CardHand.GetCardbyIDCard(28).IsChoose);
		play.Do("tap SamView.ClickDanh");
		Assert.Equal(new[] { 25, 26, 27, 28 }, Sent("dc"));
		G(new { evt = "dc", N = "tester1", NN = "carol", Arr = new[] { 25, 26, 27, 28 } }, s => s.Contains("+ 500") && s.Contains("302.500"));
		G(new { evt = "finish", data = new[] { R("tester1", 4000, 502000), R("bob", -2000, 301000, 3), R("carol", -2000, 197000, 4) } }, s => s.Contains("502.000"));
		play.ExpectEvt("uvip");
		play.Service(new { evt = "uvip", AG = 1000 });
		Assert.True(play.Until(() => play.Screen.Contains("503.000") && play.Screen.Contains("Chúc mừng! Bạn đã được lên VIP.")));
		play.Do("tap MessageSystem.OnClickOK");

		// Between games: a server message, money, chat, a new bet, an invite, carol leaves.
		G(new { evt = "0", data = "Bàn sắp đóng" }, s => s.Contains("Bàn sắp đóng"));
		G(new { evt = "am", N = "bob", M = 500 }, s => s.Contains("301.500"));
		G(new { evt = "chattable", Name = "bob", NName = "", Data = "hi all", T = "" }, s => s.Contains("hi all"));
		G(new { evt = "setting", data = new { M = 500, AG = 0 } }, s => s.Contains("Mức cược 500"));
		play.Do("tap SamView.ClickInvite");
		Assert.Equal("500", play.ExpectEvt("ivp")["AG"].ToString());
		G(new { evt = "ltable", Name = "carol" }, s => !s.Contains("carol"));
		G(new { evt = "cctable", Name = "bob" }, s => Seat(seats, "bob").isMaster);

		play.Do("tap SamView.Back");
		play.Do("tap MessageSystem.OnClickOK");
		Assert.Equal(7, (int)play.Expect(x => (string)x["type"] == "LeaveRequestPacket")["tableid"]);
		play.Send(new { type = "LeaveResponsePacket", tableid = 7, status = "OK" });
		Assert.True(play.Until(() => Play.Loaded("room") && !Play.Loaded("sam")));
		Assert.Empty(EngineLoop.Exceptions);
	}
}
