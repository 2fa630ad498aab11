using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button of a news popup; type names its action ("" or "card" payment, "openlink", "iap"...).
/// </summary>
public class NotiViewButton
{
    public string type = string.Empty;
    public Vector2 pos;
    public bool showTextButton;
    public string urlButton;
    public bool isClose;
    public string amount;
    public string itemID;
    public string value;
    public string cost;
    public string bonus;
    public int suggestBet;
    public List<NotiViewButtonSomoso> arrSomos;
    public string urllink;
    public bool isFull;
    public Vector2 size;
    public string urlPopupSomoso;
    public int styleButton;
}
