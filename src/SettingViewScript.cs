/*
 * Runs the settings popup. It mirrors the sound, vibrate and invite options from
 * AppConfig.SettingConfig and writes changes back. The buttons shown depend on which scenes are
 * loaded. Every navigating action first hides the popup through UIPopUp and then runs its step in
 * the hide callback. Logout and quit are sent to SettingController by event name.
 */
using System.Collections.Generic;
using Interface;
using Us.Mobile.CoreBase;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SettingViewScript : BaseAppScript
{

    [SerializeField]
    private Toggle tg_sound;

    [SerializeField]
    private Toggle tg_vibrate;

    [SerializeField]
    private Toggle tg_invite;

    [SerializeField]
    private GameObject btn_change_bet;

    [SerializeField]
    private GameObject btn_ca_nhan;

    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
    }

    protected override IController CreateController()
    {
        return new SettingController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        StartCoroutine(init());
    }

    IEnumerator init()
    {
        yield return new WaitForEndOfFrame();
        // The toggles are set before the listeners are attached, so loading the saved values does
        // not trigger the handlers and write them back.
        tg_sound.isOn = AppConfig.SettingConfig.IsSound;
        tg_vibrate.isOn = AppConfig.SettingConfig.IsVibrate;
        tg_invite.isOn = AppConfig.SettingConfig.IsInvite;
        tg_sound.onValueChanged.AddListener(OnChangeAmThanh);
        tg_vibrate.onValueChanged.AddListener(OnChangeRung);
        tg_invite.onValueChanged.AddListener(OnChangeNhanLoiMoi);

        // Inside the lobby or a room, the personal-info button replaces the change-bet button. In
        // any other scene the reverse applies.
        if (SceneManager.GetSceneByName("lobby").isLoaded || SceneManager.GetSceneByName("room").isLoaded)
        {
            btn_change_bet.SetActive(false);
            btn_ca_nhan.SetActive(true);
        }
        else
        {
            btn_change_bet.SetActive(true);
            btn_ca_nhan.SetActive(false);
        }
    }

    public void OnClickCaNhan()
    {
        OnHide(() =>
        {
            LoadAssetBundle.LoadScene("info_player", "info_player");
        });
    }

    public void HandleLogoutRequest()
    {
        OnHide(() =>
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quitacc_thoattk"), () =>
            {
                // The logout packet is sent before the login scene loads, and only after the
                // player confirms.
                Controller.OnHandleUIEvent("SendLogout");
                LoadAssetBundle.LoadScene("login", "login");
            });
        });

    }

    public void OnClickThoatGame()
    {
        OnHide(() =>
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_quitgame_thoatgame"), () =>
            {
                Controller.OnHandleUIEvent("SendLogout");
                // Quitting sends the same logout first, so the server is told before the app
                // exits.
                GameControl.QuitApp();
            });
        });

    }

    public void OnClickReconnect()
    {
        PopupAndLoadingScript.instance.ShowLoading();
        // The flag is set before the login scene loads, and the popup is not hidden first, unlike
        // the other actions.
        AppConfig.GameConfig.isDisconnectFromGame = true;
        LoadAssetBundle.LoadScene("login", "login");
    }

    public void OnClickChangeBet()
    {
        OnHide(() =>
        {
            // Only a master may open the change-bet scene. Other players get a toast instead.
            if (AppConfig.ClientConfig.UserInfo.IS_MASTER)
            {
                LoadAssetBundle.LoadScene("change_bet", "change_bet");
            }
            else
            {
                PopupAndLoadingScript.instance.toast.showToast(AppConfig.ClientConfig.Language.GetText("popup_msg_change_bet"));
            }
        });
    }

    private void OnHide(UnityAction hideFinishCallback)
    {
        // hideFinishCallback runs after the dialog's hide finishes. That is why the callers put
        // their scene loads or confirmations inside it.
        GetComponent<UIPopUp>().HideDialog(hideFinishCallback);
    }

    public void OnChangeAmThanh(bool value)
    {
        // Writes straight to the shared config. Each toggle handler does the same for its own
        // option.
        AppConfig.SettingConfig.IsSound = value;
    }

    public void OnChangeNhanLoiMoi(bool value)
    {
        AppConfig.SettingConfig.IsInvite = value;
    }

    public void OnChangeRung(bool value)
    {
        AppConfig.SettingConfig.IsVibrate = value;
    }
}
