/*
 * Drives a bet-change panel whose single slider indexes GameControl.instance.lItemBet. A coroutine
 * started from Start sets the range and attaches OnValueChangeBet, which stores the selected
 * entry's Mark in bet, shows it in txt_bet and switches the plus and minus buttons at the ends.
 * The click handlers step and clamp the index, and OnClickOk sends bet to
 * PanelChangeBetController's ChangeBetRequest.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class PanelChangeBetViewScript : BaseAppScript
{
    #region Declaration

    [SerializeField] Slider slider_bet;
    [SerializeField] Text txt_bet;
    [SerializeField] UIButton btn_add_bet;
    [SerializeField] UIButton btn_sub_bet;
    int bet;

    int max_index_bet, min_index_bet;

    #endregion Declaration

    #region Methodes
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
    }

    protected override Interface.IController CreateController()
    {
        return new PanelChangeBetController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        StartCoroutine(init());
    }

    IEnumerator init()
    {
        yield return new WaitForEndOfFrame();
        slider_bet.wholeNumbers = true;
        min_index_bet = 0;
        // An empty lItemBet gives -1, which the guard below uses to skip the first handler call.
        max_index_bet = GameControl.instance.lItemBet.Count - 1;
        slider_bet.minValue = min_index_bet;
        slider_bet.maxValue = max_index_bet;

        slider_bet.onValueChanged.AddListener(OnValueChangeBet);

        // Setting 0 on a slider already at 0 does not raise onValueChanged, so the handler is
        // called directly to set bet from the first list entry.
        slider_bet.value = 0;
        if (max_index_bet >= min_index_bet)
            OnValueChangeBet(slider_bet.value);
    }

    public void OnClickOk()
    {
        Controller.OnHandleUIEvent("ChangeBetRequest", bet);
    }

    void onHide(UnityEngine.Events.UnityAction hideFinishCallback)
    {
        GetComponent<UIPopUp>().HideDialog(hideFinishCallback);
    }

    /// <summary>
    /// value is truncated to an index. The top end disables plus, the bottom end disables minus,
    /// and anything between enables both. With a single entry, the top-end branch wins.
    /// </summary>
    void OnValueChangeBet(float value)
    {
        bet = (int)GameControl.instance.lItemBet[(int)value].Mark;
        txt_bet.text = MoneyHelper.FormatRelativelyWithoutUnit((int)bet);

        if (value >= max_index_bet)
        {
            btn_add_bet.enabled = false;
            btn_sub_bet.enabled = true;
        }

        else if (value <= min_index_bet)
        {
            btn_add_bet.enabled = true;
            btn_sub_bet.enabled = false;
        }

        else
        {
            btn_add_bet.enabled = true;
            btn_sub_bet.enabled = true;
        }
    }

    /// <summary>
    /// Steps up one and clamps at max_index_bet. Button states are set here because assigning the
    /// unchanged value at the top raises no slider event.
    /// </summary>
    public void OnClickAddBet()
    {
        int value = (int)slider_bet.value;
        value++;
        if (value >= max_index_bet)
        {
            value = max_index_bet;
            btn_add_bet.enabled = false;
            btn_sub_bet.enabled = true;
        }
        else
        {
            btn_add_bet.enabled = true;
            btn_sub_bet.enabled = true;
        }
        slider_bet.value = value;
    }

    /// <summary>
    /// Steps down one and clamps at min_index_bet, which is 0.
    /// </summary>
    public void OnClickSubBet()
    {
        int value = (int)slider_bet.value;
        value--;
        if (value <= min_index_bet)
        {
            value = min_index_bet;
            btn_add_bet.enabled = true;
            btn_sub_bet.enabled = false;
        }
        else
        {
            btn_add_bet.enabled = true;
            btn_sub_bet.enabled = true;
        }
        slider_bet.value = value;
    }
    #endregion Methodes
}
