/*
 * Lobby tile for one game. UpdateIcon stores the game id and ip. A click plays a short wobble and
 * hands both values to LobbyViewScript.
 */
using UnityEngine;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;
using DG.Tweening;

public class ItemGame : MonoBehaviour {
    public Image img_game;

    string gameid = string.Empty;
    string ip = string.Empty;

    public void UpdateIcon(string id,string ip)
    {
        gameid = id;
        this.ip = ip;
        // Ids missing from ListIconGame keep the current sprite but are still stored for clicks.
        if (AppConfig.GameConfig.ListIconGame.ContainsKey(id))
        {
			LoadAssetBundle.LoadSprite(img_game, "ui", AppConfig.GameConfig.ListIconGame[id]);
        }
    }
   
    /// <summary>
    /// The wobble swings to -20°, 0, 20° and 0, 0.05 s each, for 0.2 s in total. The lobby call
    /// runs immediately and does not wait for it to finish.
    /// </summary>
    public void ClickItemGame(){
        
        Tween t1 = gameObject.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.05f);
        Tween t2 = gameObject.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f);
        Tween t3 = gameObject.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.05f);
        Tween t4 = gameObject.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f);
        Sequence s = DOTween.Sequence();
        s.Append(t1);
        s.Append(t2);
        s.Append(t3);
        s.Append(t4);
		s.Play ().OnComplete (delegate {
		});
        if (LobbyViewScript.instance != null)
        {
            LobbyViewScript.instance.ClickItemGame(gameid, ip);
        }
    }

    public string GetID()
    {
        return gameid;
    }

    public string GetIP()
    {
        return ip;
    }
}
