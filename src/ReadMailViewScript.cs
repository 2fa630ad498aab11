/*
 * Shows one mail in a popup. The mail is either a gold gift (itemReceiveGold) or an ordinary
 * message (itemMail), and isNhanTien records which. The caller must set the matching property
 * before calling SetUI, which reads it straight away. The single button then passes the item on to
 * the screen that owns it and closes the popup.
 */
using Interface;
using Us.Mobile.CoreBase;
using Us.Mobile.Utilites;
using UnityEngine;
using UnityEngine.UI;


public class ReadMailViewScript : BaseAppScript
{
    #region singleton
    public static ReadMailViewScript instance;
    #endregion

    [SerializeField]
    private Text txt_from;
    [SerializeField]
    private Text txt_content;
    [SerializeField]
    private Text txt_btn;
    [SerializeField]
    private UIPopUp ui;

    private bool isNhanTien;
    public ItemReceiveGold itemReceiveGold { get; set; }
    public ItemMailData itemMail { get; set; }


    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override IController CreateController()
    {
        return new ReadMailController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
    }

    public void SetUI(bool isNT)
    {
        isNhanTien = isNT;
        if (isNhanTien)
        {
            txt_btn.text = AppConfig.ClientConfig.Language.GetText("read_mail_nhan");
            txt_from.text = itemReceiveGold.item.nguoigui;
            // Example: a gift of 1000 shows as "(" + the formatted 1000 + " Gold) " followed by
            // the note.
            txt_content.text = "(" + MoneyHelper.FormatMoneyNormal(itemReceiveGold.item.tien) + " Gold) " + itemReceiveGold.item.noidung;
        }
        else
        {
            txt_btn.text = AppConfig.ClientConfig.Language.GetText("read_mail_tra_loi");
            txt_from.text = itemMail.From;
            txt_content.text = itemMail.Content;
        }
    }

    public void OnClick()
    {
        // The branch follows the last SetUI call. If the target screen's singleton is null,
        // nothing is forwarded, but the dialog still closes.
        if (isNhanTien)
        {
            if (BanhViewScript.instance != null)
            {
                BanhViewScript.instance.OnClickNhanGold(itemReceiveGold);
            }
        }
        else
        {
            if (MailViewScript.instance != null)
            {
                MailViewScript.instance.TraLoiThu(itemMail.From);
            }
        }
        ui.HideDialog();
    }
}
