/*
 * Shows one room bet option: its amount, current player count, a background tier and an optional
 * blinking hint. ItemBet holds the data that setUI renders. A click forwards this GameObject to
 * RoomViewScripts.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using Us.Mobile.Utilites;

public class ItemBet {
    public long Mark { get; set; }
    public long NeedMoney { get; set; }
    public long Condition { get; set; }
    public long Currplay { get; set; }
    public bool IsHint { get; set; }
}

public class ItemBetUI : MonoBehaviour {

    [SerializeField] Image img_bkg;
    [SerializeField] Text txt_bet;
    [SerializeField] Text txt_nUser;
    [SerializeField] Image nhapNhay;

    public ItemBet itemBet {get;set;}

    /// <summary>
    /// Mark is bucketed into 8 tiers by upper bounds of 100, 500, 1000, 5000, 10000, 50000 and
    /// 100000, and the tier picks the chonmuccuoc_N sprite. For example, Mark 2500 gives tier 4,
    /// and exactly 100 gives tier 1.
    /// </summary>
    public void setUI()
    {
        int id = 1;
        if (itemBet.Mark <= 100)
        {
            id = 1;
        }
        else if (itemBet.Mark <= 500)
        {
            id = 2;
        }
        else if (itemBet.Mark <= 1000)
        {
            id = 3;
        }
        else if (itemBet.Mark <= 5000)
        {
            id = 4;
        }
        else if (itemBet.Mark <= 10000)
        {
            id = 5;
        }
        else if (itemBet.Mark <= 50000)
        {
            id = 6;
        }
        else if (itemBet.Mark <= 100000)
        {
            id = 7;
        }
        else
        {
            id = 8;
        }

        txt_bet.text = MoneyHelper.FormatRelativelyWithoutUnit(itemBet.Mark);
        txt_nUser.text = "" + itemBet.Currplay;
        SetVisible(itemBet.IsHint);
		LoadAssetBundle.LoadSprite(img_bkg, "ui", "chonmuccuoc_"+id);
    }


    public void ClickItemMC()
    {
        if (RoomViewScripts.instance != null)
        {
            RoomViewScripts.instance.OnClickBet(gameObject);
        }
    }


    /// <summary>
    /// Hiding only deactivates the object and leaves any running tween alone.
    /// </summary>
    void SetVisible(bool isShow)
    {
        nhapNhay.gameObject.SetActive(isShow);
        if (isShow)
        {   
            // Kills tweens targeting nhapNhay so repeated setUI calls do not stack sequences.
            // SetTarget below makes this sequence findable by that kill.
            nhapNhay.DOKill(false);
            Tween t1 = nhapNhay.DOFade(0, 0.6f).SetDelay(0.8f);
            Tween t2 = nhapNhay.DOFade(1, 0.6f);
            // Each loop waits 0.8 s, fades out over 0.6 s and fades back in over 0.6 s. A loop
            // count of -1 repeats it forever.
            Sequence dotSq_shake = DOTween.Sequence();
            dotSq_shake.Append(t1);
            dotSq_shake.Append(t2);
            dotSq_shake.SetTarget(nhapNhay);
            dotSq_shake.SetLoops(-1);
            dotSq_shake.Play();
        } 
    }

}
