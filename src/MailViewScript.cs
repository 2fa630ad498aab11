using System.Collections.Generic;
using Interface;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.CoreBase;

/// <summary>
/// Mail box: a system tab (admin mail) and a tab of mail from other players, each listed in
/// ItemMail rows, and a panel to write a mail or reply to one.
/// </summary>
public class MailViewScript : BaseAppScript
{
    public static MailViewScript instance;

    [SerializeField]
    Toggle tg_hethong, tg_nguoichoi;
    [SerializeField]
    Transform tf_parent_mail;
    [SerializeField]
    GameObject obj_send;
    [SerializeField]
    InputField ip_name, ip_content;

    List<ItemMailData> listHeThong = new List<ItemMailData>();
    List<ItemMailData> listNguoiChoi = new List<ItemMailData>();
    bool isHeThong = true;

    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override IController CreateController()
    {
        return new MailController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        tg_hethong.onValueChanged.AddListener(value => { if (value && !isHeThong) ClickHeThong(); });
        tg_nguoichoi.onValueChanged.AddListener(value => { if (value && isHeThong) ClickNguoiChoi(); });
        obj_send.SetActive(false);
        ClickHeThong();
    }

    public bool isShow()
    {
        return isActiveAndEnabled;
    }

    /// <summary>
    /// Keeps the list of its kind and shows it when that tab is open.
    /// </summary>
    public void InitMail(List<ItemMailData> list, bool isAdmin)
    {
        List<ItemMailData> target = isAdmin ? listHeThong : listNguoiChoi;
        target.Clear();
        target.AddRange(list);
        if (isAdmin == isHeThong)
        {
            ShowList();
        }
    }

    /// <summary>
    /// Opens the system tab and asks the server for the admin mail.
    /// </summary>
    public void ClickHeThong()
    {
        ShowTab(true);
    }

    public void ClickNguoiChoi()
    {
        ShowTab(false);
    }

    void ShowTab(bool isAdmin)
    {
        // The flag is set first, so the toggle listeners see no change and do not call back.
        isHeThong = isAdmin;
        tg_hethong.isOn = isAdmin;
        tg_nguoichoi.isOn = !isAdmin;
        ShowList();
        Controller.OnHandleUIEvent("SendMailListRequest", isAdmin);
    }

    void ShowList()
    {
        List<ItemMailData> list = new List<ItemMailData>(isHeThong ? listHeThong : listNguoiChoi);
        for (int i = 0; i < tf_parent_mail.childCount; i++)
        {
            Destroy(tf_parent_mail.GetChild(i).gameObject);
        }
        if (list.Count == 0)
        {
            return;
        }
        LoadAssetBundle.LoadPrefab("prefabs", "ItemMail", (objPre) =>
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject obj = Instantiate(objPre);
                obj.transform.SetParent(tf_parent_mail);
                obj.transform.localScale = Vector3.one;
                var it = obj.GetComponent<ItemMailUI>();
                it.SetInfo(list[i]);
                it.SetCallbackRead(() => OnClickRead(it));
                it.SetCallbackDelete(() => OnClickDelete(it));
            }
            Destroy(objPre);
        }, null);
    }

    void OnClickRead(ItemMailUI it)
    {
        // An unread mail is marked read on the server and taken off the mail count.
        if (!it.item.IsRead)
        {
            Controller.OnHandleUIEvent("SendReadMailRequest", it.item.Id);
            if (AppConfig.GameConfig.NUM_MAIL > 0)
            {
                AppConfig.GameConfig.NUM_MAIL--;
            }
            if (LobbyViewScript.instance != null)
            {
                LobbyViewScript.instance.SetTextNumMail();
            }
            if (RoomViewScripts.instance != null)
            {
                RoomViewScripts.instance.SetTextNumMail();
            }
        }
        ItemMailData item = it.item;
        LoadAssetBundle.LoadScene("read_mail", "read_mail", () =>
        {
            ReadMailViewScript.instance.itemMail = item;
            ReadMailViewScript.instance.SetUI(false);
        }, 0.01f);
    }

    void OnClickDelete(ItemMailUI it)
    {
        Controller.OnHandleUIEvent("SendDeleteMailRequest", it.item.Id);
        listHeThong.Remove(it.item);
        listNguoiChoi.Remove(it.item);
        Destroy(it.gameObject);
    }

    /// <summary>
    /// Opens the writing panel with the receiver filled in.
    /// </summary>
    public void TraLoiThu(string name)
    {
        obj_send.SetActive(true);
        ip_name.text = name;
        ip_content.text = string.Empty;
    }

    public void OnClickVietThu()
    {
        TraLoiThu(string.Empty);
    }

    public void OnClickSend()
    {
        string name = ip_name.text.Trim();
        string content = ip_content.text.Trim();
        if (string.IsNullOrEmpty(name))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow("Bạn chưa nhập tên người nhận!");
            return;
        }
        if (string.IsNullOrEmpty(content))
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow("Không được để trống!");
            return;
        }
        Controller.OnHandleUIEvent("SendMailRequest", name, content);
        obj_send.SetActive(false);
    }

    public void OnClickCloseSend()
    {
        obj_send.SetActive(false);
    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}
