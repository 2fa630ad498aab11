using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Phom (Ta La) melds. Card ids 1..52 run in blocks of 13 per suit (♠, ♣, ♦, ♥), each block from
/// 2 up to A: the suit is (id - 1) / 13 and the value, with A low, 1..13 (A = 1, J = 11, Q = 12,
/// K = 13). A meld (phom) is 3 or 4 cards of one value, or 3 or more consecutive values of one
/// suit (A only below 2: A-2-3 is a run, Q-K-A is not).
/// </summary>
public class AutoChooseCardTaLa
{
	public static int GetValue(int id)
	{
		int value = (id - 1) % 13 + 2;
		return value == 14 ? 1 : value;
	}

	static int GetSuit(int id)
	{
		return (id - 1) / 13;
	}

	/// <summary>The cards of the best melds in the hand, meld after meld; empty when there is none.</summary>
	public static int[] GetPhomTrenTayOneArray(int[] cards)
	{
		return BestMelds(cards).SelectMany(m => m).ToArray();
	}

	/// <summary>The best melds in the cards, one array per meld.</summary>
	public static List<int[]> GetPhomTrenTayMultiArray(int[] cards)
	{
		return BestMelds(cards);
	}

	/// <summary>
	/// The hand cards that make a meld with the discard card, leaving every card eaten earlier
	/// (anCards) a meld of its own in the rest of the hand, since one meld may hold only one eaten
	/// card. The smallest such meld is taken; null when the card cannot be eaten.
	/// </summary>
	public static int[] GetPhomAnDuoc(int[] hand, int card, int[] anCards)
	{
		int[] free = hand.Where(c => !anCards.Contains(c) && c != card).ToArray();
		foreach (int[] meld in AllMelds(free.Concat(new[] { card }).ToArray()).Where(m => m.Contains(card)).OrderBy(m => m.Length))
		{
			int[] used = meld.Where(c => c != card).ToArray();
			if (CoverEaten(anCards.ToList(), hand.Except(used).ToArray(), anCards))
				return used;
		}
		return null;
	}

	/// <summary>Whether each of the eaten cards gets its own meld, with no other eaten card in it.</summary>
	static bool CoverEaten(List<int> eaten, int[] cards, int[] allEaten)
	{
		if (eaten.Count == 0) return true;
		int first = eaten[0];
		foreach (int[] meld in AllMelds(cards).Where(m => m.Contains(first) && m.Count(allEaten.Contains) == 1))
			if (CoverEaten(eaten.Skip(1).ToList(), cards.Except(meld).ToArray(), allEaten))
				return true;
		return false;
	}

	/// <summary>Every meld the cards hold: each 3 or 4 of one value and each run of 3+ in a suit.</summary>
	static List<int[]> AllMelds(int[] cards)
	{
		List<int[]> melds = new List<int[]>();
		foreach (var same in cards.GroupBy(GetValue).Where(g => g.Count() >= 3))
		{
			int[] s = same.ToArray();
			melds.Add(s);
			if (s.Length == 4)
				for (int skip = 0; skip < 4; skip++)
					melds.Add(s.Where((c, i) => i != skip).ToArray());
		}
		foreach (var suit in cards.GroupBy(GetSuit))
		{
			int[] s = suit.OrderBy(GetValue).ToArray();
			for (int i = 0; i < s.Length; i++)
				for (int j = i + 2; j < s.Length && GetValue(s[j]) - GetValue(s[i]) == j - i; j++)
					melds.Add(s.Skip(i).Take(j - i + 1).ToArray());
		}
		return melds;
	}

	/// <summary>
	/// Disjoint melds holding the most cards; on a tie, the most points (the value sum), so the
	/// cards left over count as little as possible.
	/// </summary>
	static List<int[]> BestMelds(int[] cards)
	{
		List<int[]> best = new List<int[]>();
		Search(AllMelds(cards), 0, new List<int[]>(), ref best);
		return best;
	}

	static void Search(List<int[]> melds, int from, List<int[]> chosen, ref List<int[]> best)
	{
		if (Weight(chosen) > Weight(best)) best = new List<int[]>(chosen);
		for (int i = from; i < melds.Count; i++)
		{
			if (chosen.Any(m => m.Intersect(melds[i]).Any())) continue;
			chosen.Add(melds[i]);
			Search(melds, i + 1, chosen, ref best);
			chosen.RemoveAt(chosen.Count - 1);
		}
	}

	static int Weight(List<int[]> melds)
	{
		return melds.Sum(m => m.Length) * 1000 + melds.Sum(m => m.Sum(GetValue));
	}
}
