/*
 * Drives the create-table popup with two sliders. The bet slider's value is an index into
 * GameControl.instance.lItemBet, and the player slider runs from 2 up to a per-game maximum. Setup
 * runs in a coroutine after Start and wires both sliders to handlers that store the chosen bet
 * mark and player count and switch the plus and minus buttons at the range ends. The click
 * handlers step and clamp a slider, and OnClickOk passes bet and nuser to CreateTableController.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class CreateTableViewScript : BaseAppScript
{
    #region Declaration

    [SerializeField] Slider slider_bet, slider_nuser;
    [SerializeField] Text txt_bet, txt_nuser;
    [SerializeField] UIButton btn_add_bet;
    [SerializeField] UIButton btn_sub_bet;
    [SerializeField] UIButton btn_add_user;
    [SerializeField] UIButton btn_sub_user;
    /// <summary>
    /// bet holds the Mark of the selected lItemBet entry, not the slider index.
    /// </summary>
    int bet;
    int max_index_bet, min_index_bet;
    int max_index_user, min_index_user;
    /// <summary>
    /// nuser is the chosen player count; it stays 1 until init runs the player handler.
    /// </summary>
    int nuser = 1;

    #endregion Declaration

    #region Methodes
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
    }

    protected override Interface.IController CreateController()
    {
        return new CreateTableController(this);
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
        slider_nuser.wholeNumbers = true;
        min_index_bet = 0;
        max_index_bet = GameControl.instance.lItemBet.Count - 1;
        slider_bet.minValue = min_index_bet;
        slider_bet.maxValue = max_index_bet;

        // This local shadows the nuser field and only holds the player maximum for the current
        // game: 9 for POKER, XOCDIA and MINIDICE, 5 for LIENG, BACAY and XITO, and 4 otherwise.
        int nuser = 4;
        switch (int.Parse(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID))
        {
            case AppConfig.DefineGameID.POKER:
            case AppConfig.DefineGameID.XOCDIA:
            case AppConfig.DefineGameID.MINIDICE:
                nuser = 9;
                break;
            case AppConfig.DefineGameID.LIENG:
            case AppConfig.DefineGameID.BACAY:
            case AppConfig.DefineGameID.XITO:
                nuser = 5;
                break;
            default:
                nuser = 4;
                break;

        }

        min_index_user = 2;
        max_index_user = nuser;
        slider_nuser.minValue = min_index_user;
        slider_nuser.maxValue = max_index_user;

        slider_bet.onValueChanged.AddListener(OnValueChangeBet);
        slider_nuser.onValueChanged.AddListener(OnValueChangeNUser);

        // Calling the handler here fills bet and txt_bet from entry 0 even when the slider already
        // sat at 0 and raised no event.
        slider_bet.value = 0;
        OnValueChangeBet(slider_bet.value);
        // 1 is below the minimum of 2, so the slider clamps it to 2; OnValueChangeNUser
        // is then called directly and sets nuser to 2.
        slider_nuser.value = 1;
        OnValueChangeNUser(slider_nuser.value);
    }

    /// <summary>
    /// The event name matches CreateTableController.OnCreateTable, which reads bet as para[0] and
    /// nuser as para[1].
    /// </summary>
    public void OnClickOk()
    {
        Controller.OnHandleUIEvent("OnCreateTable", bet, nuser);
    }

    void onHide(UnityEngine.Events.UnityAction hideFinishCallback)
    {
        GetComponent<UIPopUp>().HideDialog(hideFinishCallback);
    }

    /// <summary>
    /// The float value is truncated to an index; wholeNumbers keeps it integral. With a single
    /// entry, 0 is both minimum and maximum, so the first branch wins and minus stays enabled,
    /// though OnClickSubBet still clamps to 0.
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
    /// With a maximum of 5, value 5 disables plus, value 2 disables minus, and 3 or 4 enables both.
    /// </summary>
    void OnValueChangeNUser(float value)
    {
        nuser = (int)value;
        txt_nuser.text = nuser + string.Empty;

        if (value >= max_index_user)
        {
            btn_add_user.enabled = false;
            btn_sub_user.enabled = true;
        }

        else if (value <= min_index_user)
        {
            btn_add_user.enabled = true;
            btn_sub_user.enabled = false;
        }

        else
        {
            btn_add_user.enabled = true;
            btn_sub_user.enabled = true;
        }
    }

    /// <summary>
    /// At index 3 of 0..3, value becomes 4 and is clamped back to 3. The slider value is then
    /// unchanged and raises no event, so the button states must be set here rather than by the
    /// handler.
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
    /// Mirrors OnClickAddBet, clamping at min_index_bet.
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

    public void OnClickAddUser()
    {
        int value = (int)slider_nuser.value;
        value++;
        if (value >= max_index_user)
        {
            value = max_index_user;
            btn_add_user.enabled = false;
            btn_sub_user.enabled = true;
        }
        else
        {
            btn_add_user.enabled = true;
            btn_sub_user.enabled = true;
        }
        slider_nuser.value = value;
    }

    /// <summary>
    /// Clamping at min_index_user keeps the count from going below 2.
    /// </summary>
    public void OnClickSubUser()
    {
        int value = (int)slider_nuser.value;
        value--;
        if (value <= min_index_user)
        {
            value = min_index_user;
            btn_add_user.enabled = true;
            btn_sub_user.enabled = false;
        }
        else
        {
            btn_add_user.enabled = true;
            btn_sub_user.enabled = true;
        }
        slider_nuser.value = value;
    }
    #endregion Methodes
}
