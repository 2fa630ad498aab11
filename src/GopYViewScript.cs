/*
 * Backs a feedback panel with one input field. OnClickSend rejects empty text with a system
 * message; otherwise it forwards the text to GopYController's SendMsgRequest, shows the loading
 * overlay and clears the field. OnClickBack deactivates the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class GopYViewScript : BaseAppScript
{
    #region Declaration

    [SerializeField] InputField ip_text;

    #endregion Declaration

    #region Methodes
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
    }

    protected override Interface.IController CreateController()
    {
        return new GopYController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
    }

    public void OnClickSend()
    {
        string check = ip_text.text;
        // Only the exact empty string is rejected; text made only of whitespace is sent.
        if (check.Equals(string.Empty))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow("Không được để trống!");
            return;
        }
        Controller.OnHandleUIEvent("SendMsgRequest", check);
        PopupAndLoadingScript.instance.ShowLoading();
        ip_text.text = string.Empty;
    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }

    #endregion Methodes
}
