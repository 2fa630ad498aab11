/*
 * Feeds fixed hands to the static rule helpers of AutoChooseCard and AutoChooseCardSam and checks
 * three things: the kind of a play, the weakest answer each helper suggests to the cards on the
 * table, and the instant-win tests of a dealt hand.
 */
using System.Linq;
using Xunit;

/// <summary>Tiến Lên and Sâm card rules. Ids: (value - 3) * 4 + suit, 3♠ = 1 ... 2♥ = 52, suits ♠ ♣ ♦ ♥.</summary>
public class CardRulesTlmnTests
{
	/// <summary>
	/// Ids 11, 1, 6 are 5♠ 3♠ 4♠, a run given out of order; 41, 45, 49 are K A 2, which makes no
	/// run.
	/// </summary>
	[Theory]
	[InlineData(new[] { 49 }, TypeValueCard.Le)]
	[InlineData(new[] { 1, 4 }, TypeValueCard.Doi)]
	[InlineData(new[] { 1, 2, 3 }, TypeValueCard.Xam)]
	[InlineData(new[] { 1, 2, 3, 4 }, TypeValueCard.TuQuy)]
	[InlineData(new[] { 11, 1, 6 }, TypeValueCard.Sanh)]
	[InlineData(new[] { 41, 45, 49 }, TypeValueCard.None)]
	[InlineData(new[] { 1, 2, 5, 6, 9, 10 }, TypeValueCard.BaDoiThong)]
	[InlineData(new[] { 1, 2, 5, 6, 9, 10, 13, 14 }, TypeValueCard.BonDoiThong)]
	[InlineData(new[] { 1, 5 }, TypeValueCard.None)]
	public void TienLenKindOfPlay(int[] cards, TypeValueCard kind)
	{
		Assert.Equal(kind, AutoChooseCard.GetTypeValueCard(cards));
	}

	/// <summary>
	/// Three consecutive pairs beat a single 2 but not a pair of 2s. Against 2♠, a hand holding
	/// quad 9s and 2♥ gets the single 2♥, the weaker answer.
	/// </summary>
	[Theory]
	[InlineData(new int[0], new[] { 1 }, new int[0])]
	[InlineData(new[] { 1 }, new[] { 5, 4 }, new[] { 4 })]
	[InlineData(new[] { 5, 6 }, new[] { 7, 8, 9, 10 }, new[] { 7, 8 })]
	[InlineData(new[] { 1, 6, 11 }, new[] { 2, 5, 12, 16 }, new[] { 2, 5, 12 })]
	[InlineData(new[] { 52 }, new[] { 1, 2, 49 }, new int[0])]
	[InlineData(new[] { 49 }, new[] { 1, 2, 5, 6, 9, 10 }, new[] { 1, 2, 5, 6, 9, 10 })]
	[InlineData(new[] { 49, 50 }, new[] { 1, 2, 5, 6, 9, 10 }, new int[0])]
	[InlineData(new[] { 1, 2, 5, 6, 9, 10 }, new[] { 41, 42, 43, 44 }, new[] { 41, 42, 43, 44 })]
	[InlineData(new[] { 41, 42, 43, 44 }, new[] { 1, 2, 5, 6, 9, 10, 13, 14 }, new[] { 1, 2, 5, 6, 9, 10, 13, 14 })]
	[InlineData(new[] { 49 }, new[] { 25, 26, 27, 28, 52 }, new[] { 52 })]
	public void TienLenSuggestsTheWeakestPlayThatBeatsTheTable(int[] table, int[] hand, int[] play)
	{
		// CardTrenBan is static and outlives each case, so it is emptied before this table is
		// loaded.
		AutoChooseCard.CardTrenBan.Clear();
		AutoChooseCard.CardTrenBan.AddRange(table);
		Assert.Equal(play, AutoChooseCard.ChooseCard(hand).OrderBy(c => c));
	}

	/// <summary>
	/// Sâm ignores suits, so 3♥ (4) can't beat 3♠ and 4♠ is picked; likewise 2♦ can't beat 2♥, so
	/// quad 9s answer it. A-2-3 counts as a run here and is beaten by 2-3-4.
	/// </summary>
	[Theory]
	[InlineData(new[] { 1 }, new[] { 4, 5 }, new[] { 5 })]
	[InlineData(new[] { 45, 49, 1 }, new[] { 50, 3, 8 }, new[] { 3, 8, 50 })]
	[InlineData(new[] { 33, 37, 41 }, new[] { 38, 42, 46 }, new[] { 38, 42, 46 })]
	[InlineData(new[] { 1, 5, 9 }, new[] { 41, 45, 49 }, new int[0])]
	[InlineData(new[] { 52 }, new[] { 51, 25, 26, 27, 28 }, new[] { 25, 26, 27, 28 })]
	[InlineData(new[] { 51, 52 }, new[] { 25, 26, 27, 28 }, new int[0])]
	public void SamSuggestsTheWeakestPlayThatBeatsTheTable(int[] table, int[] hand, int[] play)
	{
		AutoChooseCardSam.CardTrenBan.Clear();
		AutoChooseCardSam.CardTrenBan.AddRange(table);
		Assert.Equal(play, AutoChooseCardSam.ChooseCard(hand).OrderBy(c => c));
	}

	/// <summary>
	/// Four 3s count as two of the six pairs, and pairs of K A 2 3 4 do not make five in a row.
	/// </summary>
	[Theory]
	[InlineData("TuQuyHai", new[] { 49, 50, 51, 52, 1 }, true)]
	[InlineData("TuQuyHai", new[] { 49, 50, 51, 1, 2 }, false)]
	[InlineData("SauDoi", new[] { 1, 2, 3, 4, 9, 10, 17, 18, 25, 26, 33, 34, 41 }, true)]
	[InlineData("SauDoi", new[] { 1, 2, 3, 5, 6, 9, 10, 13, 14, 17, 18, 25, 29 }, false)]
	[InlineData("NamDoi", new[] { 1, 2, 5, 6, 9, 10, 13, 14, 17, 18, 33, 37, 41 }, true)]
	[InlineData("NamDoi", new[] { 41, 42, 45, 46, 49, 50, 1, 2, 5, 6, 33, 37, 25 }, false)]
	[InlineData("BaXam", new[] { 1, 2, 3, 5, 6, 7, 9, 10, 11, 13 }, true)]
	[InlineData("BaXam", new[] { 1, 2, 3, 5, 6, 7, 9, 10, 13, 14 }, false)]
	public void InstantWins(string rule, int[] hand, bool win)
	{
		bool got = rule == "TuQuyHai" ? AutoChooseCard.LayRaTuQuyHai(hand) : rule == "SauDoi" ? AutoChooseCard.LayRaSauDoi(hand)
			: rule == "NamDoi" ? AutoChooseCard.LayRaNamDoi(hand) : AutoChooseCard.LayRaBaXam(hand);
		Assert.Equal(win, got);
	}
}
