/*
 * Binds a UI Text to a localized string. Start registers the component for APP broadcasts and
 * fills the text from key. Each LangChanged message with payload 1 fills it again, and OnDestroy
 * unregisters so the receiver keeps no destroyed component.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Broadcast;

public class LangLocalize : MonoBehaviour, Messenger
{

    [SerializeField]
    private string key;

    /// <summary>
    /// Setting Key only stores it; the shown text changes on Start or on the next matching message.
    /// </summary>
    public string Key
    {
        get { return key; }
        set { this.key = value; }
    }

    void Awake()
    {
    }

    void Start()
    {
        BroadcastReceiver.Instance.AddMessenger(MessageCode.APP, this);
        OnChangeLanguage();
    }

    private void OnChangeLanguage()
    {
        Text txt = GetComponent<Text>();
        if (txt != null)
            txt.text = (AppConfig.ClientConfig.Language.GetText(key));

    }
    public void HandleMessage(MessageCode Code, MessageType Type, object Msg)
    {
        if (Code == MessageCode.APP)
        {
            HandleAppMessage(Type, Msg);
            return;
        }
    }

    public void HandleAppMessage(MessageType Type, object Msg)
    {
        if (Type == MessageType.LangChanged)
        {
            // Msg must be a boxed int or the unboxing throws; any int other than 1 leaves the text
            // unchanged.
            int mIndx = (int)Msg;
            if (mIndx == 1)
                OnChangeLanguage();
        }
    }

    void OnDestroy()
    {
        BroadcastReceiver.Instance.RemoveMessenger(MessageCode.APP, this);
    }

    IEnumerator RemoveBroadcast()
    {
        BroadcastReceiver.Instance.RemoveMessenger(MessageCode.APP, this);
        yield return null;
    }
}
