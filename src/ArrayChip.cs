/*
 * Animates one seat's bet as a short stack of chips thrown onto the table, and keeps a list of the
 * chips this seat has thrown. ThrowChipToTable plays a sound, turns on the parent object and
 * starts ThrowChipToTableDisplay. That coroutine finds the table slot for the player's seat in
 * whichever game view singleton exists and places the bet bar beside it. It then spawns up to five
 * chips, taking pooled chips from BetChipInTable before it instantiates the prefab. Each chip is
 * registered with BetChipInTable under the seat index, and the local list is emptied when the
 * REMOVE_CHIP_FROM_HAND event fires.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class ArrayChip : MonoBehaviour
{
	/// <summary>
	/// Hàng của Chip.
	/// </summary>
	public Alignment alignment;

	/// <summary>
	/// Player đang ở chip này
	/// </summary>
	public PlayersViewScript plView;

	[SerializeField]
	private GameObject betPanelBar;

	/// <summary>
	/// Prefab Chip.
	/// </summary>
	public GameObject chipPre;

	/// <summary>
	/// Số player.
	/// </summary>
	private int index;

	/// <summary>
	/// Chứa danh sách chip đã đánh cược
	/// </summary>
	private List<ChipPoker> listChip = new List<ChipPoker>();
    /// <summary>
    /// Returns the live list, not a copy, so a caller that changes it changes this seat's stack.
    /// </summary>
    public List<ChipPoker> getListChip()
    {
        return listChip;
    }
	void Start()
	{
		// Only the local list is cleared. The chip objects stay tracked by BetChipInTable, which
		// posts this event at the end of ThrowChipToDealer.
		EventDispatcherExtendsion.registerListener (this, EventID.REMOVE_CHIP_FROM_HAND, (sednder, param) => {
			this.listChip.Clear();
		});
		SetPosChipColumn();
	}

	[SerializeField]
	private Transform avaPos;
	/// <summary>
	/// Set vị trí của mỗi Chip.
	/// </summary>
	private Vector2 startPosChip = new Vector2(0, 0);

	private float paddingY = 4f;

	/// <summary>
	/// Limit on the local stack: once a throw pushes the count above 10, the newest chip goes back
	/// to the pool after 0.5 s.
	/// </summary>
	private int maxRow = 10;
	public void SetPosChipColumn()
	{
	}

	/// <summary>
	/// Ném Chip vào bàn.
	/// </summary>
	/// <param name="betMoney">Tiền cược.</param>
	public void ThrowChipToTable(long betMoney, bool allIn = false)
	{
		SoundControl.instance.PlaySound("move_chip", false);
		
		this.gameObject.transform.parent.gameObject.SetActive (true);
		StartCoroutine(ThrowChipToTableDisplay(betMoney, allIn));

	}

	/// <summary>
	/// Hiển thị ném chip
	/// </summary>
	/// <returns>The chip to table display.</returns>
	/// <param name="betMoney">Bet money.</param>
	public IEnumerator ThrowChipToTableDisplay(long betMoney, bool allIn = false)
	{
        Align_Anchor ali = this.transform.parent.gameObject.GetComponentInChildren<ArrayCard>().align_Anchor;

        // The seat index is refreshed from the player view on every throw, so the slot lookup and
        // the chip registration follow the seat the player holds now.
        if (index != plView.sitNumber)
		{
			index = plView.sitNumber;
		}
		Transform newTrans = null;
        // If more than one of these view singletons exists, the last match wins, checked in the
        // order Poker, Lieng, XiTo.
        if (PokerView.instance != null)
        {
            newTrans = PokerView.instance.tf_pos_arraychip[index];
        }
        if (LiengView.instance != null)
        {
            newTrans = LiengView.instance.tf_pos_arraychip[index];
        }
        if (XiToView.instance != null)
        {
            newTrans = XiToView.instance.tf_pos_arraychip[index];
        }
        betPanelBar.SetActive(true);


		// SetParent keeps world position by default, so the local position set while the bar sits
		// under the slot survives when it is moved back under this object.
		betPanelBar.transform.SetParent(newTrans);

        if (ali == Align_Anchor.LEFT)
        {
			 betPanelBar.transform.localPosition = new Vector2(startPosChip.x - 50, startPosChip.y);
        }
		if (ali == Align_Anchor.RIGHT)
		{
			betPanelBar.transform.localPosition = new Vector2(startPosChip.x + 50, startPosChip.y);
		}
        if (ali == Align_Anchor.CENTER)
        {
            betPanelBar.transform.localPosition = new Vector2(startPosChip.x + 50, startPosChip.y);
        }


		betPanelBar.transform.SetParent(this.transform);

		// Integer division gives the chip count, clamped to 1..5. With TableBet 100, a bet of 700
		// gives 700/100/2 = 3 chips, a bet of 50 gives 0 and is raised to 1, and an all-in throws
		// none.
		long length = betMoney / AppConfig.GameConfig.TableBet / 2;
		if(allIn)
		{
			length = 0;
		}
		else if (length < 1)
		{
			length = 1;
		}
		else if (length > 5)
		{
			length = 5;
		}
		for (int i = 0; i < length; i++)
		{
			GameObject chip = null;
			// A pooled chip is reused when one exists; InstatieChip moves it from the inactive
			// list to the active list.
			if (BetChipInTable.instance.listChipInActive.Count > 0)
			{
				chip = BetChipInTable.instance.InstatieChip();
			}
			else
			{
				chip = (GameObject)Instantiate(chipPre);
			}
			// The chip is placed at this object's origin and then reparented to the slot, so it
			// starts from the seat and tweens in the slot's local space.
			chip.transform.SetParent(this.transform);
			chip.transform.localPosition = Vector2.zero;
			chip.transform.localScale = new Vector2(1,1);
			chip.transform.SetParent(newTrans);
			// Each chip lands paddingY above the previous one. With 3 chips already in the list,
			// the new chip goes to y = 12.
			Vector2 newPos = new Vector2 (startPosChip.x, startPosChip.y + listChip.Count * paddingY);

			chip.transform.DOLocalMove((Vector2)newPos, 0.4F, false);
			var chipPokerScript = chip.GetComponent<ChipPoker>();
			// Chips without a ChipPoker component are animated but never tracked or pooled.
			if (chipPokerScript != null)
			{
				chipPokerScript.index = index;
				BetChipInTable.instance.AddChipToTable(index,chipPokerScript);
				listChip.Add(chipPokerScript);			
			}
			yield return new WaitForSeconds(0.1F);

			// The overflow check runs after the 0.1 s pause, so the extra chip is seen briefly
			// before it is recycled.
			if (listChip.Count > maxRow)
			{
				BetChipInTable.instance.DestroyChip(chipPokerScript,0.5F);
				listChip.Remove(chipPokerScript);
			}

		}
	}

	/// <summary>
	/// Throws with allIn set, so only the bet bar is repositioned and no chips are spawned.
	/// </summary>
	public IEnumerator ThrowAllIn()
	{
		Vector2 currPos = this.transform.InverseTransformPoint(avaPos.position);

		StartCoroutine(ThrowChipToTableDisplay(0, true));
		yield return new WaitForSeconds(0.1F);
	}

}
