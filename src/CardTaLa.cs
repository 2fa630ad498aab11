using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A Ta La (Phom) player's cards: the hand, the discard pile and up to three laid melds, each a
/// row (ArrayCard) under this object. Card ids as in AutoChooseCardTaLa.
/// </summary>
public class CardTaLa : MonoBehaviour
{
	ArrayCard hand, fire;
	ArrayCard[] phom;
	int numEaten;

	public ArrayCard ArrayCardHand { get { Setup(); return hand; } }
	public ArrayCard ArrayCardFire { get { Setup(); return fire; } }
	public ArrayCard[] ArrayCardPhom { get { Setup(); return phom; } }

	void Setup()
	{
		if (hand != null) return;
		hand = Row("hand", false);
		fire = Row("fire", true);
		phom = new[] { Row("phom1", true), Row("phom2", true), Row("phom3", true) };
	}

	ArrayCard Row(string rowName, bool small)
	{
		GameObject obj = new GameObject(rowName);
		obj.transform.SetParent(transform, false);
		ArrayCard row = obj.AddComponent<ArrayCard>();
		row.isSmall = small;
		row.MaxWidth = small ? 200f : 600f;
		return row;
	}

	IEnumerable<ArrayCard> AllRows()
	{
		return new[] { ArrayCardHand, ArrayCardFire }.Concat(ArrayCardPhom);
	}

	/// <summary>Empties every row; only the own hand (isMe) takes taps.</summary>
	public void Init(bool isMe)
	{
		SetActiveCardHand();
		ArrayCardHand.isSmall = !isMe;
		ArrayCardHand.isTouched = isMe;
		ArrayCardHand.SetTouchCardHand(isMe);
	}

	/// <summary>Shows the discards and the laid melds of a game joined while it runs.</summary>
	public void InitDangDanh(int[] cardsDanh, int[][] cardsHa, bool isMe)
	{
		ArrayCardFire.SetActiveCardWithArrID(cardsDanh, false);
		for (int i = 0; cardsHa != null && i < cardsHa.Length && i < phom.Length; i++)
			phom[i].SetActiveCardWithArrID(cardsHa[i], false);
	}

	public void SetChiaBai(int[] cards, bool isMe, UnityAction callback)
	{
		ArrayCardHand.ChiaBaiTienLen(cards, isMe, callback);
	}

	/// <summary>Draws a card from the pile: its face is known only to the one who draws it.</summary>
	public void BocBai(int id, bool isMe, UnityAction callback)
	{
		ArrayCardHand.AddCard(isMe ? id : 0);
		if (callback != null) callback();
	}

	public void OnFireCard(int id, bool isMe)
	{
		ArrayCardHand.RemoveCards(new[] { id });
		ArrayCardFire.AddCard(id);
	}

	public int NumCardFire()
	{
		return ArrayCardFire.GetSizeOfListCardHand();
	}

	public int[] GetCardIdCardHand()
	{
		return ArrayCardHand.listCardHand.Where(c => c.isBatHayChua).Select(c => c.ID).ToArray();
	}

	public int[] GetCardChooseInHand()
	{
		return ArrayCardHand.listCardHand.Where(c => c.isBatHayChua && c.IsChoose).Select(c => c.ID).ToArray();
	}

	/// <summary>
	/// What eating the next card costs, in table bets: 1, 2, 3 for the first, second, third card
	/// eaten, and 4 for the last discard of the game (an chot), once three cards are discarded.
	/// </summary>
	public int GetScoreEatCard()
	{
		return NumCardFire() >= 3 ? 4 : numEaten + 1;
	}

	/// <summary>Eats a discard: cardAn leaves the pile it lies on and joins the hand face up.</summary>
	public void SetEatCard(int id, bool isMe, Card cardAn, UnityAction callback)
	{
		if (cardAn != null)
		{
			ArrayCard pile = cardAn.transform.parent.GetComponent<ArrayCard>();
			pile.RemoveCard(cardAn);
			pile.SortCardActive(false, 0f);
		}
		ArrayCardHand.AddCard(id);
		numEaten++;
		if (callback != null) callback();
	}

	/// <summary>A discard moved from another player's pile to this one's, after a card was eaten.</summary>
	public void ChuyenBai(int id, PlayerViewTaLa from, UnityAction callback)
	{
		ArrayCard pile = from.cardTaLaManager.ArrayCardFire;
		Card c = pile.GetCardbyIDCard(id);
		if (c != null)
		{
			pile.RemoveCard(c);
			pile.SortCardActive(false, 0f);
		}
		ArrayCardFire.AddCard(id);
		if (callback != null) callback();
	}

	/// <summary>Lays melds down: the cards leave the hand and go, meld by meld, to the free meld rows.</summary>
	public void HaBai(int[] ids, bool isMe, List<int> listIdCardAn)
	{
		List<int[]> melds = AutoChooseCardTaLa.GetPhomTrenTayMultiArray(ids);
		if (melds.Sum(m => m.Length) != ids.Length) melds = new List<int[]> { ids };
		ArrayCardHand.RemoveCards(ids);
		foreach (int[] meld in melds)
		{
			ArrayCard row = ArrayCardPhom.FirstOrDefault(r => r.GetSizeOfListCardHand() == 0);
			if (row != null) row.SetActiveCardWithArrID(meld, false);
		}
	}

	/// <summary>Cards that plGui sends onto this player's melds, each onto the meld it extends.</summary>
	public void GuiBai(int[] cards, PlayerViewTaLa plGui, bool isMe)
	{
		plGui.cardTaLaManager.ArrayCardHand.RemoveCards(cards);
		foreach (int id in cards)
		{
			ArrayCard[] rows = ArrayCardPhom.Where(r => r.GetSizeOfListCardHand() > 0).ToArray();
			ArrayCard row = rows.FirstOrDefault(r =>
			{
				int[] meld = r.listCardHand.Select(c => c.ID).Concat(new[] { id }).ToArray();
				return AutoChooseCardTaLa.GetPhomTrenTayOneArray(meld).Length == meld.Length;
			}) ?? rows.FirstOrDefault() ?? ArrayCardPhom[0];
			row.AddCard(id);
		}
	}

	/// <summary>Shows the hand face up at the end of the game.</summary>
	public void SetCardKhiHetGame(int[] cards)
	{
		ArrayCardHand.SetCardKhiKetThucGame(cards ?? new int[0], 0f);
	}

	/// <summary>Clears every row for the next game.</summary>
	public void SetActiveCardHand()
	{
		foreach (ArrayCard row in AllRows()) row.Init();
		numEaten = 0;
	}

	public void SapXepLaiBaiTrenTay()
	{
		ArrayCardHand.SortCardActive(true, 0.2f);
	}

	/// <summary>Sorts the hand: the melds first, then the other cards by value and suit.</summary>
	public void SortCard(List<int> listIdCardAn)
	{
		List<Card> cards = ArrayCardHand.listCardHand;
		int[] inMelds = AutoChooseCardTaLa.GetPhomTrenTayOneArray(GetCardIdCardHand());
		List<Card> sorted = cards.Where(c => inMelds.Contains(c.ID)).OrderBy(c => System.Array.IndexOf(inMelds, c.ID))
			.Concat(cards.Where(c => !inMelds.Contains(c.ID)).OrderBy(c => AutoChooseCardTaLa.GetValue(c.ID)).ThenBy(c => c.ID)).ToList();
		cards.Clear();
		cards.AddRange(sorted);
		ArrayCardHand.SortCardActive(true, 0.2f);
	}

	/// <summary>The own hand: a tap chooses a card or puts it back.</summary>
	public void SetDragDropCard()
	{
		ArrayCardHand.SetInputChooseCard();
		ArrayCardHand.SetTouchCardHand(true);
	}

	/// <summary>Lines the rows up for a seat: the discards and melds lie towards the middle of the table.</summary>
	public void SetPositionArryCard(Align_Anchor alignHand, Align_Anchor alignFire, Align_Anchor alignPhom, int sitNumber)
	{
		Vector3[] towardsMiddle = { Vector3.up, Vector3.left, Vector3.down, Vector3.right };
		Vector3 dir = towardsMiddle[sitNumber % 4];
		ArrayCardHand.align_Anchor = alignHand;
		ArrayCardFire.align_Anchor = alignFire;
		ArrayCardFire.transform.localPosition = dir * 130f;
		for (int i = 0; i < phom.Length; i++)
		{
			phom[i].align_Anchor = alignPhom;
			phom[i].transform.localPosition = dir * (200f + 60f * i);
		}
		foreach (ArrayCard row in AllRows()) row.SortCardActive(false, 0f);
	}
}
