using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the Xoc Dia history: the four pieces of one past result, and the arrow on the newest row.
/// </summary>
public class ItemHistoryXocDia : MonoBehaviour
{
    [SerializeField]
    Image[] img_quan;
    [SerializeField]
    GameObject obj_arrow;

    public int result { get; private set; }

    /// <summary>
    /// result is the server code 1..6; it maps to the number of white pieces as on the table:
    /// 1→2, 2→3, 3→0, 4→3, 5→1, 6→4.
    /// </summary>
    public void SetInfo(int result)
    {
        this.result = result;
        int[] whites = { 0, 2, 3, 0, 3, 1, 4 };
        int numWhites = result >= 1 && result <= 6 ? whites[result] : 0;
        for (int i = 0; i < img_quan.Length; i++)
        {
            LoadAssetBundle.LoadSprite(img_quan[i], "ui", i < numWhites ? AppConfig.UIName.UI_XOC_DIA_WHITE : AppConfig.UIName.UI_XOC_DIA_ORANGE);
        }
    }

    public void SetShowArrow(bool isShow)
    {
        obj_arrow.SetActive(isShow);
    }

    /// <summary>
    /// Points the arrow up (list closed) or down (list open).
    /// </summary>
    public void SetArrowUp(bool isUp)
    {
        obj_arrow.transform.localEulerAngles = new Vector3(0, 0, isUp ? 0 : 180);
    }
}
