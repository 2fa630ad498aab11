/*
 * Selectable gold amount: it stores the value, shows it through MoneyHelper.FormatMoneyNormal, and
 * toggles a check mark through SetCheck.
 */
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.Utilites;
using LitJson;

public class ItemValueGold : MonoBehaviour {

    [SerializeField] Text txt_value;
    [SerializeField] GameObject check;

    /// <summary>
    /// Kept so the selection handler can read the raw amount rather than the formatted text.
    /// </summary>
    public long ValueGold { get; set; }

    public void SetInfo(long valueGold)
    {
        ValueGold = valueGold;
        txt_value.text = MoneyHelper.FormatMoneyNormal(ValueGold);
    }
    public void SetCheck(bool isCheck)
    {
        check.SetActive(isCheck);
    }


}
