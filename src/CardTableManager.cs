using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// The cards played to the middle of the table. The latest play lies on top in the centre; the
/// plays before it stay under it, darkened, until the round is over.
/// </summary>
public class CardTableManager : MonoBehaviour
{
	const float SPACE = 40f;
	List<Card> cards = new List<Card>();

	/// <summary>Puts back the play on the table after a reconnect.</summary>
	public void SinhCardKhiKetNoiLai(int[] ids)
	{
		XoaHetCMNBaiTrenBan();
		Put(ids, null);
	}

	/// <summary>The own play: its cards leave the hand and land on the table, then callback runs.</summary>
	public void MinhDanh(int[] ids, ArrayCard hand, UnityAction callback)
	{
		hand.RemoveCards(ids);
		Put(ids, hand.transform);
		if (callback != null) callback();
	}

	/// <summary>Another player's play: it leaves that player's (face-down) hand and lands on the table.</summary>
	public void SinhCardGiuaCMNBan(int[] ids, Transform from)
	{
		ArrayCard hand = from.GetComponent<ArrayCard>();
		if (hand != null) hand.RemoveCards(ids);
		Put(ids, from);
	}

	/// <summary>The round is over: every card on the table is turned face down.</summary>
	public void UpHetCMNBaiXuong()
	{
		foreach (Card c in cards) c.SetFaceUp(false);
	}

	public void XoaHetCMNBaiTrenBan()
	{
		foreach (Card c in cards) Destroy(c.gameObject);
		cards.Clear();
	}

	void Put(int[] ids, Transform from)
	{
		foreach (Card c in cards) c.SetDarkCard(true);
		for (int i = 0; i < ids.Length; i++)
		{
			Card c = Card.Create(transform);
			c.SetCardWithId(ids[i]);
			c.isBatHayChua = true;
			c.transform.SetAsLastSibling();
			Vector3 pos = new Vector3((i - (ids.Length - 1) / 2f) * SPACE, 0f, 0f);
			if (from != null)
			{
				c.transform.position = from.position;
				c.transform.DOLocalMove(pos, 0.3f);
			}
			else c.transform.localPosition = pos;
			cards.Add(c);
		}
	}
}
