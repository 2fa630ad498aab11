/*
 * Sets the game's play type from the chosen button, has the room view run its effect if it exists,
 * then closes this popup.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Interface;

public class PanelSelectTypePlay : MonoBehaviour
{
    public void OnClickSelectNormal()
    {
        // Normal play is type 0 and solo is type 1; the value stays in the shared game config.
        AppConfig.GameConfig.TYPE_PLAY_GAME = 0;
        if (RoomViewScripts.instance != null)
        {
            RoomViewScripts.instance.RunEffect();
        }
        GetComponent<UIPopUp>().HideDialog();
    }

    public void OnClickSelectSolo()
    {
        AppConfig.GameConfig.TYPE_PLAY_GAME = 1;
        if (RoomViewScripts.instance != null)
        {
            RoomViewScripts.instance.RunEffect();
        }
        GetComponent<UIPopUp>().HideDialog();
    }

}
