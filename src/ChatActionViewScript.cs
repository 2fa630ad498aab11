using Interface;
using UnityEngine;
using Us.Mobile.CoreBase;

/// <summary>
/// Menu shown beside a seat when it is tapped: throws an action ("*f1".."*f7") at that player,
/// or kicks them when IsShowKick is set.
/// </summary>
public class ChatActionViewScript : BaseAppScript
{
    [SerializeField]
    GameObject btn_kick;

    /// <summary>Name of the seat's player, set by the seat view.</summary>
    public string namePlayer { get; set; }
    public bool IsShowKick { get; set; }

    protected override IController CreateController()
    {
        return new ChatActionController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
        // The menu starts hidden until the seat is tapped.
        gameObject.SetActive(false);
    }

    public bool isShow()
    {
        return gameObject.activeSelf;
    }

    public void OnShowAction()
    {
        btn_kick.SetActive(IsShowKick);
        gameObject.SetActive(true);
    }

    public void OnHideAction()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the menu on the table side of the seat: right of a left seat, left of a right seat,
    /// above a bottom seat, below the others.
    /// </summary>
    public void SetAnchor(Align_Anchor align)
    {
        switch (align)
        {
            case Align_Anchor.LEFT:
                transform.localPosition = new Vector3(150f, 0, 0);
                break;
            case Align_Anchor.RIGHT:
                transform.localPosition = new Vector3(-150f, 0, 0);
                break;
            case Align_Anchor.BOT:
                transform.localPosition = new Vector3(0, 150f, 0);
                break;
            default:
                transform.localPosition = new Vector3(0, -150f, 0);
                break;
        }
    }

    /// <summary>
    /// action is one of "*f1".."*f7" (beer, bomb, tomato, handshake, flower, kiss, water).
    /// </summary>
    public void OnClickAction(string action)
    {
        Controller.OnHandleUIEvent("SendChatAction", namePlayer, action);
        OnHideAction();
    }

    public void OnClickKick()
    {
        Controller.OnHandleUIEvent("SendKickPlayer", namePlayer);
        OnHideAction();
    }
}
