using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A Mau Binh player's 13 cards in three rows: the front hand (chi 1, cards 0-2) on top, the
/// middle hand (chi 2, cards 3-7), the back hand (chi 3, cards 8-12) below. On the own hand, a tap
/// chooses a card and a tap on a second card swaps the two. Card ids as in TypeCardMauBinh.
/// </summary>
public class CardMauBinh : MonoBehaviour
{
	public PlayersViewScriptMauBinh player;
	List<Card> cards = new List<Card>();
	Transform[] rows;
	bool touch;

	Transform[] Rows()
	{
		if (rows == null)
		{
			rows = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				rows[i] = new GameObject("chi" + (i + 1)).transform;
				rows[i].SetParent(transform, false);
				rows[i].localPosition = new Vector3(0f, 70f - 70f * i, 0f);
			}
		}
		return rows;
	}

	public void Init()
	{
		foreach (Card c in cards) Destroy(c.gameObject);
		cards.Clear();
	}

	public void SetActiveCard(bool isActive)
	{
		foreach (Card c in cards) c.SetVisible(isActive);
		if (!isActive && player != null) player.SetTypeCard(string.Empty, Vector3.zero);
	}

	public void SetTouchCardHand(bool isTouch)
	{
		touch = isTouch;
		foreach (Card c in cards) c.isTouch = isTouch;
	}

	/// <summary>Deals the 13 cards, face up on the own hand (isMe) and face down on the others.</summary>
	public void SetCard(int[] ids, bool isMe, UnityAction callback)
	{
		Init();
		foreach (int id in ids)
		{
			Card c = Card.Create(transform);
			c.SetCardWithId(isMe ? id : 0);
			c.isBatHayChua = true;
			c.onClickCard = OnClickCard;
			cards.Add(c);
		}
		SetTouchCardHand(touch);
		Layout();
		if (callback != null) callback();
	}

	/// <summary>The player is done arranging: the cards take no more taps.</summary>
	public void SetSoBai(bool isMe)
	{
		ResetCard();
		SetTouchCardHand(false);
	}

	/// <summary>The player arranges again: the own cards take taps again.</summary>
	public void SetXepLai(bool isMe)
	{
		SetTouchCardHand(isMe);
	}

	/// <summary>Puts a chosen card back down.</summary>
	public void ResetCard()
	{
		foreach (Card c in cards) c.SetChoose(false);
	}

	public int[] GetArrCardID()
	{
		return cards.Select(c => c.ID).ToArray();
	}

	/// <summary>Swaps the middle and the back hands.</summary>
	public void DoiChi()
	{
		if (cards.Count < 13) return;
		cards = cards.Take(3).Concat(cards.Skip(8)).Concat(cards.Skip(3).Take(5)).ToList();
		Layout();
	}

	/// <summary>
	/// Arranges the cards: the best five for the back hand, the best five of the rest for the
	/// middle, the last three in front; each hand sorted high to low.
	/// </summary>
	public void XepBai()
	{
		if (cards.Count < 13) return;
		List<Card> back = Best5(cards), middle = Best5(cards.Except(back).ToList());
		List<Card> front = cards.Except(back).Except(middle).ToList();
		cards = new[] { front, middle, back }.SelectMany(h => h.OrderByDescending(c => (c.ID - 1) % 13)).ToList();
		Layout();
	}

	static List<Card> Best5(List<Card> from)
	{
		List<Card> best = null;
		long bestScore = -1;
		int n = from.Count;
		for (int mask = 0; mask < 1 << n; mask++)
		{
			if (System.Numerics.BitOperations.PopCount((uint)mask) != 5) continue;
			List<Card> hand = from.Where((c, i) => (mask >> i & 1) == 1).ToList();
			long score = TypeCardMauBinh.Score(hand.Select(c => c.ID).ToArray());
			if (score > bestScore) { bestScore = score; best = hand; }
		}
		return best;
	}

	/// <summary>
	/// The result of the game: the cards face up as the player laid them, the foul or instant win
	/// by the player's name, the points of each hand on the own seat (unless a whole-table result
	/// replaces the hand-by-hand count), and the shots at the players beaten in all three hands.
	/// </summary>
	public void SetCardKhiKetThuc(DataPlayer data, bool typeSapHam, bool typeSapLang)
	{
		bool isMe = data.displayName == AppConfig.ClientConfig.UserInfo.UNAME;
		SetCard(data.cards, true, null);
		SetTouchCardHand(false);
		int thangTrang = data.cards.Length == 13 ? TypeCardMauBinh.IsThangTrang(data.cards) : -1;
		string result = data.IsBinhLung ? "Binh Lủng" : data.MauBinh != 0 && thangTrang >= 0 ? AppConfig.GameConfig.STR_THANG_TRANG[thangTrang] : string.Empty;
		if (player != null) player.SetTypeCard(result, new Vector3(0f, -150f, 0f), isMe);
		MauBinhViewScript view = MauBinhViewScript.instance;
		if (view == null || player == null) return;
		StartCoroutine(ShowResult(view, data, isMe, isMe && !typeSapHam && !typeSapLang && data.HeSoChi != null));
	}

	/// <summary>
	/// Hand by hand, a second apart, the points on the own seat; then the shots; once they are done
	/// the money, and the own seat hands the table on to the next game.
	/// </summary>
	IEnumerator ShowResult(MauBinhViewScript view, DataPlayer data, bool isMe, bool scores)
	{
		for (int chi = 0; chi < 3; chi++)
		{
			yield return new WaitForSeconds(1f);
			if (scores) view.SetScoreMauBinh(data.HeSoChi[chi], data.BonusChi != null ? data.BonusChi[chi] : 0, chi);
		}
		if (data.IsDanhSapCaLang) view.DanhSapCaLang(player, null);
		else
			foreach (PlayerWinMauBinh win in data.playerWinMB)
				view.ThuaSapHam(player, win.NamePlayer, null);
		yield return null;
		yield return new WaitUntil(() => view.IsWait != 1);
		player.HienTienVaHieuUngKhiKetThucGame(data.tienBiTru);
		player.SetTien(data.moneyChip);
		player.money = data.moneyChip;
		if (!isMe) yield break;
		yield return new WaitForSeconds(2f);
		view.SetScoreMauBinh(0, 0, 0, true);
		view.SetActiveCardHand();
	}

	/// <summary>Lines the rows up for a seat: the own hand large in the middle, the others small.</summary>
	public void SetPositionArryCard(Align_Anchor align)
	{
		transform.localScale = Vector3.one * (align == Align_Anchor.CENTER ? 1f : 0.6f);
		Layout();
	}

	void OnClickCard(Card card)
	{
		Card chosen = cards.FirstOrDefault(c => c.IsChoose);
		if (chosen == null || chosen == card)
		{
			card.SetChoose(!card.IsChoose);
			return;
		}
		int a = cards.IndexOf(chosen), b = cards.IndexOf(card);
		cards[a] = card;
		cards[b] = chosen;
		chosen.SetChoose(false);
		Layout();
		if (MauBinhViewScript.instance != null) MauBinhViewScript.instance.HasDrop();
	}

	void Layout()
	{
		Transform[] r = Rows();
		for (int i = 0; i < cards.Count; i++)
		{
			int row = i < 3 ? 0 : i < 8 ? 1 : 2, col = i < 3 ? i - 1 : i < 8 ? i - 5 : i - 10;
			cards[i].transform.SetParent(r[row], false);
			cards[i].transform.localPosition = new Vector3(col * 60f, cards[i].IsChoose ? 30f : 0f, 0f);
			cards[i].transform.SetAsLastSibling();
		}
	}
}
