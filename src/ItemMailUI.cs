/*
 * Mail list entry. ItemMailData converts the timestamp to a date string when assigned. ItemMailUI
 * fills a row from it, shows an unread marker and forwards read, delete and reply clicks. Read and
 * delete go through callbacks injected by the owner, and reply goes to the MailViewScript
 * singleton.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;

public class ItemMailData
{
    public int Id { get; set; }
    public int Vip { get; set; }
    public string From { get; set; }
    public string Content { get; set; }
    public bool IsRead { get; set; }

    string timeDate;
    public string TimeDate
    {
        get
        {
            return timeDate;
        }
        // The incoming value is milliseconds since 1970-01-01, as text. The epoch is shifted to
        // local time before adding it, and only dd/MM/yyyy is kept. For example, "86400000"
        // becomes 02/01/1970. Non-numeric text makes double.Parse throw.
        set
        {
            double unixtimestamp = double.Parse(value);

            timeDate = new DateTime(1970, 1, 1).ToLocalTime().AddMilliseconds(unixtimestamp).ToString("dd/MM/yyyy");
        }
    }


}


public class ItemMailUI : MonoBehaviour {

    public delegate void CallBack();
    [SerializeField] Text txt_from;
    [SerializeField] Text txt_date;
    [SerializeField] Text txt_content;
    [SerializeField] GameObject img_isRead;
    public CallBack onClickRead;
    public CallBack onClickDelete;

   
    public ItemMailData item { get; set; }

    public void SetInfo(ItemMailData item)
    {
        this.item = item;
        txt_from.text = item.From;
        txt_date.text = item.TimeDate;
        txt_content.text = item.Content;
        img_isRead.SetActive(!item.IsRead);

    }

    /// <summary>
    /// Nothing happens without a delete callback. With one, a confirmation popup is shown and
    /// handed the callback to run.
    /// </summary>
    public void OnClickDelete()
    {
        if (onClickDelete != null)
        {
            PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("popup_delete_mail"), () => {
                onClickDelete();
            });
        }
    }

    /// <summary>
    /// The row is marked read locally even when no read callback is set.
    /// </summary>
    public void OnClickRead()
    {
        if (onClickRead != null)
        {
            onClickRead();
        }

        img_isRead.SetActive(false);
        item.IsRead = true;
    }

    public void OnClickReply()
    {
        MailViewScript.instance.TraLoiThu(item.From);
    }


    /// <summary>
    /// A null argument keeps the existing callback, so a handler cannot be cleared here.
    /// </summary>
    public void SetCallbackDelete(CallBack callbackdelete)
    {
        if (callbackdelete != null)
        {
            onClickDelete = callbackdelete;
        }
    }

    public void SetCallbackRead(CallBack callbackread)
    {
        if (callbackread != null)
        {
            onClickRead = callbackread;
        }
    }
}
