using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sam (Sam loc) rules, on the Tien Len card ids (see AutoChooseCard). Suits do not count: a play
/// beats only with a higher value. Plays are singles, pairs, triples, four of a kind and straights
/// of 3 to 10 cards; in a straight A may be low (A-2-3) or high (Q-K-A) but never both (no K-A-2).
/// Four of a kind also chops a single 2.
/// </summary>
public class AutoChooseCardSam
{
	public static List<int> CardTrenBan = new List<int>();

	public static int[] SortArrCard(int[] arr)
	{
		return AutoChooseCard.SortArrCard(arr);
	}

	/// <summary>The kind of a play and its top value: 3..15 for groups, the top of the run for straights.</summary>
	static TypeValueCard Kind(int[] cards, out int top)
	{
		int n = cards.Length;
		int[] v = cards.Select(AutoChooseCard.GetValue).OrderBy(x => x).ToArray();
		top = n > 0 ? v[n - 1] : 0;
		if (n == 0) return TypeValueCard.None;
		if (v.All(x => x == v[0]))
			return n == 1 ? TypeValueCard.Le : n == 2 ? TypeValueCard.Doi : n == 3 ? TypeValueCard.Xam : n == 4 ? TypeValueCard.TuQuy : TypeValueCard.None;
		if (n < 3 || v.Distinct().Count() != n) return TypeValueCard.None;
		// In a straight the 2 counts as 2, and A as 14 or else as 1.
		int[] high = v.Select(x => x == 15 ? 2 : x).OrderBy(x => x).ToArray();
		int[] low = high.Select(x => x == 14 ? 1 : x).OrderBy(x => x).ToArray();
		foreach (int[] run in new[] { high, low })
			if (Enumerable.Range(1, n - 1).All(i => run[i] == run[i - 1] + 1))
			{
				top = run[n - 1];
				return TypeValueCard.Sanh;
			}
		return TypeValueCard.None;
	}

	static bool CanBeat(int[] table, int[] play)
	{
		int tTop, pTop;
		TypeValueCard tt = Kind(table, out tTop), tp = Kind(play, out pTop);
		if (tp == TypeValueCard.None) return false;
		if (tt == tp && table.Length == play.Length) return pTop > tTop;
		return tp == TypeValueCard.TuQuy && tt == TypeValueCard.Le && tTop == 15;
	}

	/// <summary>
	/// The weakest play from hand that beats CardTrenBan, preferring the same kind over four of a
	/// kind; an empty array when nothing beats it or the table is empty.
	/// </summary>
	public static int[] ChooseCard(int[] hand)
	{
		int[] table = CardTrenBan.ToArray();
		if (table.Length == 0) return new int[0];
		int t;
		TypeValueCard tt = Kind(table, out t);
		Dictionary<int, int[]> byValue = SortArrCard(hand).GroupBy(AutoChooseCard.GetValue).ToDictionary(g => g.Key, g => g.ToArray());
		List<int[]> plays = new List<int[]>();
		foreach (int[] same in byValue.Values)
			for (int k = 1; k <= same.Length; k++)
				plays.Add(same.Take(k).ToArray());
		// Straight positions 1..14 stand for A, 2, 3, ..., K, A.
		for (int start = 1; start <= 12; start++)
		{
			List<int> run = new List<int>();
			for (int p = start; p <= 14 && run.Count < 10; p++)
			{
				int value = p == 1 || p == 14 ? 14 : p == 2 ? 15 : p;
				if (!byValue.ContainsKey(value) || run.Contains(byValue[value][0])) break;
				run.Add(byValue[value][0]);
				if (run.Count >= 3) plays.Add(run.ToArray());
			}
		}
		int[] best = plays.Where(p => CanBeat(table, p))
			.OrderBy(p => Kind(p, out t) == tt ? 0 : 1).ThenBy(p => { Kind(p, out t); return t; })
			.FirstOrDefault();
		return best ?? new int[0];
	}
}
