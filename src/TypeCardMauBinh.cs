using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Mau Binh hands. Card ids 1..52 run in blocks of 13 per suit (♠, ♣, ♦, ♥), each block from 2 up
/// to A: rank (id - 1) % 13 + 2 (2..14, A = 14), suit (id - 1) / 13. The 13 cards are laid out as
/// the front hand (indices 0-2), the middle hand (3-7) and the back hand (8-12).
/// </summary>
public class TypeCardMauBinh
{
	static int Rank(int id) { return (id - 1) % 13 + 2; }
	static int Suit(int id) { return (id - 1) / 13; }

	/// <summary>
	/// The type of a 3 or 5 card hand as an index into GameConfig.STR_TYPE_CARD: 0 high card,
	/// 1 pair, 2 two pair, 3 three of a kind, 4 straight, 5 flush, 6 full house, 7 four of a kind,
	/// 8 straight flush. Three cards make only 0, 1 or 3.
	/// </summary>
	public static int GetTypeCardMauBinh(int[] cards)
	{
		return (int)(Score(cards) >> 20);
	}

	/// <summary>
	/// A number that orders hands of 3 or 5 cards: the type in the high bits, then the ranks that
	/// break ties (groups first, larger groups and higher ranks first). A-2-3-4-5 is the lowest
	/// straight.
	/// </summary>
	internal static long Score(int[] cards)
	{
		List<int> ranks = cards.GroupBy(Rank).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key)
			.SelectMany(g => g.Select(c => g.Key)).ToList();
		int[] counts = cards.GroupBy(Rank).Select(g => g.Count()).OrderByDescending(c => c).ToArray();
		int type;
		if (counts[0] == 4) type = 7;
		else if (counts[0] == 3) type = counts.Length > 1 && counts[1] == 2 ? 6 : 3;
		else if (counts[0] == 2) type = counts.Length > 1 && counts[1] == 2 ? 2 : 1;
		else
		{
			bool flush = cards.Length == 5 && cards.All(c => Suit(c) == Suit(cards[0]));
			bool straight = cards.Length == 5 && ranks[0] - ranks[4] == 4;
			if (cards.Length == 5 && ranks.SequenceEqual(new[] { 14, 5, 4, 3, 2 }))
			{
				straight = true;
				ranks = new List<int> { 5, 4, 3, 2, 1 };
			}
			type = straight && flush ? 8 : flush ? 5 : straight ? 4 : 0;
		}
		long score = type;
		for (int i = 0; i < 5; i++)
			score = (score << 4) | (i < ranks.Count ? (long)ranks[i] : 0);
		return score;
	}

	/// <summary>A foul (lung): the middle hand beats the back hand, or the front hand beats the middle one.</summary>
	public static bool IsLung(int[] arr)
	{
		long front = Score(arr.Take(3).ToArray()), middle = Score(arr.Skip(3).Take(5).ToArray()), back = Score(arr.Skip(8).Take(5).ToArray());
		return front > middle || middle > back;
	}

	/// <summary>
	/// An instant win (thang trang) of the 13 cards, however they are laid out, as an index into
	/// GameConfig.STR_THANG_TRANG, or -1 for none: 5 dragon of one suit (13 ranks 2..A in one
	/// suit), 4 dragon (13 ranks 2..A), 3 all 13 cards of one colour (♠♣ black, ♦♥ red),
	/// 2 six pairs (four of a kind counts as two), 1 three flushes (3/5/5 cards of one suit each),
	/// 0 three straights (3/5/5; A-2-3 and Q-K-A count for the 3 cards). The highest one found is given.
	/// </summary>
	public static int IsThangTrang(int[] arr)
	{
		bool dragon = arr.Select(Rank).Distinct().Count() == 13;
		if (dragon && arr.All(c => Suit(c) == Suit(arr[0]))) return 5;
		if (dragon) return 4;
		if (arr.All(c => Suit(c) / 2 == Suit(arr[0]) / 2)) return 3;
		if (arr.GroupBy(Rank).Sum(g => g.Count() / 2) >= 6) return 2;
		if (ThreeHands(arr, h => h.All(c => Suit(c) == Suit(h[0])))) return 1;
		if (ThreeHands(arr, IsStraight)) return 0;
		return -1;
	}

	static bool IsStraight(int[] hand)
	{
		int[] r = hand.Select(Rank).OrderBy(x => x).ToArray();
		int[] low = r.Select(x => x == 14 ? 1 : x).OrderBy(x => x).ToArray();
		return r.Distinct().Count() == r.Length && (r[r.Length - 1] - r[0] == r.Length - 1 || low[low.Length - 1] - low[0] == low.Length - 1);
	}

	/// <summary>Whether the 13 cards split into 3, 5 and 5 cards that each pass the test.</summary>
	static bool ThreeHands(int[] arr, System.Func<int[], bool> test)
	{
		for (int mask = 0; mask < 1 << 13; mask++)
		{
			if (CountBits(mask) != 3 || !test(Pick(arr, mask))) continue;
			int[] rest = Pick(arr, ~mask & 0x1FFF);
			for (int m2 = 0; m2 < 1 << 10; m2++)
				if (CountBits(m2) == 5 && test(Pick(rest, m2)) && test(Pick(rest, ~m2 & 0x3FF)))
					return true;
		}
		return false;
	}

	static int CountBits(int m)
	{
		return System.Numerics.BitOperations.PopCount((uint)m);
	}

	static int[] Pick(int[] cards, int mask)
	{
		return cards.Where((c, i) => (mask >> i & 1) == 1).ToArray();
	}
}
