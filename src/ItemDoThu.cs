/*
 * Shows one exchangeable prize with its cost, value text and a picture downloaded from item.Link.
 * SetInfo fills the texts and starts the download. Update polls the WWW request each frame and
 * assigns the texture when it finishes.
 */
using UnityEngine;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;
using Us.Mobile.Utilites;

public class ItemDoThuData {
    public string Name { get; set; }
    public string Type { get; set; }
    public string Link { get; set; }
    public long Cost { get; set; }
}

public class ItemDoThu : MonoBehaviour {

    [SerializeField] RawImage raw_item;
    [SerializeField] Text txt_cost;
    [SerializeField] Text txt_value_card;
    WWW www;


    public ItemDoThuData item { get; set; }

    void Update(){
        if (www != null)
        {
            // On error the request is dropped and the picture stays as it was.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                www.Dispose();
                www = null;
                return;
            }

            if (www.isDone)
            {
                raw_item.texture = www.texture;

                www.Dispose();
                www = null;
            }
        }
    }
    

    /// <summary>
    /// When isThe is true, Name must be numeric, because long.Parse throws otherwise. The number is
    /// then formatted as money; other items show Name as is.
    /// </summary>
    public void SetInfo(ItemDoThuData item, bool isThe){
        this.item = item;

        txt_cost.text = MoneyHelper.FormatRelativelyWithoutUnit(item.Cost);
        if (isThe)
        {
            long a = long.Parse(item.Name);
            txt_value_card.text = MoneyHelper.FormatMoneyNormal(a);
        }
        else
        {
            txt_value_card.text = item.Name;
        }

        www = new WWW(item.Link);
    }

}
