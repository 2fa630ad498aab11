using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tien Len (thirteen) rules. Card ids 1..52 run 3♠ 3♣ 3♦ 3♥ 4♠ ... 2♥: the value is
/// (id - 1) / 4 + 3 (3..13, 14 = A, 15 = 2) and the suit (id - 1) % 4 + 1 (1 ♠, 2 ♣, 3 ♦, 4 ♥),
/// so a higher id is always a stronger card.
/// </summary>
public class AutoChooseCard
{
	/// <summary>The play currently on the table, the one the next play has to beat.</summary>
	public static List<int> CardTrenBan = new List<int>();

	public static int GetValue(int id)
	{
		return (id - 1) / 4 + 3;
	}

	public static int GetType(int id)
	{
		return (id - 1) % 4 + 1;
	}

	/// <summary>A sorted copy, weakest card first; the array passed in is left as it was.</summary>
	public static int[] SortArrCard(int[] arr)
	{
		int[] sorted = (int[])arr.Clone();
		System.Array.Sort(sorted);
		return sorted;
	}

	public static TypeValueCard GetTypeValueCard(int[] cards)
	{
		int n = cards.Length;
		int[] v = cards.Select(GetValue).OrderBy(x => x).ToArray();
		if (n == 0) return TypeValueCard.None;
		if (n == 1) return TypeValueCard.Le;
		if (v.All(x => x == v[0]))
			return n == 2 ? TypeValueCard.Doi : n == 3 ? TypeValueCard.Xam : n == 4 ? TypeValueCard.TuQuy : TypeValueCard.None;
		// Straights and runs of pairs may not hold a 2.
		if (v[n - 1] == 15) return TypeValueCard.None;
		if (n >= 3 && Enumerable.Range(1, n - 1).All(i => v[i] == v[i - 1] + 1)) return TypeValueCard.Sanh;
		if ((n == 6 || n == 8) && Enumerable.Range(0, n / 2).All(i => v[2 * i] == v[2 * i + 1] && v[2 * i] == v[0] + i))
			return n == 6 ? TypeValueCard.BaDoiThong : TypeValueCard.BonDoiThong;
		return TypeValueCard.None;
	}

	/// <summary>
	/// Whether play beats table: the same kind and length with a higher top card, or a chop.
	/// Three pairs in a row chop a single 2; four of a kind chops a 2, a pair of 2s or three pairs
	/// in a row; four pairs in a row chop all of those and four of a kind.
	/// </summary>
	static bool CanBeat(int[] table, int[] play)
	{
		TypeValueCard tt = GetTypeValueCard(table), tp = GetTypeValueCard(play);
		if (tp == TypeValueCard.None) return false;
		if (tt == tp && table.Length == play.Length) return play.Max() > table.Max();
		bool heo = table.All(c => GetValue(c) == 15) && (tt == TypeValueCard.Le || tt == TypeValueCard.Doi);
		switch (tp)
		{
			case TypeValueCard.BaDoiThong: return heo && tt == TypeValueCard.Le;
			case TypeValueCard.TuQuy: return heo || tt == TypeValueCard.BaDoiThong;
			case TypeValueCard.BonDoiThong: return heo || tt == TypeValueCard.BaDoiThong || tt == TypeValueCard.TuQuy;
		}
		return false;
	}

	/// <summary>
	/// The weakest play from hand that beats CardTrenBan, preferring the same kind over a chop;
	/// an empty array when nothing beats it or the table is empty.
	/// </summary>
	public static int[] ChooseCard(int[] hand)
	{
		int[] table = CardTrenBan.ToArray();
		if (table.Length == 0) return new int[0];
		TypeValueCard tt = GetTypeValueCard(table);
		int[] best = Candidates(hand).Where(p => CanBeat(table, p))
			.OrderBy(p => GetTypeValueCard(p) == tt ? 0 : 1).ThenBy(p => GetTypeValueCard(p)).ThenBy(p => p.Max())
			.FirstOrDefault();
		return best ?? new int[0];
	}

	/// <summary>
	/// The plays worth trying from a hand: every single, pair, triple and four of a kind, and each
	/// straight or run of pairs built from the lowest cards below every possible top card.
	/// </summary>
	static List<int[]> Candidates(int[] hand)
	{
		List<int[]> list = new List<int[]>();
		int[] h = SortArrCard(hand);
		Dictionary<int, int[]> byValue = h.GroupBy(GetValue).ToDictionary(g => g.Key, g => g.ToArray());
		foreach (int[] same in byValue.Values)
			for (int k = 1; k <= same.Length; k++)
				list.AddRange(Subsets(same, k));
		for (int start = 3; start <= 14; start++)
		{
			List<int> low = new List<int>(), lowPairs = new List<int>();
			for (int top = start; top <= 14 && byValue.ContainsKey(top); top++)
			{
				int len = top - start + 1;
				int[] cards = byValue[top];
				if (len >= 3)
					foreach (int c in cards)
						list.Add(low.Concat(new[] { c }).ToArray());
				low.Add(cards[0]);
				if (lowPairs == null || cards.Length < 2) { lowPairs = null; continue; }
				if (len == 3 || len == 4)
					foreach (int[] pair in Subsets(cards, 2))
						list.Add(lowPairs.Concat(pair).ToArray());
				lowPairs.Add(cards[0]);
				lowPairs.Add(cards[1]);
			}
		}
		return list;
	}

	static IEnumerable<int[]> Subsets(int[] cards, int k)
	{
		if (k == 0) { yield return new int[0]; yield break; }
		for (int i = 0; i <= cards.Length - k; i++)
			foreach (int[] rest in Subsets(cards.Skip(i + 1).ToArray(), k - 1))
				yield return new[] { cards[i] }.Concat(rest).ToArray();
	}

	/// <summary>All four 2s: an instant win.</summary>
	public static bool LayRaTuQuyHai(int[] cards)
	{
		return cards.Count(c => GetValue(c) == 15) == 4;
	}

	/// <summary>Six pairs of any values (a triple holds one pair, four of a kind two): an instant win.</summary>
	public static bool LayRaSauDoi(int[] cards)
	{
		return cards.GroupBy(GetValue).Sum(g => g.Count() / 2) >= 6;
	}

	/// <summary>Five pairs of consecutive values, 2s not counted: an instant win.</summary>
	public static bool LayRaNamDoi(int[] cards)
	{
		int run = 0;
		for (int v = 3; v <= 14; v++)
		{
			run = cards.Count(c => GetValue(c) == v) >= 2 ? run + 1 : 0;
			if (run >= 5) return true;
		}
		return false;
	}

	/// <summary>Three triples: an instant win in Sam.</summary>
	public static bool LayRaBaXam(int[] cards)
	{
		return cards.GroupBy(GetValue).Count(g => g.Count() >= 3) >= 3;
	}
}
