using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// One card on the table: its id, its face (a sprite, and a label such as "10♥"), whether it is
/// chosen (raised) and its click. Id 0 is a card lying face down. How an id reads depends on the
/// game, set by setCardType: 1 (Tien Len, Sam) ids 1..52 run 3♠ 3♣ 3♦ 3♥ 4♠ ... 2♥; 69 (Xi To)
/// ids 1..32 run in blocks of 8 per suit from 7 to A; 0 and 99 (Poker, Lieng, Mau Binh, Ta La)
/// ids 1..52 run in blocks of 13 per suit from 2 to A. Suits go ♠ ♣ ♦ ♥.
/// </summary>
public class Card : MonoBehaviour
{
	static readonly string[] RANKS = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
	static readonly string[] SUITS = { "♠", "♣", "♦", "♥" };
	static int cardType;

	/// <summary>
	/// Poker and Mau Binh ids (index id - 1) to the 1-based number of the face sprite. Face sprites
	/// run 2♠ 2♣ 2♦ 2♥ 3♠ ... A♥, number (rank - 2) * 4 + suit + 1.
	/// </summary>
	public static readonly int[] GAME_MAU_BINH_POKER = Enumerable.Range(0, 52).Select(i => i % 13 * 4 + i / 13 + 1).ToArray();

	public int ID;
	public bool IsChoose;
	/// <summary>The card is in use in its row (shown), as against a spare one.</summary>
	public bool isBatHayChua;
	public float W_Card = 80f;
	internal bool isTouch;
	/// <summary>What a tap does, set by the row that holds the card.</summary>
	internal UnityAction<Card> onClickCard;
	Image img;
	Text label;

	public static void setCardType(int type)
	{
		cardType = type;
	}

	/// <summary>A new face-down card under parent.</summary>
	internal static Card Create(Transform parent)
	{
		GameObject obj = new GameObject("Card");
		obj.transform.SetParent(parent, false);
		Card card = obj.AddComponent<Card>();
		card.SetCardWithId(0);
		return card;
	}

	/// <summary>The face sprite number (see GAME_MAU_BINH_POKER) of an id in the current game.</summary>
	static int Face(int id)
	{
		int rank, suit;
		if (cardType == 1)
		{
			rank = (id - 1) / 4 + 3;
			if (rank == 15) rank = 2;
			suit = (id - 1) % 4;
		}
		else if (cardType == 69)
		{
			rank = (id - 1) % 8 + 7;
			suit = (id - 1) / 8;
		}
		else
		{
			rank = (id - 1) % 13 + 2;
			suit = (id - 1) / 13;
		}
		return (rank - 2) * 4 + suit + 1;
	}

	void Setup()
	{
		if (img != null) return;
		img = GetComponent<Image>();
		if (img == null) img = gameObject.AddComponent<Image>();
		label = GetComponentInChildren<Text>(true);
		if (label == null)
		{
			GameObject obj = new GameObject("label");
			obj.transform.SetParent(transform, false);
			label = obj.AddComponent<Text>();
		}
		Button button = GetComponent<Button>();
		if (button == null) button = gameObject.AddComponent<Button>();
		button.onClick.AddListener(OnClick);
	}

	public void SetCardWithId(int id)
	{
		ID = id;
		SetFaceUp(id > 0);
	}

	/// <summary>Turns the card face up as id.</summary>
	public void LatBaiLen(int id, float time, bool isEffect)
	{
		SetCardWithId(id);
	}

	/// <summary>Shows the face of ID, or the back; the id is kept either way.</summary>
	internal void SetFaceUp(bool up)
	{
		Setup();
		up = up && ID > 0;
		int face = up ? Face(ID) : 0;
		gameObject.name = "Card " + ID;
		label.text = up ? RANKS[(face - 1) / 4] + SUITS[(face - 1) % 4] : string.Empty;
		LoadAssetBundle.LoadSprite(img, "card", up ? "card_" + face : "card_back");
	}

	public void SetVisible(bool isVisible)
	{
		gameObject.SetActive(isVisible);
	}

	public void setMedium()
	{
		transform.localScale = Vector3.one * 0.8f;
	}

	public void setSmall(bool isSmall)
	{
		transform.localScale = Vector3.one * (isSmall ? 0.6f : 1f);
	}

	public void SetDarkCard(bool isDark)
	{
		Setup();
		img.color = isDark ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
	}

	/// <summary>Raises (chosen) or lowers the card.</summary>
	internal void SetChoose(bool choose)
	{
		IsChoose = choose;
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, choose ? 30f : 0f, pos.z);
	}

	/// <summary>A tap on the card: handed to its row while the row takes touches.</summary>
	public void OnClick()
	{
		if (isTouch && onClickCard != null)
		{
			onClickCard(this);
		}
	}
}
