/*
 * Shows one poker seat's bet amount, its last action, its dealer or blind marker and its
 * winning-hand label. Game code calls the public methods directly. Global events through
 * EventDispatcherExtendsion reset the bet panel or hide the status without a direct reference to
 * the seat. DisplayWinType(int) records how many cards make up the winning hand, and
 * GetWinCardLengthPoker returns that number later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;


public class PlayerPokerDisplay : MonoBehaviour
{
    [SerializeField]
    private Text moneyTxt;
    [SerializeField]
    private Text statusTxt;
    [SerializeField]
    private Text actionTxt;
    [SerializeField]
    private GameObject moneyPanel;
    [SerializeField]
    private Image statusIcon;
    [SerializeField]
    private Image iconDealerImage;
    [SerializeField]
    private RawImage avatar;
    [SerializeField]
    private Color inActiveColor;
    [SerializeField]
    private Sprite theoIcon;
    [SerializeField]
    private Sprite toIcon;
    [SerializeField]
    private Sprite upBaiIcon;
    [SerializeField]
    private Sprite blindIcon;
    [SerializeField]
    private Sprite dealerIcon;
    [SerializeField]
    private Sprite winIcon;
    [SerializeField]
    private Sprite noneIcon;

    [SerializeField]
    private Sprite roundDealerIcon;
    [SerializeField]
    private Sprite roundSbIcon;
    [SerializeField]
    private Sprite roundBbIcon;

    public GameObject bkgInfo;

    public int currAg;
    /// <summary>
    /// Running total shown on the bet panel. Reset leaves it unchanged, and only the HIDE_BET_PANEL
    /// handler sets it back to 0.
    /// </summary>
    public int currAgInBetChip;
    /// <summary>
    /// Last status passed to DisplayStatusBet. ResetStatus reads it to decide whether to keep the
    /// label.
    /// </summary>
    public BetStatus myStt;

    /// <summary>
    /// Number of cards in the last winning hand, set by DisplayWinType(int). It is 0 after Reset or
    /// for a hand with no listed card count.
    /// </summary>
    private int cardWinLeghth;

    public enum BetStatus
    {
        UP_BAI,
        THEO,
        CUOC_ALL,
        DEALER,
        TO,
        BBLIND,
        SBLIND,
        NONE
    }

    void Start()
    {
        // The listeners are registered with this object as owner. RESET_BET_PANEL sets the panel's
        // visibility and clears the display. HIDE_BET_PANEL hides it and zeroes the running bet.
        // HIDE_STATUS clears the non-sticky statuses.
        EventDispatcherExtendsion.registerListener(this, EventID.RESET_BET_PANEL, (sender, param) =>
        {
            this.DisplayBetPanel(false);
        });

        EventDispatcherExtendsion.registerListener(this, EventID.HIDE_BET_PANEL, (sender, param) =>
        {
            moneyPanel.SetActive(false);
            this.currAgInBetChip = 0;
        });

        EventDispatcherExtendsion.registerListener(this, EventID.HIDE_STATUS, (sender, param) =>
        {
            this.ResetStatus();
        });

        // Starts every seat from a blank display: zero amount, no status, no dealer marker and a
        // white avatar.
        Reset();
    }

    /// <summary>
    /// Adds moneyDisplay to the running bet rather than replacing it. For example, calls with 100
    /// and then 50 show 150. totalAg replaces currAg outright.
    /// </summary>
    public void DisPlayMoneyBet(int moneyDisplay, int totalAg)
    {
        currAg = totalAg;
        this.currAgInBetChip += moneyDisplay;
        moneyTxt.text = Us.Mobile.Utilites.MoneyHelper.FormatMoneyNormal(currAgInBetChip);
    }

    public void DisplayBetPanel(bool display)
    {
        // Reset runs after the visibility change, so showing the panel also blanks it.
        moneyPanel.SetActive(display);
        Reset();
    }

    IEnumerator DisplayMoneySmooth(int money)
    {
        this.currAg = money;
        float offSet = Mathf.Abs(currAg - money);
        float percent = offSet / 10;
        int temp = currAg;

        while (temp < money)
        {
            yield return new WaitForSeconds(0.05f);
            temp += Mathf.RoundToInt(percent);
            moneyTxt.text = Us.Mobile.Utilites.MoneyHelper.FormatMoneyNormal(temp);
        }
    }

    /// <summary>
    /// Also hides the status text's parent and restores the avatar colour that a fold tints.
    /// </summary>
    public void Reset()
    {
        this.currAg = 0;
        moneyTxt.text = "0 $";
        statusTxt.text = string.Empty;
        actionTxt.text = string.Empty;
        statusIcon.sprite = noneIcon;
        avatar.color = Color.white;
        statusTxt.transform.parent.gameObject.SetActive(false);
        this.iconDealerImage.sprite = noneIcon;
        this.cardWinLeghth = 0;
    }

    public void ResetStatus()
    {
        // Fold and all-in stay visible between rounds. Every other status has its icon and both
        // texts cleared.
        if (this.myStt != BetStatus.UP_BAI && this.myStt != BetStatus.CUOC_ALL)
        {
            this.statusIcon.sprite = noneIcon;
            this.statusTxt.text = string.Empty;
            this.actionTxt.text = string.Empty;
        }
    }

    /// <summary>
    /// Always activates the seat and shows the status box with a pop animation, even for statuses
    /// that only change the marker.
    /// </summary>
    public void DisplayStatusBet(BetStatus stt)
    {
        myStt = stt;
        gameObject.SetActive(true);
        StartCoroutine(StatusIconBlinking());
        statusTxt.transform.parent.gameObject.SetActive(true);

        switch (stt)
        {
            case BetStatus.UP_BAI:
                statusTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_up_lower");
                statusIcon.sprite = upBaiIcon;
                avatar.color = inActiveColor;
                SoundControl.instance.PlaySound("fold");
                break;

            case BetStatus.THEO:
                statusTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_theo_lower");
                statusIcon.sprite = theoIcon;
                SoundControl.instance.PlaySound("game_call");
                break;

            case BetStatus.CUOC_ALL:
                statusTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_tat_tay_lower");
                SoundControl.instance.PlaySound("allin");
                statusIcon.sprite = toIcon;
                break;

            case BetStatus.TO:
                statusTxt.text = AppConfig.ClientConfig.Language.GetText("ingame_to_lower");
                SoundControl.instance.PlaySound("game_call");
                statusIcon.sprite = toIcon;
                break;

            // The dealer and blind cases only change the round marker icon. The status text from
            // the previous call stays as it was.
            case BetStatus.DEALER:
                iconDealerImage.sprite = roundDealerIcon;
                break;

            case BetStatus.BBLIND:
                iconDealerImage.sprite = roundBbIcon;
                break;

            case BetStatus.SBLIND:
                iconDealerImage.sprite = roundSbIcon;
                break;

            // NONE clears the text but leaves the icon and the marker unchanged.
            default:
                statusTxt.text = string.Empty;
                break;
        }

    }

    /// <summary>
    /// DOTween scales the status box to 1.5 over 0.2 s, holds for about 0.1 s more, then scales it
    /// back to 1 over 0.2 s.
    /// </summary>
    IEnumerator StatusIconBlinking()
    {
        statusTxt.transform.parent.transform.DOScale(1.5f, 0.2f);
        yield return new WaitForSeconds(0.3f);
        statusTxt.transform.parent.transform.DOScale(1f, 0.2f);
    }

    void ResetActionText()
    {
        actionTxt.text = string.Empty;
    }

    public void DisplayWinType(string winType)
    {
        StartCoroutine(StatusIconBlinking());
        actionTxt.text = winType;
    }

    public string DisplayWinType(int winType)
    {
        // The default icon for every hand type. Only case 0 replaces it, with the fold icon.
        statusIcon.sprite = toIcon;

        switch (winType)
        {
            case 0:
                statusIcon.sprite = upBaiIcon;
                actionTxt.text = actionTxt.text = AppConfig.ClientConfig.Language.GetText("lieng_lose");
                break;
            case 1:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_mauthau");
                this.cardWinLeghth = 0;
                break;
            // Example: DisplayWinType(2) shows the poker_doi text, and GetWinCardLengthPoker then
            // returns 2. DisplayWinType(4) gives a length of 3.
            case 2:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_doi");
                this.cardWinLeghth = 2;
                break;
            case 3:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_thu");
                this.cardWinLeghth = 4;
                break;
            case 4:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_xam");
                this.cardWinLeghth = 3;
                break;
            case 5:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_sanh");
                this.cardWinLeghth = 5;
                break;
            case 6:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_thung");
                this.cardWinLeghth = 5;
                break;
            case 7:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_cu_lu");
                this.cardWinLeghth = 5;
                break;
            case 8:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_tu_quy");
                this.cardWinLeghth = 4;
                break;
            case 9:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_sanh_dong_chat");
                this.cardWinLeghth = 5;
                break;
            case 10:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_thung_pha_sanh");
                this.cardWinLeghth = 5;
                break;
            // Any value outside 0 to 10 shows poker_hoa_bai and sets the card count to 0. Case 0
            // leaves the count unchanged.
            default:
                actionTxt.text = AppConfig.ClientConfig.Language.GetText("poker_hoa_bai");
                this.cardWinLeghth = 0;
                break;
        }
        StartCoroutine(StatusIconBlinking());
        return actionTxt.text;
    }

    public int GetWinCardLengthPoker()
    {
        return this.cardWinLeghth;
    }
}
