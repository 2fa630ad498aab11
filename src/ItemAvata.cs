/*
 * Shows one selectable avatar in a picker. It caches the downloaded avatar as a circular texture
 * in the shared AppConfig.GameConfig.ListAvata array, so later rows with the same id skip the
 * download. Update polls the pending WWW request each frame.
 */
using UnityEngine;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;

public class ItemAvata : MonoBehaviour {

    [SerializeField]RawImage raw_avata;
    WWW www;
    int id;
    void Update()
    {
        if (www != null)
        {
            // Errors are checked before isDone, so a failed download shows the default avatar and
            // stops polling.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                www.Dispose();
                www = null;
				LoadAssetBundle.LoadTexture(raw_avata, "ui", "avata_normal_in_game");
                return;
            }
            if (www.isDone)
            {
               
				Texture2D temp = GameControl.instance.CalculateCircleTexture(www.texture,180,180,90,90,90);
				AppConfig.GameConfig.ListAvata[id-1] = temp;
				raw_avata.texture = temp;

                www.Dispose();
                www = null;
            }
        }
    }
    /// <summary>
    /// id is 1-based, because the cache slot is id-1. For example, id 3 uses ListAvata[2].
    /// </summary>
    public void SetInfo(int id)
    {
        this.id = id;
		if (AppConfig.GameConfig.ListAvata [id-1] != null) {
			raw_avata.texture = AppConfig.GameConfig.ListAvata [id-1];
		} else {
			www = new WWW(Utils.buildAvatar(id + ""));
		}
    }


    /// <summary>
    /// Records the chosen id on the player-info view before sending "changea" with A set to id.
    /// </summary>
    public void OnClickChangeAvata(){
        InfoPlayerViewScript.instance.Id_Avata_Select = id;
        var result = new JObject();
        result["evt"] = "changea";
        result["A"] = id;
        GameControl.instance.cubeia.sendService(result);
    }

}
