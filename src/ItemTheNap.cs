/*
 * Fills one payment offer row. SetUI copies the chip, bonus and cost texts from dataPayment, then
 * picks an icon by Type. Types 0, 1 and 2 each map ChipNotFormat onto the same six sprites from
 * the "ui" bundle using their own thresholds. dataPayment must be assigned before SetUI is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemTheNap : MonoBehaviour
{
    [SerializeField]
    private Image iconImg;
    [SerializeField]
    private Text chipTxt;
    [SerializeField]
    private Text bonusTxt;
    [SerializeField]
    private Text moneyTxt;

    /// <summary>
    /// Supplies every value SetUI shows. If it is null, SetUI throws on its first line.
    /// </summary>
    public DataItemPoaymoenote dataPayment {
        get;
        set;
    }

    public void SetUI(){
        chipTxt.text = dataPayment.ChipOld;
        bonusTxt.text = dataPayment.Bonus + " Gold";
        moneyTxt.text = dataPayment.Cost;
        // Any other Type skips icon loading, leaving whatever sprite the image already had.
        switch (dataPayment.Type)
        {
            case 0:
                LoadIconTheNap();
                break;
            case 1:
                LoadIconIap();
                break;
            case 2:
                LoadIconSomoso();
                break;
        }
    }

    /// <summary>
    /// The comparisons are strictly less-than, so a boundary value falls into the next tier. For
    /// example, 100000 gives icon_inapp_2 and 250000 also gives icon_inapp_2.
    /// </summary>
    private void LoadIconTheNap(){
        long chipNow = dataPayment.ChipNotFormat;
        if (chipNow < 100000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_1");
        }
        else if (chipNow < 300000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_2");
        }
        else if (chipNow < 600000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_3");
        }
        else if (chipNow < 1000000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_4");
        }
        else if (chipNow < 2900000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_5");
        }
        else
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_6");
        }
    }

    /// <summary>
    /// Uses the same six icons with higher thresholds, so 250000 gives icon_inapp_1 here.
    /// </summary>
    private void LoadIconIap(){
        long chipNow = dataPayment.ChipNotFormat;
        if (chipNow < 300000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_1");
        }
        else if (chipNow < 600000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_2");
        }
        else if (chipNow < 1200000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_3");
        }
        else if (chipNow < 3000000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_4");
        }
        else if (chipNow < 6000000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_5");
        }
        else
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_6");
        }
    }

    /// <summary>
    /// Uses the lowest thresholds, so 250000 reaches the last tier, icon_inapp_6, because it is not
    /// below 200000.
    /// </summary>
    private void LoadIconSomoso(){
        long chipNow = dataPayment.ChipNotFormat;
        if (chipNow < 30000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_1");
        }
        else if (chipNow < 45000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_2");
        }
        else if (chipNow < 70000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_3");
        }
        else if (chipNow < 120000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_4");
        }
        else if (chipNow < 200000)
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_5");
        }
        else
        {
            LoadAssetBundle.LoadSprite(iconImg, "ui", "icon_inapp_6");
        }
    }
}
