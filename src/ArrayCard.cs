using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// A row of cards: a player's hand (or, in Ta La, a discard pile or a laid meld). The cards in
/// listCardHand are shown in order, spread over at most MaxWidth and lined up on align_Anchor:
/// CENTER around the row's origin, LEFT starting at it, RIGHT ending at it. Id 0 shows a card
/// face down.
/// </summary>
public class ArrayCard : MonoBehaviour
{
	public Align_Anchor align_Anchor = Align_Anchor.CENTER;
	public float MaxWidth = 700f;
	/// <summary>Cards shown face down for a hand whose cards are not known.</summary>
	public int CardCount = 13;
	public bool isSmall;
	public bool isTouched = true;
	public List<Card> listCardHand = new List<Card>();
	bool touch;
	bool autoChoose = true;
	UnityAction<Card> onClickCard;

	/// <summary>Empties the row.</summary>
	public void Init()
	{
		Show(new int[0], false);
	}

	public void InitKhiVaoBanDangDanh()
	{
		Show(new int[CardCount], false);
	}

	public void InitKhiVaoBanDangDanhPoker(int numCard)
	{
		Show(new int[numCard], false);
	}

	/// <summary>Cards of a Xi To hand joined mid-game; an id of 0 is the hidden card.</summary>
	public void InitkhiVaoBanDangDanhXiTo(int[] cards)
	{
		Show(cards, true);
	}

	/// <summary>Whether the cards take taps.</summary>
	public void SetTouchCardHand(bool isTouch)
	{
		touch = isTouch && isTouched;
		Refresh();
	}

	/// <summary>A tap chooses (raises) a card or puts it back down.</summary>
	public void SetInputChooseCard()
	{
		onClickCard = c => c.SetChoose(!c.IsChoose);
		Refresh();
	}

	/// <summary>Whether suggested cards (SetChooseCard) are raised.</summary>
	public void SetAutoChooseCard(bool isAuto)
	{
		autoChoose = isAuto;
	}

	/// <summary>Raises exactly the cards with these ids (none for null).</summary>
	public void SetChooseCard(int[] ids)
	{
		if (!autoChoose) return;
		foreach (Card c in listCardHand)
			c.SetChoose(ids != null && ids.Contains(c.ID));
	}

	/// <summary>Puts every card down (isDown) and hides the row (isHide).</summary>
	public void ResetCard(bool isDown, bool isHide = false)
	{
		if (isDown)
			foreach (Card c in listCardHand) c.SetChoose(false);
		if (isHide) SetActiveCardHand(false);
	}

	public void ChiaBaiTienLen(int[] cards, bool isMe, UnityAction callback = null)
	{
		Show(cards, isMe);
		if (isMe) SetTouchCardHand(true);
		if (callback != null) callback();
	}

	public void ChiaBaiPoker(int[] cards, bool isMe, Transform dealerPos, int index)
	{
		Show(cards, isMe);
	}

	/// <summary>The first Xi To cards; on the own hand a tap then picks the card to show.</summary>
	public void ChiaBaiXiTo(int[] cards, bool isMe, Transform dealerPos, int index, Transform centerTable)
	{
		Show(cards, isMe);
		if (isMe)
		{
			onClickCard = c => XiToView.instance.ChooseCardClick(c);
			touch = true;
			Refresh();
		}
	}

	/// <summary>One more Xi To card, face up unless its id is 0.</summary>
	public void BocBaiXiTo(int id, Transform dealerPos, bool isMe)
	{
		AddCard(id);
	}

	public void SetBaiKhiKetNoiLai(int[] cards, bool isMe)
	{
		Show(cards, isMe);
	}

	public void SetCardKhiKetThucGame(int[] cards, float time)
	{
		Show(cards, true);
	}

	public void SetCardKhiKetThucGamePoker(int[] cards, float time = 0.1f)
	{
		Show(cards, true);
	}

	/// <summary>Shows these cards face up; isTouch says whether they take taps.</summary>
	public void SetActiveCardWithArrID(int[] cards, bool isTouch)
	{
		Show(cards ?? new int[0], true);
		SetTouchCardHand(isTouch);
	}

	/// <summary>Folds: every card is turned face down.</summary>
	public void UpToanBoBai()
	{
		foreach (Card c in listCardHand) c.SetFaceUp(false);
	}

	/// <summary>Shows (true) or hides (false) the cards of the row.</summary>
	public void SetActiveCardHand(bool isActive)
	{
		foreach (Card c in listCardHand)
		{
			c.isBatHayChua = isActive;
			c.SetVisible(isActive);
		}
		SortCardActive(false, 0f);
	}

	public void SetLaiHetCardVeToaDo0()
	{
		foreach (Card c in listCardHand) c.transform.localPosition = Vector3.zero;
	}

	public void SetPositonCardHand()
	{
		SortCardActive(false, 0f);
	}

	public void SetPositonCardHandPoker()
	{
		SortCardActive(false, 0f);
	}

	public void SetPositonCardHandXiTo()
	{
		SortCardActive(false, 0f);
	}

	public void XepBaiVeViTriXiTo()
	{
		SortCardActive(false, 0f);
	}

	public int GetSizeOfListCardHand()
	{
		return listCardHand.Count;
	}

	public Card GetCardbyIndex(int index)
	{
		return listCardHand[index];
	}

	public Card GetCardbyIDCard(int id)
	{
		return listCardHand.FirstOrDefault(c => c.ID == id);
	}

	/// <summary>The space between two neighbouring cards.</summary>
	public float GetDistanceCard()
	{
		int n = listCardHand.Count(c => c.isBatHayChua);
		float d = (isSmall ? 0.6f : 1f) * 60f;
		return n > 1 ? Mathf.Min(d, MaxWidth / (n - 1)) : d;
	}

	/// <summary>Lays the shown cards out in list order, moving them over time if isAnim.</summary>
	public void SortCardActive(bool isAnim, float time)
	{
		List<Card> shown = listCardHand.Where(c => c.isBatHayChua).ToList();
		float d = GetDistanceCard();
		float start = align_Anchor == Align_Anchor.LEFT ? 0f : align_Anchor == Align_Anchor.RIGHT ? -(shown.Count - 1) * d : -(shown.Count - 1) * d / 2f;
		for (int i = 0; i < shown.Count; i++)
		{
			Vector3 pos = new Vector3(start + i * d, shown[i].IsChoose ? 30f : 0f, 0f);
			shown[i].transform.localScale = Vector3.one * (isSmall ? 0.6f : 1f);
			shown[i].transform.SetSiblingIndex(i);
			if (isAnim && time > 0f) shown[i].transform.DOLocalMove(pos, time);
			else shown[i].transform.localPosition = pos;
		}
	}

	/// <summary>Shows exactly these cards, face up (their ids) or face down (id 0).</summary>
	internal void Show(int[] cards, bool faceUp)
	{
		while (listCardHand.Count > cards.Length) RemoveCard(listCardHand[listCardHand.Count - 1]);
		while (listCardHand.Count < cards.Length) listCardHand.Add(Card.Create(transform));
		for (int i = 0; i < cards.Length; i++)
		{
			Card c = listCardHand[i];
			c.SetCardWithId(faceUp ? cards[i] : 0);
			c.SetDarkCard(false);
			c.IsChoose = false;
			c.isBatHayChua = true;
			c.SetVisible(true);
		}
		Refresh();
	}

	/// <summary>Adds one card at the end, face up unless its id is 0.</summary>
	internal Card AddCard(int id)
	{
		Card c = Card.Create(transform);
		c.SetCardWithId(id);
		c.isBatHayChua = true;
		listCardHand.Add(c);
		Refresh();
		return c;
	}

	/// <summary>Takes a card out of the row and destroys it.</summary>
	internal void RemoveCard(Card card)
	{
		listCardHand.Remove(card);
		card.SetVisible(false);
		Destroy(card.gameObject);
	}

	/// <summary>Takes out the card of each id, or a face-down card for an id the row does not show.</summary>
	internal void RemoveCards(int[] ids)
	{
		foreach (int id in ids)
		{
			Card c = GetCardbyIDCard(id) ?? listCardHand.LastOrDefault(x => x.ID == 0 || !x.isBatHayChua);
			if (c != null) RemoveCard(c);
		}
		SortCardActive(false, 0f);
	}

	/// <summary>Applies the row's touch and tap to its cards and lays them out.</summary>
	void Refresh()
	{
		foreach (Card c in listCardHand)
		{
			c.isTouch = touch;
			c.onClickCard = onClickCard;
		}
		SortCardActive(false, 0f);
	}
}
