/*
 * Shows one row of dice results: SetInfor keeps the array, loads a sprite named "ls_" plus each
 * value, and shows the sum, yellow above 10; ArrDicesValue returns the kept array.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemHistoryMiniDice : MonoBehaviour
{
    [SerializeField]
    private Text txt_value;
    [SerializeField]
    private Image[] img_dices;
    private int[] ArrDice;

    public void SetInfor(int[] xxx)
    {
        ArrDice = xxx;
        int total = 0;
        for (int i = 0; i < xxx.Length; i++)
        {
            total += xxx[i];
            // img_dices needs at least xxx.Length entries.
            LoadAssetBundle.LoadSprite(img_dices[i], "dice", "ls_" + xxx[i], null, null);
        }
        txt_value.text = total + string.Empty;
        txt_value.color = Color.white;
        if (total > 10)
        {
            txt_value.color = Color.yellow;
        }
    }
    public int[] ArrDicesValue()
    {
        return ArrDice;
    }
}
