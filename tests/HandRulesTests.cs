using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The hand names and strengths of Poker (HandStrength), Liêng (TypeCardLieng) and Xì Tố
/// (TypeCardXiTo), with the program's own texts (the program is started for its language).</summary>
public class HandRulesTests
{
	static string T(string key) => AppConfig.ClientConfig.Language.GetText(key);

	static Play Started()
	{
		var play = new Play();
		Assert.True(play.Until(() => GameControl.instance.isLoadedConfig));
		return play;
	}

	[Fact]
	public void HandStrengthNamesAndGradesEachStreet()
	{
		using var play = Started();
		EngineLoop.PrefabTable["HandStrength"] = go => go.AddComponent<HandStrength>();
		var hs = EngineLoop.GetPrefab("HandStrength").GetComponent<HandStrength>();
		Text shown = hs.GetComponentsInChildren<Text>(true).First(t => t.name == "handStrengthTxt");
		// Poker ids: rank (id - 1) % 13 + 2 (2..A), suit (id - 1) / 13.
		var cases = new (int[] hand, int[] board, int score, string name)[]
		{
			(new[] { 13, 26 }, new int[0], 8, "poker_doi"),                      // A A before the flop
			(new[] { 1, 14 }, new int[0], 2, "poker_doi"),                       // 2 2
			(new[] { 12, 13 }, new int[0], 8, "poker_mauthau"),                  // A K suited
			(new[] { 12, 26 }, new int[0], 7, "poker_mauthau"),                  // A K offsuit
			(new[] { 1, 19 }, new int[0], 1, "poker_mauthau"),                   // 2 7 offsuit
			(new[] { 13, 26 }, new[] { 39, 5, 20 }, 5, "poker_xam"),             // trips with both hole cards
			(new[] { 2, 17 }, new[] { 38, 51, 8 }, 1, "poker_doi"),              // the pair is the board's only
			(new[] { 13, 26 }, new[] { 39, 52, 5, 18 }, 7, "poker_tu_quy"),      // quads beat the pair beside them
			(new[] { 1, 5 }, new[] { 7, 9, 12, 20, 40 }, 5, "poker_thung"),      // river flush with a hole card
			(new[] { 13, 26 }, new[] { 39, 5, 18, 31, 9 }, 6, "poker_cu_lu"),    // two trips make a full house
			(new[] { 6, 7 }, new int[0], 4, "poker_mauthau"),                    // 7 8 suited
			(new[] { 13, 14 }, new[] { 28, 42, 4 }, 6, "poker_sanh"),            // A 2 3 4 5: the ace counts low
			(new[] { 7, 21 }, new[] { 30, 44, 6, 33 }, 6, "poker_sanh"),         // 5 to 9 with an 8 in hand and on the board
			(new[] { 3, 17 }, new[] { 5, 19, 33, 47, 25 }, 5, "poker_sanh"),     // six in a row, 4 to 9
			(new[] { 1, 8 }, new[] { 4, 5, 12, 45, 33 }, 5, "poker_thung"),      // a spade flush and a straight of mixed suits
			(new[] { 8, 9 }, new[] { 10, 11, 12, 25, 36 }, 7, "poker_sanh_dong_chat"), // 9 to K of spades, a second K and J
		};
		foreach (var c in cases)
		{
			hs.Reset();
			foreach (int id in c.hand) hs.AddCardHand(id);
			foreach (int id in c.board) hs.AddComunityCard(id);
			int score = c.board.Length == 0 ? hs.GetScorePreFlopTurn() : c.board.Length == 3 ? hs.GetScoreFlopTurn() : c.board.Length == 4 ? hs.GetScoreRoundTurn() : hs.GetScoreRiverTurn();
			Assert.Equal((c.score, T(c.name)), (score, shown.text));
		}
	}

	[Fact]
	public void LiengNamesTheHand()
	{
		using var play = Started();
		// Liêng ids: rank (id - 1) % 13 + 2 with the ace as 1.
		Assert.Equal(T("lieng_sap"), TypeCardLieng.GetWinType(new[] { 12, 25, 38 }));    // K K K
		Assert.Equal(T("lieng_lieng"), TypeCardLieng.GetWinType(new[] { 10, 24, 38 }));  // J Q K
		Assert.Equal(T("lieng_lieng"), TypeCardLieng.GetWinType(new[] { 13, 1, 2 }));    // A 2 3
		Assert.Equal(T("lieng_lieng"), TypeCardLieng.GetWinType(new[] { 11, 12, 13 }));  // Q K A
		Assert.Equal(T("lieng_di"), TypeCardLieng.GetWinType(new[] { 10, 23, 11 }));     // J J Q
		Assert.Equal("6" + T("lieng_diem"), TypeCardLieng.GetWinType(new[] { 12, 5, 9 })); // K 6 10: faces count 0
		Assert.Equal("7" + T("lieng_diem"), TypeCardLieng.GetWinType(new[] { 13, 5, 9 })); // A 6 10: the ace counts 1
		Assert.Equal(T("lieng_win"), TypeCardLieng.GetWinType(new[] { 0, 5, 9 }));       // hidden cards
	}

	[Fact]
	public void XiToNamesTheHand()
	{
		using var play = Started();
		// Xì Tố ids: rank (id - 1) % 8 + 7 (7..A), suit (id - 1) / 8.
		var cases = new (int[] cards, string name)[]
		{
			(new[] { 1, 9, 17, 25, 2 }, "poker_tu_quy"),
			(new[] { 1, 9, 17, 2, 10 }, "poker_cu_lu"),
			(new[] { 1, 9, 17, 2, 3 }, "poker_xam"),
			(new[] { 1, 9, 2, 10, 3 }, "poker_thu"),
			(new[] { 1, 9, 2, 3, 4 }, "poker_doi"),
			(new[] { 4, 5, 6, 7, 8 }, "poker_thung_pha_sanh"),  // 10 J Q K A of one suit
			(new[] { 1, 2, 3, 4, 5 }, "poker_sanh_dong_chat"),
			(new[] { 1, 2, 3, 4, 6 }, "poker_thung"),
			(new[] { 4, 13, 6, 7, 8 }, "poker_sanh"),           // 10 J Q K A of two suits
			(new[] { 1, 10, 3, 4, 6 }, "poker_mauthau"),
		};
		foreach (var c in cases)
			Assert.Equal(T(c.name), new TypeCardXiTo().GetWinTypeXiTo(c.cards));
		Assert.Equal("", new TypeCardXiTo().GetWinTypeXiTo(new[] { 1, 9, 17, 25 }));
		Assert.Equal("", new TypeCardXiTo().GetWinTypeXiTo(new[] { 0, 9, 17, 25, 2 }));
	}
}
