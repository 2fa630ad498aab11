using System.Linq;
using Xunit;

/// <summary>The Phom meld rules (AutoChooseCardTaLa) and the Mau Binh hand rules (TypeCardMauBinh).</summary>
public class CardRulesTaLaMauBinhTests
{
	/// <summary>"9c 10h As" -> card ids: blocks of 13 per suit (s c d h), each from 2 up to A.</summary>
	static int[] Cards(string s) => s.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)
		.Select(c => "scdh".IndexOf(c[^1]) * 13 + "23456789TJQKA".IndexOf(c.Substring(0, c.Length - 1).Replace("10", "T")) + 1).ToArray();

	static string Names(int[] ids) => ids == null ? null : string.Join(" ", ids.Select(id => new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" }[(id - 1) % 13] + "scdh"[(id - 1) / 13]));

	[Theory]
	[InlineData("9c 9d 9h Ks", "9c 9d 9h")]              // three of a value
	[InlineData("As 2s 3s 8d", "2s 3s As")]              // A is low in a run
	[InlineData("Qs Ks As 8d", "")]                      // ...and never above K
	[InlineData("5s 6c 7s 9d", "")]                      // a run keeps to one suit
	[InlineData("4s 5s 6s 7s 7c 7d", "4s 5s 6s | 7s 7c 7d")] // most cards melded, not the longest run
	[InlineData("5s 6s 7s 7c 7d", "7s 7c 7d")]           // same count: the higher points go into the meld
	public void PhomMeldsInHand(string hand, string melds)
	{
		var found = AutoChooseCardTaLa.GetPhomTrenTayMultiArray(Cards(hand)).Select(m => Names(m.OrderBy(id => id).ToArray())).OrderBy(m => m);
		Assert.Equal(melds, string.Join(" | ", found));
		Assert.Equal(melds.Replace("| ", "").Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Length, AutoChooseCardTaLa.GetPhomTrenTayOneArray(Cards(hand)).Length);
	}

	[Theory]
	[InlineData("9c 9d Ks", "9h", "", "9c 9d")]
	[InlineData("9c Ks 2d", "9h", "", null)]
	[InlineData("9c 9d 9h", "9s", "9h", null)]           // 9h, eaten earlier, would be left without a meld
	[InlineData("9c 9d 9h 10h Jh", "9s", "9h", "9c 9d")] // ...unless it has a meld of its own
	public void PhomCardThatCanBeEaten(string hand, string card, string eaten, string expected)
	{
		int[] used = AutoChooseCardTaLa.GetPhomAnDuoc(Cards(hand), Cards(card)[0], Cards(eaten));
		Assert.Equal(expected, Names(used?.OrderBy(id => id).ToArray()));
	}

	[Theory]
	[InlineData("2h 3h 4h", 0)]                     // three cards make no straight or flush
	[InlineData("2s 7d 9c Jh Ks", 0)]
	[InlineData("9s 9d 4c 7h Ks", 1)]
	[InlineData("9s 9d 4c 4h Ks", 2)]
	[InlineData("9s 9d 9c 4h Ks", 3)]
	[InlineData("As 2d 3c 4h 5s", 4)]
	[InlineData("10s Jd Qc Kh As", 4)]
	[InlineData("2h 7h 9h Jh Kh", 5)]
	[InlineData("9s 9d 9c 4h 4s", 6)]
	[InlineData("9s 9d 9c 9h 4s", 7)]
	[InlineData("5d 6d 7d 8d 9d", 8)]
	public void MauBinhHandType(string hand, int type)
	{
		Assert.Equal(type, TypeCardMauBinh.GetTypeCardMauBinh(Cards(hand)));
	}

	[Theory]
	[InlineData("2s 7d 9c  Qs Qd 3c 4h 5s  Ks Kd 8c 8h 6s", false)]
	[InlineData("Ks Kd 9c  Qs Qd 3c 4h 5s  2s 2d 8c 8h 6s", true)]  // front pair beats the middle pair
	[InlineData("2s 7d 9c  Qs Qd 8c 8h 5s  Ks Kd 3c 4h 6s", true)]  // middle two pair beats the back pair
	[InlineData("2s 7d 9c  Qs Qd Jc 4h 5s  Qh Qc 8c 7h 6s", true)]  // equal pairs: the kickers decide
	public void MauBinhFoul(string cards, bool lung)
	{
		Assert.Equal(lung, TypeCardMauBinh.IsLung(Cards(cards)));
	}

	[Theory]
	[InlineData("2s 3s 4s 5s 6s 7s 8s 9s 10s Js Qs Ks As", 5)] // dragon of one suit
	[InlineData("2s 3d 4s 5s 6s 7s 8s 9s 10s Js Qs Ks As", 4)] // dragon
	[InlineData("2s 2c 4s 5s 6s 7s 8c 9s 10s Jc Qs Kc Kc", 3)] // all black
	[InlineData("2s 2c 3s 3c 4s 4c 5s 5c 6s 6c 7s 7c 8d", 2)] // six pairs
	[InlineData("2h 5c 9h 2s 4s 6s 9s Js 9c Kh 3c Qc 7c", 1)] // three flushes, in any order
	[InlineData("Qd 2s 3c 4s Kc 5s 6d As 5h 6h 7c 8s 9d", 0)] // three straights (Q-K-A in front)
	[InlineData("Qd 2s 3c 4s Kc 5s 6d Ad 5h 6h 7c 8s 10d", -1)]
	public void MauBinhInstantWin(string cards, int thangTrang)
	{
		Assert.Equal(thangTrang, TypeCardMauBinh.IsThangTrang(Cards(cards)));
	}
}
