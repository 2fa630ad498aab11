/*
 * Drives the player-info screen, which has panels for a new name, a password change and an avatar
 * grid. It creates an InfoPlayerController and forwards button input to it by event name. Input is
 * checked locally before anything is sent. The avatar grid fills one item at a time after the
 * first frame. Which panels appear depends on the Facebook first-login flag in the shared client
 * config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Interface;
using Us.Mobile.CoreBase;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.Utilites;
using System.Text.RegularExpressions;

public class InfoPlayerViewScript : BaseAppScript
{

    #region singleton
    /// <summary>
    /// Set in Awake, so other scripts can reach the screen only after it has awoken. A second
    /// instance replaces the reference.
    /// </summary>
    public static InfoPlayerViewScript instance;
    public int Id_Avata_Select;
    #endregion

    [SerializeField]
    private GameObject obj_doiten;

    [SerializeField]
    private GameObject obj_doimk;

    [SerializeField]
    private GameObject obj_avata;


    [SerializeField]
    private InputField ip_phone;
    [SerializeField]
    private InputField ip_name;

    [SerializeField]
    private InputField ip_old_pass;
    [SerializeField]
    private InputField ip_new_pass;
    [SerializeField]
    private InputField ip_again_pass;
    /// <summary>
    /// Public and overwritten on every update attempt, including attempts that fail validation.
    /// </summary>
    public string old_pass;
    public string new_pass;

    [SerializeField]
    private Transform tf_parent_avta;

    [SerializeField]
    private InputField ip_change_ten;


    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        // Set before Start runs, so the reference is ready by the time LoadAvata is started.
        instance = this;
    }

    protected override IController CreateController()
    {

        return new InfoPlayerController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        StartCoroutine(LoadAvata());

        // When the flag is greater than 0, only the rename panel shows. Otherwise the password and
        // avatar panels show and the rename panel is hidden.
        obj_doiten.SetActive(AppConfig.ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK > 0);
        obj_doimk.SetActive(AppConfig.ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK <= 0);
        obj_avata.SetActive(AppConfig.ClientConfig.UserInfo.IS_FIRST_TIME_LOGIN_FACEBOOK <= 0);
    }

    public void OnClickUpdateInfo()
    {
        string phone = ip_phone.text;
        string name = ip_name.text;
        // Only the phone is required. An empty name is still sent.
        if (phone.Equals(System.String.Empty))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_khong_de_trong"));
            return;
        }
        Controller.OnHandleUIEvent("SendUpdateInfoRequest", phone, name);

        // The success message appears right after the request is queued, whatever the server later
        // answers.
        PopupAndLoadingScript.instance.messageSytem.OnShow("Cập nhật thành công!");

    }

    public void OnClickUpdateAccount()
    {
        old_pass = ip_old_pass.text;
        new_pass = ip_new_pass.text;
        string repass = ip_again_pass.text;
        // The checks run in a fixed order and stop at the first failure, each with its own
        // message. The order is: empty old password, empty new password, empty repeat, old
        // password different from the locally stored UserInfo.PASSWORD, new password different
        // from the repeat, and finally the format check.
        if (String.IsNullOrEmpty(old_pass))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("setting_oldpassnull"));
            return;
        }
        if (String.IsNullOrEmpty(new_pass))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("setting_newpassnull"));
            return;
        }
        if (String.IsNullOrEmpty(repass))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("setting_renewpassnull"));
            return;
        }
        if (!old_pass.Equals(AppConfig.ClientConfig.UserInfo.PASSWORD))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("setting_oldpasserr"));
            return;
        }
        if (!new_pass.Equals(repass))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("register_matkhau_khonggiongnhau"));
            return;
        }

        // Each password must be one or more ASCII letters or digits. For example "abc123" passes,
        // while "abc 123" or "mật1" fail.
        if (!Regex.IsMatch(new_pass, "^([a-zA-Z0-9])+$") || !Regex.IsMatch(repass, "^([a-zA-Z0-9])+$"))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("register_matkhauyeu"));
            return;
        }
        // The loading overlay stays up until something hides it. This method does not hide it.
        PopupAndLoadingScript.instance.ShowLoading();
        Controller.OnHandleUIEvent("SendUpdateAccountRequest", old_pass, new_pass);
        // The three fields are cleared only after a request is sent. Failed validation leaves them
        // as they are.
        ip_old_pass.text = string.Empty;
        ip_new_pass.text = string.Empty;
        ip_again_pass.text = string.Empty;
    }

    //load avt
    IEnumerator LoadAvata()
    {
        // Waiting one frame lets the screen finish its first layout before the asset-bundle load
        // starts.
        yield return new WaitForEndOfFrame();
        LoadAssetBundle.LoadPrefab("prefabs", "ItemAvata", (GameObject objPre) => {
            StartCoroutine(CreateItemAvata(objPre));
        });
    }

    IEnumerator CreateItemAvata(GameObject objPre)
    {
        // Items are numbered from 1 to NUM_AVATA inclusive. With NUM_AVATA = 3, items 1, 2 and 3
        // appear about 0.1 s apart.
        for (int i = 1; i <= AppConfig.GameConfig.NUM_AVATA; i++)
        {
            GameObject obj = GameObject.Instantiate(objPre);
            obj.transform.SetParent(tf_parent_avta);
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<ItemAvata>().SetInfo(i);
            yield return new WaitForSeconds(.1f);
        }
        // The loaded prefab serves only as a template, so it is destroyed once every copy exists.
        Destroy(objPre);
    }

    public void OnClickChangeName()
    {
        string name = ip_change_ten.text.Trim();
        // The trimmed name must be 6 to 20 characters of ASCII letters, digits or underscore. For
        // example "  ab_12  " trims to "ab_12", which has 5 characters and is rejected.
        if (String.IsNullOrEmpty(name) || (name.Length < 6 || name.Length > 20) || !Regex.IsMatch(name, "^([a-zA-Z0-9_])+$"))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("register_tenkhonghople"));
            return;
        }
        PopupAndLoadingScript.instance.ShowLoading();
        Controller.OnHandleUIEvent("SendChangeNameRequest", name);

    }

    public void OnClickBack()
    {
        // Hides the screen without destroying it, so the singleton reference stays valid.
        gameObject.SetActive(false);
    }
}
