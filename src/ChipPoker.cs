using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// One chip object. It joins the table's active list when created and is removed from both pool
/// lists when destroyed.
/// </summary>
public class ChipPoker : MonoBehaviour
{
	public int index;

	/// <summary>
	/// Có phải chip trong tay
	/// </summary>
	public bool inHand = true;

	void Start()
	{
		BetChipInTable.instance.OnCreateChip(this);

	}

	/// <summary>
	/// This does not destroy the object: it returns the chip to the table pool after the given
	/// time.
	/// </summary>
	public void DestroyAfter(float time)
	{
		BetChipInTable.instance.DestroyChip(this, time);
	}

	void OnDestroy()
	{
		BetChipInTable.instance.RemoveChipMissing(this);
	}

	public void MoveToPos(Vector2 pos, float duration = 0.5f, UnityAction callback = null)
	{
		// pos is a world position converted into the parent's local space before the move.
		Vector2 p = transform.parent != null ? (Vector2)transform.parent.InverseTransformPoint(pos) : pos;

		transform.DOLocalMove(p, duration).OnComplete(() =>
			  {
				  if (callback != null)
				  {
					  callback();
				  }
			  });
	}
}
