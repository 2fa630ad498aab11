/*
 * Row for gold sent by another player, showing sender, message, date and amount. Claiming goes
 * through a callback set by the owner via SetCallBackNhanGold.
 */
using UnityEngine;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;

public class ItemReceiveGoldData
{
    public int id { get; set; }
    public long tien { get; set; }
    public string nguoigui { get; set; }
    public string noidung { get; set; }
    public string ngaygui { get; set; }
    public bool isRead { get; set; }

}

public class ItemReceiveGold : MonoBehaviour
{
    public delegate void CallBack();
    [SerializeField] Text txt_nguoi_gui;
    [SerializeField] Text txt_noi_dung;
    [SerializeField] Text txt_ngay_gui;
    [SerializeField] Text txt_money;
    [SerializeField] UIButton btn_nhan;
    public ItemReceiveGoldData item;
    public CallBack OnClickNhanGold;

    /// <summary>
    /// Texts longer than 12 characters are cut to their first 12 plus "...": a 15-character sender
    /// shows 12 characters and "...". All three strings must be non-null, or Length throws.
    /// </summary>
    public void SetUI()
    {
        txt_nguoi_gui.text = item.nguoigui.Length > 12 ? item.nguoigui.Substring(0, 12) + "..." : item.nguoigui;
        txt_noi_dung.text = item.noidung.Length > 12 ? item.noidung.Substring(0, 12) + "..." : item.noidung;
        txt_ngay_gui.text =  item.ngaygui.Length > 12 ? item.ngaygui.Substring(0, 12) + "..." : item.ngaygui;
        txt_money.text = Us.Mobile.Utilites.MoneyHelper.FormatRelativelyWithoutUnit(item.tien);
        btn_nhan.gameObject.SetActive(true);
    }
    public void OnClickNhan()
    {
        if (OnClickNhanGold != null)
        {
            OnClickNhanGold();
        }
    }

    /// <summary>
    /// Null is ignored, so an earlier callback stays in place.
    /// </summary>
    public void SetCallBackNhanGold(CallBack callBackNhan)
    {
        if (callBackNhan != null)
        {
            OnClickNhanGold = callBackNhan;
        }
    }
}
