/*
 * Static helpers that turn card ids into face values and name the result of a three-card hand as a
 * localized string. GetWinType checks, in order, for a zero first card, three equal values, a run
 * of three, Q-K-A, all face cards, and otherwise a points total.
 */
using System;
using UnityEngine;
using AppConfig;
public class TypeCardLieng : MonoBehaviour
{
    /// <summary>
    /// Maps ids in runs of 13 to values 2 through 14, then turns 14 into 1 so the ace is low. For
    /// example, id 1 gives 2, id 12 gives 13, id 13 gives 1, and id 14 gives 2 again. Id 0 gives 0.
    /// </summary>
    public static int GetValue(int id)
    {
        if (id == 0) return 0;
        int val = (id - 1) % 13 + 2;
        if (val == 14) val = 1;
        return val;
    }

    public static string GetWinType(int[] arr)
    {
        int c1 = GetValue(arr[0]);
        int c2 = GetValue(arr[1]);
        int c3 = GetValue(arr[2]);
        // Only the first card is checked for value 0. The hand then counts as the generic win
        // text, with no scoring.
        if (c1 == 0) return ClientConfig.Language.GetText("lieng_win");
        if (c1 == c2 && c2 == c3) return ClientConfig.Language.GetText("lieng_sap");
        int[] arraySort = new int[] { c1, c2, c3 };
        Array.Sort(arraySort);
        // A sorted run of three consecutive values counts as the straight. Since the ace is 1,
        // A-2-3 sorts to 1,2,3 and matches here.
        if (arraySort[1] - arraySort[0] == 1 && arraySort[2] - arraySort[1] == 1)
        {
            Debug.LogError("lieng a23");
            return ClientConfig.Language.GetText("lieng_lieng");
        }
        // With an ace present, a sum of 26 can only be 1+12+13, so this catches Q-K-A, which the
        // consecutive check above misses.
        if (c1 == 1 || c2 == 1 || c3 == 1)
        {
            if ((c1 + c2 + c3) == 26)
            {
                Debug.LogError("lieng qka");
                return ClientConfig.Language.GetText("lieng_lieng");
            }
        }
        // Three cards all above 10 (J, Q, K) get their own result before the points count.
        if (c1 > 10 && c2 > 10 && c3 > 10) return ClientConfig.Language.GetText("lieng_di");
        // Face cards count 0 toward points.
        if (c1 > 10) c1 = 0;
        if (c2 > 10) c2 = 0;
        if (c3 > 10) c3 = 0;
        // Points are the last digit of the sum, e.g. 7, 9 and K give 7+9+0=16, which gives 6.
        return ((c1 + c2 + c3) % 10) + ClientConfig.Language.GetText("lieng_diem");
    }
}
