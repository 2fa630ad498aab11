/*
 * Fills one help-table row with the bet, score and gold of an ItemHelpHuData, each formatted by
 * MoneyHelper.FormatMoneyNormal.
 */
using UnityEngine;

using UnityEngine.UI;
using Us.Mobile.Utilites;

public class ItemHelpHuUI : MonoBehaviour {

    [SerializeField] Text txt_bet;
    [SerializeField] Text txt_score;
    [SerializeField] Text txt_gold;

    public void SetUI(ItemHelpHuData item)
    {
		txt_bet.text = MoneyHelper.FormatMoneyNormal(item.Bet);
		txt_score.text = MoneyHelper.FormatMoneyNormal(item.Score);
		txt_gold.text = MoneyHelper.FormatMoneyNormal(item.Money);
    }
}
