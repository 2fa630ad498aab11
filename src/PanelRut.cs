/*
 * Popup for choosing how many ids from a given array to submit. SetInfo sets a slider from 0 to
 * sum, resets the count, and picks an icon by the amount. The slider callback copies the slider
 * value into count. ClickOk sends the first count ids through GameControl's cubeia service and
 * then hides the popup.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelRut : MonoBehaviour {

    [SerializeField]
    Image img_value;

    [SerializeField]
    Text txt_sum, txt_count;

    [SerializeField]
    Slider slider;
    int[] id;
    int count;

    public void SetInfo(long money, int sum, int[] id)
    {
        this.id = id;
        slider.maxValue = sum;
        slider.value = 0;
        txt_sum.text = "Bạn có " + sum;
        count = 0;
        txt_count.text = string.Empty + count;

        string url = "icon_50k";
        // An amount that matches none of the six cases keeps the icon_50k default.
        switch (money)
        {
            case 50_000:
                url = "icon_50k";
                break;
            case 200_000:
                url = "icon_200k";
                break;
            case 500_000:
                url = "icon_500k";
                break;
            case 1000_000:
                url = "icon_1m";
                break;
            case 2000_000:
                url = "icon_2m";
                break;
            case 5000_000:
                url = "icon_5m";
                break;
        }
        LoadAssetBundle.LoadSprite(img_value, "ui", url,null, null);
    }

    public void OnValueChangeSlider()
    {
        count = (int)slider.value;
        txt_count.text = count + string.Empty;
    }

    public void ClickOk()
    {
        Debug.LogError("=======   " + count);
        if (count > 0)
        {
            JObject js = new JObject();
            js["evt"] = "15";
            js["T"] = 2;
            // Copies the first count ids; count 3 sends id[0] to id[2]. This needs id to have at
            // least sum entries, since count can reach sum.
            int[] arr = new int[count];
            for (int i = 0; i < count; i++)
            {
                arr[i] = id[i];
            }
            JArray jsArr = JArray.FromObject(arr);
            js["Arr"] = jsArr;
            Debug.LogError(js.ToString());
            GameControl.instance.cubeia.sendService(js);
        }
        // The popup closes whether or not anything was sent, and a count of 0 sends nothing.
        GetComponent<UIPopUp>().HideDialog();
    }
}
