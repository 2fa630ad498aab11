using Interface;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.CoreBase;

/// <summary>
/// The table chat popup: typed text, ready-made texts and emotions go to the table; the history
/// below is kept by HistoryMessage.
/// </summary>
public class ChatViewScript : BaseAppScript
{
    [SerializeField]
    InputField ip_chat;

    protected override IController CreateController()
    {
        return new ChatController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
    }

    public void OnClickSend()
    {
        string text = ip_chat.text.Trim();
        // An empty text is refused and the popup stays open.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        ip_chat.text = string.Empty;
        SendText(text);
    }

    /// <summary>
    /// A ready-made text, e.g. from a ButtonChatText button.
    /// </summary>
    public void OnClickChatText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        SendText(text);
    }

    void SendText(string text)
    {
        Controller.OnHandleUIEvent("SendTextRequest", text);
        OnClickBack();
    }

    /// <summary>
    /// An emotion code, e.g. from an ItemEmotion button.
    /// </summary>
    public void OnClickEmotion(string emotion)
    {
        Controller.OnHandleUIEvent("SendEmotionRequest", emotion);
        OnClickBack();
    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}
