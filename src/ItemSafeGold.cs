/*
 * One denomination slot in a gold safe. In deposit mode a click sends an evt "10" request with the
 * amount and user name. In withdraw mode (isRut) it opens BanhViewScript's withdraw dialog with
 * the stored count and the ids in list_id. SetInfo chooses the mode and sprite. SetCount and
 * AddCountID track how many items the slot holds.
 */
using UnityEngine;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;

public class ItemSafeGold : MonoBehaviour {

    [SerializeField] Image img_value;
    [SerializeField] Image img_bkg;
    [SerializeField] Text txt_count;

    public bool isRut = false;
    public long money { get;set; }
    public int count { get; set; }

    public System.Collections.Generic.List<int> list_id = new System.Collections.Generic.List<int>();
    
    public void SetInfo(long money, int count, bool isRotate,int i)
    {
        // isRotate also sets the mode: withdraw slots show the background and tilt the icon 20°.
        img_bkg.enabled = isRotate;
        img_value.transform.localEulerAngles = new Vector3(0, 0, isRotate ? 20 : 0);
        this.money = money;
        isRut = isRotate;
        string path = "icon_50k";
        // Only six exact amounts have their own icon. Any other amount, such as 300000, keeps
        // icon_50k.
        switch (money)
        {
            case 50000:
                path = "icon_50k";
                break;
            case 200000:
                path = "icon_200k";
                break;
            case 500000:
                path = "icon_500k";
                break;
            case 1000000:
                path = "icon_1m";
                break;
            case 2000000:
                path = "icon_2m";
                break;
            case 5000000:
                path = "icon_5m";
                break;
        }
		LoadAssetBundle.LoadSprite(img_value, "ui", path);
        SetCount(count);
    }

    /// <summary>
    /// Increments count and records the id. Because count only grows, the list is only cleared when
    /// count started below zero.
    /// </summary>
    public void AddCountID(int id)
    {
        count++;
        txt_count.text = count + "";
        if (count <= 0)
        {
            txt_count.gameObject.SetActive(false);
            list_id.Clear();
        }
        else
        {
            txt_count.gameObject.SetActive(true);
            list_id.Add(id);
        }
    }
    /// <summary>
    /// A positive count leaves list_id unchanged, so ids added earlier stay. Zero or less hides the
    /// counter and clears the ids.
    /// </summary>
    public void SetCount(int count)
    {
        this.count = count;
        txt_count.text = count + "";
        if (count <= 0)
        {
            txt_count.gameObject.SetActive(false);
            list_id.Clear();
        }
        else
        {
            // The counter is shown whenever items are stored.
            txt_count.gameObject.SetActive(true);
        }
    }

    public void OnClick()
    {
        if (isRut)
        {
            // An empty withdraw slot shows a message instead of opening the dialog.
            if (count <= 0)
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("banh_ko_du_tien_rut"));
            }
            else
            {
                BanhViewScript.instance.ShowRut(money, count, list_id.ToArray());
            }
        }
        else
        {
            // The loading overlay is shown before the deposit request is sent.
            PopupAndLoadingScript.instance.ShowLoading();
            var result = new JObject();
            result["evt"] = "10";
            result["AG"] = money;
            result["Name"] = AppConfig.ClientConfig.UserInfo.UNAME;
            GameControl.instance.cubeia.sendService(result);
        }
    }
}
