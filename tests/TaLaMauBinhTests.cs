/*
 * Plays a Phom table and a Mau Binh table end to end through Play: log in at VIP 0, enter a room,
 * join table 7 by id, then alternate client taps with server packets and check what the screen
 * shows. P, Table and Result build the anonymous packet bodies that Play sends. TaLa, Hand and Tap
 * reach straight into the loaded TaLaView seats, so they only work while the tala scene is up and
 * tester1 is seated. Danh, BobTurn and Draw bundle the request and answer packets of one turn, and
 * UpVipInviteAndLeave ends both tests the same way before the rejoin.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Phom (tala) and Mau Binh (maubinh) tables, from the program's start.</summary>
public class TaLaMauBinhTests
{
	/// <summary>
	/// Builds one player entry of a table packet: ready becomes isStart, and a missing d or h
	/// becomes an empty array, so every entry carries ArrD and ArrH.
	/// </summary>
	static object P(string n, long ag, int vip = 1, bool ready = false, int[] d = null, int[][] h = null) =>
		new { N = n, Av = "1", FId = "", AG = ag, VIP = vip, isStart = ready, ArrD = d ?? new int[0], ArrH = h ?? new int[0][] };

	/// <summary>
	/// Id is fixed at 7 to match the table id typed in JoinBeforeLoad and the tableid of the join
	/// and leave packets.
	/// </summary>
	static object Table(long bet, params object[] players) => new { M = bet, Id = 7, ArrP = players };

	/// <summary>The screen as one line, without colour tags.</summary>
	static string Shown(Play play) => Regex.Replace(Regex.Replace(play.Screen, "<[^>]+>", ""), @"\s+", " ");

	/// <summary>
	/// Passes 3 as Until's second argument; on failure the assertion message carries the screen and
	/// any engine exceptions.
	/// </summary>
	static void Until(Play play, Func<bool> done) => Assert.True(play.Until(done, 3), play.Screen + string.Join("\n", EngineLoop.Exceptions));

	/// <summary>
	/// All texts must appear in the flattened screen at the same check, and Shown is recomputed on
	/// each check.
	/// </summary>
	static void Shows(Play play, params string[] texts) => Until(play, () => texts.All(Shown(play).Contains));

	/// <summary>Joins table 7 from the room; the first game packet is sent before the scene has loaded.</summary>
	static void JoinBeforeLoad(Play play, string scene, object first)
	{
		play.Do("type RoomViewScripts.inputIdTable 7");
		play.Do("tap RoomViewScripts.ClickSearchTableTheoId");
		play.Expect(p => (string)p["type"] == "JoinRequestPacket");
		play.Send(new { type = "JoinResponsePacket", tableid = 7, seat = 0, status = "OK" });
		// The first game packet follows the OK join answer at once; the assertion below shows it
		// arrived while the scene was still unloaded.
		play.Game(first);
		Assert.False(Play.Loaded(scene));
	}

	/// <summary>VIP upgrade after the second game at VIP 0, an invite, then leaving for the room.</summary>
	static void UpVipInviteAndLeave(Play play, string view, string scene, string seat)
	{
		play.ExpectEvt("uvip");
		play.Service(new { evt = "uvip", AG = 2000 });
		// seat is the caller's screen fragment for tester1's money; uvip's AG of 2000 is added
		// first, so 504.900 becomes 506.900 in Phom and 508.000 becomes 510.000 in Mau Binh.
		Shows(play, seat + " vipTxt \"V1\"");
		play.Do("tap " + view + ".ClickInvite");
		play.ExpectEvt("ivp");
		play.Service(new { evt = "ivp", data = new[] { new { Id = 3, N = "dave", AG = 9000, V = 2 } } });
		Shows(play, "dave");
		play.Do("tap " + view + ".Back");
		// Confirms the leave dialog opened by Back; the LeaveRequestPacket is only expected after
		// this.
		play.Do("tap MessageSystem.OnClickOK");
		Assert.Equal(7, (int)play.Expect(p => (string)p["type"] == "LeaveRequestPacket")["tableid"]);
		play.Send(new { type = "LeaveResponsePacket", tableid = 7, status = "OK" });
		// Waits for both conditions together: the room scene loaded and the game scene gone.
		Until(play, () => Play.Loaded("room") && !Play.Loaded(scene));
		// Rejoins so that the caller can continue with a vtable snapshot.
		play.JoinTable(scene);
	}

	/// <summary>
	/// Finds a seat by the name it shows; First throws if no seat has that name.
	/// </summary>
	static CardTaLa TaLa(string who) => Play.Find<TaLaView>().listPlayersView.First(p => p.GetNamePlayer() == who).cardTaLaManager;

	/// <summary>
	/// Ids are listed in the row's own order, which the SequenceEqual checks depend on.
	/// </summary>
	static int[] Ids(ArrayCard row) => row.listCardHand.Select(c => c.ID).ToArray();

	static int[] Hand() => TaLa("tester1").GetCardIdCardHand();

	static void Tap(params int[] ids)
	{
		// Invokes the card's Button onClick as a tap would; First throws if the id is not in
		// tester1's hand.
		foreach (int id in ids) TaLa("tester1").ArrayCardHand.listCardHand.First(c => c.ID == id).GetComponent<Button>().onClick.Invoke();
	}

	static int Danh(Play play, params int[] ids)
	{
		Tap(ids);
		play.Do("tap TaLaView.ClickDanh");
		// Returns the C of the dc event sent, so the caller can check which card actually left;
		// Danh(play, 47, 14) returns 14.
		return (int)play.ExpectEvt("dc")["C"];
	}

	/// <summary>My discard comes back, bob draws and discards (A = 1: I may eat it).</summary>
	static void BobTurn(Play play, int mine, int bobs, int a = 0)
	{
		// The server echoes my discard and passes the turn to bob, bob draws a hidden card (C =
		// 0), then discards back to tester1.
		play.Game(new { evt = "dc", N = "tester1", NN = "bob", C = mine, A = 0 });
		play.Game(new { evt = "bc", N = "bob", C = 0 });
		play.Game(new { evt = "dc", N = "bob", NN = "tester1", C = bobs, A = a });
		// Waits until bob's discard row holds his card, so the next step sees the whole turn.
		Until(play, () => Ids(TaLa("bob").ArrayCardFire).Contains(bobs));
	}

	static void Draw(Play play, int card)
	{
		play.Do("tap TaLaView.ClickBocBai");
		play.ExpectEvt("bc");
		play.Game(new { evt = "bc", N = "tester1", C = card });
		// Waits until the drawn card is in tester1's hand before the next tap.
		Until(play, () => Hand().Contains(card));
	}

	[Fact]
	public void TaLaTablePlaysTwoRoundsFromTheStart()
	{
		using var play = new Play();
		// VIP 0 makes the second finished game bring the uvip exchange in UpVipInviteAndLeave.
		play.LogIn(vip: 0);
		play.EnterRoom("8006");
		JoinBeforeLoad(play, "tala", new { evt = "ctable", data = Table(100, P("tester1", 500000, 0), P("bob", 300000)) });
		play.Game(new { evt = "jtable", data = P("carol", 200000) });
		Shows(play, "bob", "carol", "Mức cược 100");
		// Seat numbers follow the order in which players arrived: two from ctable, then carol from
		// jtable.
		Assert.Equal(new[] { 0, 1, 2 }, Play.Find<TaLaView>().listPlayersView.Select(p => p.sitNumber));
		play.Game(new { evt = "ltable", Name = "carol" });
		play.Game(new { evt = "rtable", Name = "bob" });
		// carol has left and bob is ready, so the start control with Sẵn sàng shows.
		Until(play, () => !play.Screen.Contains("carol") && play.Screen.Contains("Sẵn sàng"));
		play.Do("tap TaLaView.ClickBatDau");
		play.ExpectEvt("sgame");

		// Round 1: 5♠6♠7♠ 9♣9♦ and junk; I lead.
		play.Game(new { evt = "lc", Arr = new[] { 4, 5, 6, 21, 34, 12, 14, 42, 36, 24 }, NName = "tester1" });
		Until(play, () => Hand().Length == 10);
		Assert.Equal(12, Danh(play, 12));
		BobTurn(play, 12, 47, 1);
		// 9♥ can be eaten: the view raises the 9♣ 9♦ that meld with it.
		Assert.Equal(new[] { 21, 34 }, TaLa("tester1").GetCardChooseInHand().OrderBy(i => i));
		play.Do("tap TaLaView.ClickAnBai");
		Assert.Equal(47, (int)play.ExpectEvt("ac")["C"]);
		play.Game(new { evt = "ac", N = "tester1", C = 47 });
		// Both amounts equal the table bet of 100.
		Shows(play, "+ 100", "-100");
		// A harmless mistake: the eaten card may not be discarded, so nothing is sent.
		Tap(47);
		play.Do("tap TaLaView.ClickDanh");
		Shows(play, "Không được đánh lá bài đã ăn.");
		Assert.Equal(14, Danh(play, 47, 14));
		BobTurn(play, 14, 30);
		Draw(play, 41);
		Assert.Equal(42, Danh(play, 42));
		BobTurn(play, 42, 26);
		Draw(play, 50);
		// Three discards made: lay the melds down, grouped by AutoChooseCardTaLa.
		Tap(4, 5, 6, 21, 34, 47);
		play.Do("tap TaLaView.ClickHaBaiTuDong");
		Assert.Equal("[[21,34,47],[4,5,6]]", play.ExpectEvt("hc")["Arr"].ToString(Newtonsoft.Json.Formatting.None));
		play.Game(new { evt = "hc", N = "tester1", Arr = new[] { 4, 5, 6, 21, 34, 47 } });
		// The hand count traced: 10 dealt, minus 12, plus 47, minus 14, plus 41, minus 42, plus 50
		// gives 10, and laying down six cards leaves 4; [4,5,6] is the second group sent, so it
		// sits in row 1.
		Until(play, () => Hand().Length == 4 && Ids(TaLa("tester1").ArrayCardPhom[1]).SequenceEqual(new[] { 4, 5, 6 }));
		// Laid down by hand: the lay-down timer is stopped; with the auto toggle on, the server plays.
		play.Run(11);
		Assert.DoesNotContain(play.Server.Received.ToArray(), l => l.Contains("\"autod\""));
		play.Do("toggle TaLaView.tg_ha_bai_td on");
		play.Do("tap TaLaView.ClickHaBaiTuDong");
		Assert.Equal("autod", play.ExpectEvt("autod")["evt"].ToString());
		Tap(36);
		play.Do("tap TaLaView.ClickGuiBaiTuDong");
		Assert.Equal(36, (int)play.ExpectEvt("gc1")["Arr"][0]);
		// Event 0 carries a plain message, here the refusal of the send, shown on screen.
		play.Game(new { evt = "0", data = "Không gửi được" });
		Shows(play, "Không gửi được");
		Tap(36);
		play.Do("tap TaLaView.ClickGuiBaiTuDong");
		play.ExpectEvt("autoa");
		// Discarding 50 leaves 24, 36 and 41, the cards the finish packet lists for tester1.
		Assert.Equal(50, Danh(play, 50));
		play.Game(new { evt = "hc", N = "bob", Arr = new[] { 8, 9, 10 } });
		play.Game(new { evt = "gc", N = "bob", Arr = new[] { new { N = "tester1", Arr = new[] { 7 } } } });
		BobTurn(play, 50, 27);
		// bob's gc adds 7 to tester1's meld in row 1 beside 4, 5, 6.
		Until(play, () => Ids(TaLa("tester1").ArrayCardPhom[1]).Contains(7) && Ids(TaLa("bob").ArrayCardPhom[0]).Length == 3);
		play.Game(new { evt = "finish", data = new[] {
			new { N = "tester1", M = 300, AG = 500300, ArrCard = new[] { 24, 36, 41 }, V = 1 },
			new { N = "bob", M = -300, AG = 299700, ArrCard = new[] { 1, 2, 40, 51 }, V = 5 } } });
		Shows(play, "Nhất", "Móm", "500.300");
		play.Run(4);

		// Between rounds: money, bet change, bob hosts; then round 2, led by bob.
		play.Game(new { evt = "am", N = "tester1", M = 5000 });
		play.Game(new { evt = "setting", data = new { M = 200, AG = 2000 } });
		// 500.300 plus the am of 5000 gives the 505.300 shown.
		play.Game(new { evt = "cctable", Name = "bob" });
		play.Game(new { evt = "stable", data = Table(200, P("bob", 299700), P("tester1", 505300, 0)) });
		Shows(play, "505.300", "Mức cược 200");
		play.Do("tap TaLaView.ClickSanSang");
		play.ExpectEvt("rtable");
		play.Game(new { evt = "rtable", Name = "tester1" });
		// bob leads, so tester1 is dealt 9 cards rather than 10.
		play.Game(new { evt = "lc", Arr = new[] { 1, 14, 27, 3, 16, 29, 5, 18, 31 }, NName = "bob" });
		play.Game(new { evt = "chattable", Name = "bob", NName = "", Data = "gg", T = "" });
		Until(play, () => Hand().Length == 9 && play.Screen.Contains("gg"));
		play.Game(new { evt = "finish", data = new[] {
			new { N = "bob", M = 400, AG = 300100, ArrCard = new int[0], V = 1 },
			new { N = "tester1", M = -400, AG = 504900, ArrCard = new[] { 1, 14, 27, 3, 16, 29, 5, 18, 31 }, V = 2 } } });
		Shows(play, "Bét", "504.900");
		UpVipInviteAndLeave(play, "TaLaView", "tala", "tester1\" moneyTxt \"506.900\"");

		// Joined again, into a game in progress: discards and melds are shown, I watch.
		play.Game(new { evt = "vtable", data = Table(200, P("bob", 300100, d: new[] { 52 }), P("carol", 200000, d: new[] { 13 }, h: new[] { new[] { 40, 41, 42 } })) });
		Until(play, () => play.Screen.Contains("A♥") && Ids(TaLa("carol").ArrayCardPhom[0]).SequenceEqual(new[] { 40, 41, 42 }));
		// tester1 is not in the snapshot's ArrP, so the view is in watch mode with an empty hand.
		Assert.True(GameControl.instance.IsView && TaLa("tester1").ArrayCardHand.listCardHand.Count == 0);
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// A missing chi leaves all three hesochi at 0; the bonus values are fixed, and any wins go
	/// into ArrWin.
	/// </summary>
	static object Result(string n, long m, long ag, int[] cards, bool lung = false, int mb = 0, int[] chi = null, params object[] wins) => new {
		N = n, M = m, AG = ag, ArrCard = cards, BL = lung, MB = mb, hesochi1 = chi?[0] ?? 0, hesochi2 = chi?[1] ?? 0, hesochi3 = chi?[2] ?? 0,
		bonuschi1 = 0, bonuschi2 = 1, bonuschi3 = 3, ArrWin = wins };

	[Fact]
	public void MauBinhTablePlaysTwoRoundsFromTheStart()
	{
		using var play = new Play();
		play.LogIn(vip: 0);
		play.EnterRoom("8004");
		JoinBeforeLoad(play, "maubinh", new { evt = "ctable", data = Table(100, P("tester1", 500000, 0), P("bob", 300000)) });
		// Joining a Mau Binh table asks for the jackpot with D 0; the reply's G is shown as
		// 1.234.567.
		Assert.Equal(0, (int)play.ExpectEvt("jackpot")["D"]);
		play.Service(new { evt = "jackpot", G = 1234567 });
		play.Game(new { evt = "jtable", data = P("carol", 200000) });
		play.Game(new { evt = "rtable", Name = "bob" });
		Shows(play, "carol", "1.234.567", "Mức cược 100");
		Assert.Equal(new[] { 0, 1, 2 }, Play.Find<MauBinhViewScript>().listPlayersView.Select(p => p.sitNumber));
		// A harmless mistake: carol is not ready, so the game does not start.
		play.Do("tap MauBinhViewScript.ClickBatDau");
		Shows(play, "Chưa phải tất cả người chơi đều sẵn sàng.");
		play.Do("tap MessageSystem.OnClickOK");
		play.Game(new { evt = "rtable", Name = "carol" });
		play.Do("tap MauBinhViewScript.ClickHu");
		// ClickHu's request is matched on the evt inside gamedata; after the server's Status true
		// another jackpot event is sent.
		play.Expect(p => (string)p["gamedata"]?["evt"] == "jackpot");
		play.Game(new { evt = "jackpot", Status = true });
		play.ExpectEvt("jackpot");
		play.Do("tap MauBinhViewScript.ClickBatDau");
		play.ExpectEvt("sgame");

		// Round 1: dealt as a foul (three kings in front); arranging makes it right.
		play.Game(new { evt = "lc", data = new[] { 12, 25, 38, 8, 21, 4, 40, 32, 51, 34, 17, 23, 28 }, T = 60 });
		Shows(play, "Binh Lủng (-5)");
		play.Do("tap MauBinhViewScript.ClickXepBai");
		Shows(play, "1. Mậu Thầu", "2. Cù Lũ (+1)", "3. Tứ Quý (+3)");
		play.Do("tap MauBinhViewScript.ClickSoBai");
		// The first three ids sent are the front row, the same as the first three of tester1's
		// ArrCard in the finish packet.
		Assert.Equal(new[] { 32, 28, 40 }, play.ExpectEvt("fsc")["Arr"].Select(t => (int)t).Take(3));
		play.Game(new { evt = "fsc", Name = "tester1" });
		Shows(play, "Xếp Xong");
		play.Do("tap MauBinhViewScript.ClickXepLai");
		play.ExpectEvt("ufsc");
		play.Game(new { evt = "ufsc", Name = "tester1" });
		Until(play, () => !Shown(play).Contains("Xếp Xong"));
		play.Do("tap MauBinhViewScript.ClickSoBai");
		play.ExpectEvt("fsc");
		play.Game(new { evt = "fsc", Name = "bob" });
		play.Game(new { evt = "jackpotG", G = 500 });
		// The jackpotG amount of 500 shows as -500.
		Shows(play, "Xếp Xong", "-500");
		play.Game(new { evt = "finish", data = new[] {
			Result("tester1", 600, 500600, new[] { 32, 28, 40, 8, 21, 34, 4, 17, 12, 25, 38, 51, 23 }, chi: new[] { 1, 2, 3 }, wins: new { Name = "bob", Score = 6 }),
			Result("bob", -500, 299500, new[] { 1, 14, 27, 2, 3, 5, 6, 7, 9, 10, 11, 13, 26 }, lung: true),
			Result("carol", -100, 199900, new[] { 15, 16, 18, 19, 20, 22, 24, 29, 30, 31, 33, 35, 36 }) } });
		Shows(play, "BINH LỦNG", "+2 (+1)", "500.600");
		// Waits for the foul banner to clear before the jackpot win, so the next screen checks see
		// the later state.
		Until(play, () => !Shown(play).Contains("BINH LỦNG"));
		play.Game(new { evt = "jackpotwin", N = "carol", M = 100000 });
		Shows(play, "+ 100.000");
		play.Game(new { evt = "am", N = "tester1", M = 5000 });
		play.Game(new { evt = "setting", data = new { M = 200, AG = 2000 } });
		play.Game(new { evt = "chattable", Name = "bob", NName = "", Data = "gg", T = "" });
		// 500.600 plus the am of 5000 gives 505.600.
		Shows(play, "505.600", "Mức cược 200", "gg");

		// Round 2, bob hosts: six pairs win at once.
		play.Game(new { evt = "cctable", Name = "bob" });
		play.Game(new { evt = "stable", data = Table(200, P("bob", 299500), P("tester1", 505600, 0), P("carol", 299900)) });
		// One second of frames passes before the ready tap.
		play.Run(1);
		play.Do("tap MauBinhViewScript.ClickSanSang");
		play.ExpectEvt("rtable");
		play.Game(new { evt = "lc", data = new[] { 1, 14, 2, 15, 3, 16, 4, 17, 5, 18, 6, 19, 33 }, T = 60 });
		Shows(play, "6 Đôi (+12)");
		play.Game(new { evt = "finish", data = new[] {
			Result("tester1", 2400, 508000, new[] { 1, 14, 2, 15, 3, 16, 4, 17, 5, 18, 6, 19, 33 }, mb: 2),
			Result("bob", -1200, 298300, new[] { 7, 20, 8, 21, 9, 22, 10, 23, 11, 24, 12, 25, 13 }) } });
		Shows(play, "6 ĐÔI", "508.000");
		play.Game(new { evt = "ltable", Name = "carol" });
		Until(play, () => !play.Screen.Contains("carol"));
		// carol's seat is gone, so the rejoin snapshot below re-adds her.
		UpVipInviteAndLeave(play, "MauBinhViewScript", "maubinh", "tester1\" moneyTxt \"510.000\"");

		play.Game(new { evt = "vtable", data = Table(200, P("bob", 298300), P("carol", 200000)) });
		// tester1 is not listed in the vtable snapshot yet still appears on screen.
		Shows(play, "carol", "tester1");
		Assert.Empty(EngineLoop.Exceptions);
	}
}
