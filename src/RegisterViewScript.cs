/*
 * Registration form that checks the entered name and password and sends them through its
 * RegisterController. If the connection is not up, it connects and retries every 0.5 seconds
 * through WaitConnect until the connection is ready. ClickBack shrinks the form and slides the
 * login view back into place.
 */
using System;
using System.Collections;
using DG.Tweening;
using Interface;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using com.cubeia.firebase.io.protocol;
using System.Text.RegularExpressions;

public class RegisterViewScript:BaseAppScript
{
    public static RegisterViewScript instance;

    public Transform mainTf;
    public InputField inputName, inputPass, inputConfirmPass;
    private Coroutine waitConnectCoroutine;

    #region BaseScript implementation

    protected override void InitGameScriptInAwake() {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override IController CreateController() {
        return new RegisterController(this);
    }

    protected override void InitGameScriptInStart() {
        base.InitGameScriptInStart();
    }

    #endregion

    /// <summary>
    /// Each field is trimmed before it is checked, so spaces at either end are ignored.
    /// </summary>
    public void SendRegisterRequest() {
        if (GameControl.instance.cubeia.isConnected()) {
            string username = inputName.text.Trim();
            string pass = inputPass.text.Trim();
            string confirmPass = inputConfirmPass.text.Trim();
            // The name must be 6 to 20 ASCII letters or digits; for example "abc12" (5 chars) or
            // "abc_123" (underscore) shows the invalid-name message.
            if (string.IsNullOrEmpty(username) || username.Length < 6 || username.Length > 20 || !System.Text.RegularExpressions.Regex.IsMatch(username, "^([a-zA-Z0-9])+$"))
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("register_tenkhonghople"));
            }
            else
            {
                // The password has the same 6 to 20 letters-or-digits rule, checked only after the
                // name passes.
                if (string.IsNullOrEmpty(pass) || pass.Length < 6 || pass.Length > 20 || !System.Text.RegularExpressions.Regex.IsMatch(pass, "^([a-zA-Z0-9])+$"))
              {
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("register_matkhauyeu"));
              }
                else
                {
                if (!pass.Equals(confirmPass)) {
                    PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("register_matkhau_khonggiongnhau"));
                } else {
                    // The server reply to this request clears the loading overlay shown next.
                    Controller.OnHandleUIEvent("SendRegisterRequest", username, pass);
                    PopupAndLoadingScript.instance.ShowLoading();
                    // The credentials are stored before any reply arrives, so they are set even if
                    // registration fails.
                    AppConfig.ClientConfig.UserInfo.UNAME = username.Trim();
                    AppConfig.ClientConfig.UserInfo.PASSWORD = pass.Trim();
                    // A pending retry is cancelled so that the form is not sent a second time.
                    if (waitConnectCoroutine != null) {
                        StopCoroutine(waitConnectCoroutine);
                        waitConnectCoroutine = null;
                    }
                }
                }
            }
        } else {
            // Each retry calls Connect again while the client is still unconnected.
            GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            // Stopping the old retry first leaves at most one WaitConnect pending.
            if (waitConnectCoroutine != null) {
                StopCoroutine(waitConnectCoroutine);
            }
            waitConnectCoroutine = StartCoroutine(WaitConnect());
        }
    }

    IEnumerator WaitConnect() {
        yield return new WaitForSeconds(0.5f);
        SendRegisterRequest();
    }

    public void ResetFields() {
        inputName.text = string.Empty;
        inputPass.text = string.Empty;
        inputConfirmPass.text = string.Empty;
    }

    public void ClickBack() {
        // The login view move and the isReg reset wait until the 0.2 s shrink is done.
        mainTf.DOScale(0, 0.2f).OnComplete(() =>
        {
            LoginViewScript.instance.transform.DOLocalMoveX(152.3f, 0.2f);
            AppConfig.GameConfig.isReg = false;
            gameObject.SetActive(false);
        });

    }

}
