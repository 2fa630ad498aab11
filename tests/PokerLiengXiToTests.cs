/*
 * Drives the Poker, Liêng and Xì Tố tables through the shared Play harness, where each test logs
 * in and joins table 7 by its id. The play field links the helpers to the run that each test
 * opens. G sends a game packet and waits until every given text is on screen; Bet, Fold, Tap,
 * Raise and AllIn build on it or on Play.Do and ExpectEvt. JoinWhilePlaying sends the table view
 * before the join. Rest ends each two-round test with the same vip, chat, setting, invite and
 * leave steps. Packets are anonymous objects that Play.Send serialises, so their property names
 * are the keys sent on the wire.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Poker (8008), Liêng (8010) and Xì Tố (8003) tables from the program's start: joined
/// while a hand is on (the first packet waits for the scene), two rounds, the rest of the table
/// events, then back to the room.</summary>
public class PokerLiengXiToTests
{
	/// <summary>
	/// Each test sets this with `using var p = play = new Play()`, so the helpers reach the run
	/// through this field and the run is disposed when the test ends; until then it is null.
	/// </summary>
	Play play;

	/// <summary>
	/// A seat entry for the vtable, stable, ctable and jtable packets, holding the name, money AG,
	/// the isStart flag and the cards Arr. The other fields are fixed, and with no cards passed Arr
	/// is an empty array.
	/// </summary>
	static object P(string n, long ag, bool ready = true, params int[] cards) => new { N = n, Av = "1", FId = "0", AG = ag, VIP = 1, isStart = ready, AGC = 100, A = true, Arr = cards };
	/// <summary>
	/// One result row of a finish packet. ArrWin pads the cards with zeros and keeps the first
	/// five, so cards 40, 41 give 40, 41, 0, 0, 0, and five or more cards keep their first five.
	/// </summary>
	static object R(string n, long m, long ag, int s, params int[] cards) => new { N = n, M = m, AG = ag, ArrCard = cards, ArrWin = cards.Concat(new int[5]).Take(5), S = s };

	/// <summary>The server sends a game packet; frames run until the screen shows each text.</summary>
	void G(object data, params string[] shown)
	{
		play.Game(data);
		// On timeout the message lists the missing texts, the exceptions EngineLoop caught and the
		// whole screen. With no texts, All is true at once, so the call does little more than
		// send.
		Assert.True(play.Until(() => shown.All(play.Screen.Contains)), "not shown: " + string.Join(", ", shown) + "\n" + string.Join("\n", EngineLoop.Exceptions) + "\n" + play.Screen);
	}

	/// <summary>
	/// The server's bm packet: N bets AG, TotalAG is the pot after the bet, and NN acts next. Fold
	/// sends bd with both amounts at zero.
	/// </summary>
	void Bet(string n, string next, int ag, int total, params string[] shown) => G(new { evt = "bm", N = n, NN = next, AG = ag, TotalAG = total }, shown);
	void Fold(string n, string next, params string[] shown) => G(new { evt = "bd", N = n, NN = next, AG = 0, TotalAG = 0 }, shown);

	/// <summary>Chips of the pot have reached this player's seat.</summary>
	static bool ChipsAt(string name) => EngineLoop.RootObjects().SelectMany(r => r.GetComponentsInChildren<PlayersViewScript>()).First(p => p.GetNamePlayer() == name).GetComponentInChildren<ChipPoker>() != null;

	/// <summary>
	/// Taps a view method, then fails unless the client sends the message evt within ten seconds.
	/// </summary>
	void Tap(string view, string method, string evt) { play.Do("tap " + view + "." + method); play.ExpectEvt(evt); }

	/// <summary>Logs in at VIP 0 and joins table 7 while bob and carol play; the hand ends.</summary>
	void JoinWhilePlaying(string gameId, string scene, object vtable, object finish, params string[] shown)
	{
		// VIP 0 and 1000 money, which Rest relies on when it expects a uvip request once the hand
		// is over.
		play.LogIn("tester1", 1000, 0);
		play.EnterRoom(gameId);
		// Sent while the room is still showing. The check below passes only once the game scene
		// shows the table, its players and the bet of 100.
		play.Game(vtable);
		play.JoinTable(scene);
		Assert.True(play.Until(() => play.Screen.Contains("Bàn đang chơi") && play.Screen.Contains("carol") && play.Screen.Contains("Mức cược 100")));
		// The finish packet ends the hand that was running when tester1 sat down.
		G(finish, shown);
	}

	/// <summary>A raise above the stack: the slider stops at the stack and the bet goes all in.</summary>
	void AllIn(string view)
	{
		play.Do("tap " + view + ".ClickTo");
		// Thirty taps go past the stack, so the confirm sends ba where Raise sends bm.
		for (int i = 0; i < 30; i++) play.Do("tap " + view + ".ClickAddBetBtn");
		Tap(view, "ClickXacNhan", "ba");
	}

	/// <summary>
	/// Taps the raise slider taps times and checks that both the label and the bm message carry m.
	/// One tap gives 100 here, and two taps give 200.
	/// </summary>
	void Raise(string view, int taps, int m)
	{
		play.Do("tap " + view + ".ClickTo");
		for (int i = 0; i < taps; i++) play.Do("tap " + view + ".ClickAddBetBtn");
		Assert.Contains("\"$ " + m + "\"", play.Screen);
		play.Do("tap " + view + ".ClickXacNhan");
		Assert.Equal(m, (int)play.ExpectEvt("bm")["M"]);
	}

	/// <summary>Vip reward (paid once the hand is over), then chat, money from the server, bet change, invite, and leaving.</summary>
	void Rest(string view, string scene, object setting, string myMoney)
	{
		// The uvip request comes only after the hand is over, so the wait is 20 seconds rather
		// than the default 10.
		play.ExpectEvt("uvip", 20);
		play.Service(new { evt = "uvip", AG = 1000 });
		// myMoney is the last finish balance plus the 1000 reward, written with a dot for
		// thousands: in the Poker test 1600 + 1000 shows as 2.600.
		Assert.True(play.Until(() => play.Screen.Contains("lên VIP") && play.Screen.Contains(myMoney)));
		play.Do("tap MessageSystem.OnClickOK");
		G(new { evt = "chattable", Name = "bob", NName = "", Data = "hello", T = "" }, "hello");
		G(setting, "Mức cược 200");
		// Nothing on screen is checked for am, so it is sent without a wait.
		play.Game(new { evt = "am", N = "bob", M = 1000 });
		Tap(view, "ClickInvite", "ivp");
		// An empty invite list leads to the notice checked below.
		play.Service(new { evt = "ivp", data = new object[0] });
		Assert.True(play.Until(() => play.Screen.Contains("không có ai để mời")));
		play.Do("tap MessageSystem.OnClickOK");
		// Back asks for a confirmation first, and only OK on it sends the LeaveRequestPacket.
		play.Do("tap " + view + ".Back");
		play.Do("tap MessageSystem.OnClickOK");
		Assert.Equal(7, (int)play.Expect(p => (string)p["type"] == "LeaveRequestPacket")["tableid"]);
		play.Send(new { type = "LeaveResponsePacket", tableid = 7, status = "OK" });
		Assert.True(play.Until(() => Play.Loaded("room") && !Play.Loaded(scene)), "not back in the room");
		// EngineLoop collects the exceptions thrown during frames; an empty list means no frame of
		// the run threw.
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PokerTableTwoRoundsThenLeave()
	{
		using var p = play = new Play();
		// The board 1, 2, 3 shows as 2♠ 3♠ 4♠. The finish must show bob's 5.200 and the hand name
		// Đôi.
		JoinWhilePlaying("8008", "poker", new { evt = "vtable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 4800), P("carol", 2800) }, Arr = new[] { 1, 2, 3 } } },
			new { evt = "finish", data = new[] { R("bob", 400, 5200, 2, 40, 41), R("carol", -200, 2600, 1, 30, 31) } }, "2♠ 3♠ 4♠".Split(' ').Append("5.200").Append("Đôi").ToArray());
		// carol leaves. Neither this step nor the stable below waits, so the checks after jtable
		// cover all three packets.
		G(new { evt = "ltable", Name = "carol" });
		play.Game(new { evt = "stable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 5200), P("tester1", 1000) } } });
		G(new { evt = "jtable", data = P("dave", 3000) }, "dave");
		Assert.True(play.Until(() => !play.Screen.Contains("carol")));
		// Round 1: bob deals, tester1 small blind 100, dave big blind 200; HandStrength names the hand.
		G(new { evt = "lc", Arr = new[] { 13, 26 }, Dealer = "bob" }, "A♠", "A♣", "Đôi", "2.800");
		// bob bets 200 into a pot of 500 (100 + 200 + 200). tester1 still owes 100, so the button
		// reads Theo $100.
		Bet("bob", "tester1", 200, 500, "Theo $100");
		Tap("PokerView", "ClickTheo", "bt");
		Bet("tester1", "dave", 200, 600);
		Bet("dave", "bob", 200, 600);
		// With A♦ on the board, tester1 holds three aces, labelled Xám.
		G(new { evt = "cc", data = new[] { 39, 5, 20 } }, "A♦", "6♠", "8♣", "Xám");
		Bet("bob", "tester1", 200, 600);
		// One tap raises by 100, and the server's bm below puts tester1 at 300.
		Raise("PokerView", 1, 100);
		Bet("tester1", "dave", 300, 900, "tố");
		Fold("dave", "bob", "úp");
		Bet("bob", "tester1", 600, 1200);
		// ClickUpBai folds against bob's 600 and sends bd.
		Tap("PokerView", "ClickUpBai", "bd");
		Fold("tester1", "");
		G(new { evt = "finish", data = new[] { R("bob", 600, 5800, 3, 40, 41), R("tester1", -300, 700, 0, 13, 26), R("dave", -200, 2800, 0, 7, 8) } }, "5.800", "Thua");
		// The pot has reached bob once a ChipPoker sits under his seat view.
		Assert.True(play.Until(() => ChipsAt("bob")), "the pot did not reach the winner");
		// Four seconds of frames let the end of the hand play out before the next deal.
		play.Run(4);
		// Round 2: tester1 deals and acts first.
		G(new { evt = "lc", Arr = new[] { 13, 26 }, Dealer = "tester1" }, "Theo $200");
		// tester1's stack is 700 after round 1, so the all-in bet is 700, shown as tất tay.
		AllIn("PokerView");
		Bet("tester1", "dave", 700, 900, "tất tay");
		Bet("dave", "bob", 700, 1600);
		Fold("bob", "");
		G(new { evt = "cc", data = new[] { 39, 5, 20, 45, 50 } }, "7♥", "Q♥");
		// tester1's 700 plus the 900 won gives 1600, shown as 1.600.
		G(new { evt = "finish", data = new[] { R("tester1", 900, 1600, 4, 13, 26, 39, 50, 45), R("dave", -700, 2100, 2, 7, 8), R("bob", -200, 5600, 0, 40, 41) } }, "1.600", "Xám", "8♠", "9♠");
		Rest("PokerView", "poker", new { evt = "setting", data = new { M = 200, AG = 2000 } }, "2.600");
	}

	[Fact]
	public void PokerTableClosedDuringAHandGoesBackToTheRoom()
	{
		using var p = play = new Play();
		play.LogIn("tester1", 1000, 0);
		play.EnterRoom("8008");
		play.Game(new { evt = "stable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 5200), P("tester1", 1000) } } });
		play.JoinTable("poker");
		G(new { evt = "lc", Arr = new[] { 13, 26 }, Dealer = "bob" }, "A♠", "A♣");
		// ltable whose Name is the table id 7 closes the table scene, while ltable with a player's
		// name only clears that seat.
		play.Game(new { evt = "ltable", Name = "7" });
		Assert.True(play.Until(() => Play.Loaded("room") && !Play.Loaded("poker")), "not back in the room");
	}

	[Fact]
	public void LiengTableTwoRoundsThenLeave()
	{
		using var p = play = new Play();
		// The running hand ends with bob at 5.000 and carol at 2.600.
		JoinWhilePlaying("8010", "lieng", new { evt = "vtable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 4800), P("carol", 2800) } } },
			new { evt = "finish", data = new[] { R("bob", 200, 5000, 0, 10, 23, 36), R("carol", -200, 2600, 0, 5, 18, 30) } }, "5.000", "2.600");
		G(new { evt = "ltable", Name = "carol" });
		play.Game(new { evt = "ctable", data = new { M = 100, Id = 7, ArrP = new[] { P("tester1", 1000), P("bob", 5000) } } });
		G(new { evt = "jtable", data = P("dave", 3000) }, "dave");
		// rtable and cctable are sent with no texts to wait for.
		G(new { evt = "rtable", Name = "dave" });
		G(new { evt = "cctable", Name = "bob" });
		// Round 1: everyone antes 100; tester1 deals and acts first.
		G(new { evt = "lc", Arr = new[] { 1, 2, 3 }, Dealer = "tester1" }, "2♠", "3♠", "4♠", "theo hay tố");
		Tap("LiengView", "ClickTheo", "bt");
		Bet("tester1", "bob", 100, 300);
		Bet("bob", "dave", 300, 500, "tố");
		// dave folds. tester1 faces bob's 300 against his own 100, hence Theo $200.
		Fold("dave", "tester1", "Theo $200");
		Raise("LiengView", 2, 200);
		Bet("tester1", "bob", 300, 700);
		// tester1 gains 400 to reach 1400, and the hand names and cards show.
		G(new { evt = "finish", data = new[] { R("tester1", 400, 1400, 0, 1, 2, 3), R("bob", -300, 4700, 0, 5, 18, 30), R("dave", -100, 2900, 0, 7, 8, 9) } }, "Liêng", "7 điểm", "6♠", "6♣", "5♦");
		play.Run(4);
		// Round 2: bob deals; tester1's raise above the stack goes all in, then a fold tap sends bd.
		G(new { evt = "lc", Arr = new[] { 10, 23, 11 }, Dealer = "bob" }, "J♠", "J♣", "Q♠");
		Bet("bob", "tester1", 300, 500, "Theo $200");
		AllIn("LiengView");
		// 1400 is tester1's whole stack after round 1, so the bet shows tất tay.
		Bet("tester1", "dave", 1400, 1900, "tất tay");
		Fold("dave", "bob");
		Tap("LiengView", "ClickUpBai", "bd");
		// 1400 + 800 = 2200, shown as 2.200.
		G(new { evt = "finish", data = new[] { R("tester1", 800, 2200, 0, 10, 23, 11), R("bob", -700, 4000, 0, 5, 18, 30), R("dave", -100, 2800, 0, 7, 8, 9) } }, "Ảnh", "2.200");
		// 2200 plus the 1000 reward gives 3.200.
		Rest("LiengView", "lieng", new { evt = "setting", data = new { M = 200, AG = 2000 } }, "3.200");
	}

	[Fact]
	public void LiengJoinedWhilePlayingIsDealtTheNextHand()
	{
		using var p = play = new Play();
		JoinWhilePlaying("8010", "lieng", new { evt = "vtable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 4800), P("carol", 2800) } } },
			new { evt = "finish", data = new[] { R("bob", 200, 5000, 0, 10, 23, 36), R("carol", -200, 2600, 0, 5, 18, 30) } }, "5.000", "2.600");
		// After the running hand ends, the joined player gets cards in the next lc.
		play.Run(4);
		G(new { evt = "lc", Arr = new[] { 1, 2, 3 }, Dealer = "bob" }, "2♠", "3♠", "4♠");
	}

	/// <summary>
	/// Calls the onClick of tester1's card at index, as a tap on that card would; index 1 is the
	/// second card dealt.
	/// </summary>
	static void TapCard(int index) => Play.Find<XiToView>().listPlayersView.First(p => p.GetNamePlayer() == "tester1").CardHand.listCardHand[index].GetComponent<Button>().onClick.Invoke();

	[Fact]
	public void XiToTableTwoRoundsThenLeave()
	{
		using var p = play = new Play();
		JoinWhilePlaying("8003", "xito", new { evt = "vtable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 4800, true, 0, 2, 10), P("carol", 2800, true, 0, 3, 11) } } },
			new { evt = "finish", data = new[] { R("bob", 200, 5000, 0, 1, 2, 10, 4, 5), R("carol", -200, 2600, 0, 9, 3, 11, 12, 13) } }, "5.000", "2.600");
		// Everyone is seated as not ready, so the first start only prompts.
		play.Game(new { evt = "stable", data = new { M = 100, Id = 7, ArrP = new[] { P("bob", 5000, false), P("tester1", 1000, false), P("carol", 2600, false) } } });
		play.Run(6);
		// Starting before everyone is ready only shows a prompt.
		play.Do("tap XiToView.ClickBatDau");
		Assert.True(play.Until(() => play.Screen.Contains("Chưa phải tất cả người chơi đều sẵn sàng")));
		play.Do("tap MessageSystem.OnClickOK");
		Tap("XiToView", "ClickSanSang", "rtable");
		// Once cctable names tester1 and rtable has arrived for bob and carol, ClickBatDau sends
		// sgame instead of showing the prompt.
		play.Game(new { evt = "cctable", Name = "tester1" });
		play.Game(new { evt = "rtable", Name = "bob" });
		G(new { evt = "rtable", Name = "carol" });
		play.Run(1.5f);
		Tap("XiToView", "ClickBatDau", "sgame");
		// Round 1: two cards each, tester1 shows the 7♣, then three more streets.
		G(new { evt = "lc", data = new[] { 1, 9 } }, "7♠", "7♣", "Chọn một lá bài để lật");
		TapCard(1);
		// The second dealt card is 9, so the fc sent carries C = 9.
		Assert.Equal(9, (int)play.ExpectEvt("fc")["C"]);
		play.Game(new { evt = "fc", N = "tester1", C = 9 });
		G(new { evt = "fc", N = "bob", C = 2 }, "8♠");
		G(new { evt = "sbm", Name = "tester1" }, "theo hay tố");
		Tap("XiToView", "ClickTheo", "bt");
		Bet("tester1", "bob", 100, 300);
		Bet("bob", "carol", 300, 500, "tố");
		Fold("carol", "tester1", "Theo $200");
		Raise("XiToView", 2, 200);
		Bet("tester1", "bob", 300, 700);
		// Each dc entry deals one card to the player N.
		G(new { evt = "dc", data = new[] { new { N = "tester1", C = 10 }, new { N = "bob", C = 11 }, new { N = "carol", C = 12 } } }, "8♣", "9♣");
		G(new { evt = "dc", data = new[] { new { N = "tester1", C = 17 }, new { N = "bob", C = 4 } } }, "7♦", "10♠");
		G(new { evt = "dc", data = new[] { new { N = "tester1", C = 25 }, new { N = "bob", C = 5 } } }, "7♥", "J♠");
		Bet("bob", "tester1", 300, 700);
		AllIn("XiToView");
		// tester1's whole stack of 1000 goes in, shown as tất tay.
		Bet("tester1", "bob", 1000, 1400, "tất tay");
		Bet("bob", "", 1000, 2100);
		// 1000 + 1200 = 2200. Tứ quý and Đôi name the hands.
		G(new { evt = "finish", data = new[] { R("tester1", 1200, 2200, 0, 1, 9, 10, 17, 25), R("bob", -1000, 4000, 0, 2, 3, 11, 4, 5), R("carol", -100, 2500, 0, 6, 7, 12) } }, "Tứ quý", "Đôi", "2.200");
		// Round 2: tester1 folds.
		play.Run(10);
		Tap("XiToView", "ClickBatDau", "sgame");
		G(new { evt = "lc", data = new[] { 2, 3 } }, "8♠", "9♠");
		// The card sent in this fc is not checked.
		TapCard(0);
		play.ExpectEvt("fc");
		G(new { evt = "sbm", Name = "tester1" }, "theo hay tố");
		Tap("XiToView", "ClickUpBai", "bd");
		Fold("tester1", "bob");
		G(new { evt = "finish", data = new[] { R("tester1", -100, 2100, 0, 2, 3), R("bob", 200, 4200, 0, 4, 5), R("carol", -100, 2400, 0, 6, 7) } }, "4.200");
		// This setting packet carries M and AG at its top level, not inside data. The reward takes
		// 2100 to 3.100.
		Rest("XiToView", "xito", new { evt = "setting", M = 200, AG = 2000 }, "3.100");
	}
}
