/*
 * Classifies a hand of Xi To cards and returns the localized name of its type. GetWinTypeXiTo
 * first asks CheckGroup for the types built on repeated values: four of a kind, full house, two
 * pair, pair and three of a kind. Only when that returns the plain high-card text does it call
 * CheckThungSanh to test for flush and straight. Both helpers decode each card id the same way:
 * the value is (id-1)%8+7 and the suit is (id-1)/8.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TypeCardXiTo
{
    public TypeCardXiTo()
    {
    }

    public string GetWinTypeXiTo(int[] arr)
    {
        // Fewer than five ids gives an empty result, and no type is checked.
        if (arr.Length < 5)
        {
            return string.Empty;
        }
        string typeName = CheckGroup(arr);
        // The check compares against the localized high-card text, so CheckGroup's fallback must
        // use this same key for the flush and straight test to run.
        if (typeName.Equals(AppConfig.ClientConfig.Language.GetText("poker_mauthau")))
        {
            typeName = CheckThungSanh(arr);
        }
        return typeName;
    }

    int GetValueCardXiTo(int id)
    {
        if (id == 0)
        {
            return 0;
        }
        // Ids cycle through values 7..14 in blocks of eight. For example, id 1 gives 7, id 8 gives
        // 14, and id 9 gives 7 again in the next suit. Id 0 gives 0, which marks an empty slot.
        int value = (id - 1) % 8 + 7;
        return value;
    }

    string CheckGroup(int[] arrsCard)
    {
        List<int> arr1 = new List<int>();
        foreach (int i in arrsCard)
        {
            arr1.Add(GetValueCardXiTo(i));
            // Any id 0 leaves the whole hand unclassified, and the method returns empty text.
            if (GetValueCardXiTo(i) == 0)
                return string.Empty;
        }
        int[] arr = arr1.ToArray();
        Dictionary<int, int> dic = GetDuplicateValue(arr);
        int countDoi = 0;
        int countDieu = 0;
        foreach (KeyValuePair<int, int> item in dic)
        {
            if (item.Value == 2)
                countDoi++;
            if (item.Value == 3)
                countDieu++;
            if (item.Value == 4)
                return AppConfig.ClientConfig.Language.GetText("poker_tu_quy");
        }
        // The else binds to the inner if. One pair plus one triple is a full house; one pair alone
        // is a pair. For example, values 7,7,9,9,9 give countDoi 1 and countDieu 1.
        if (countDoi == 1)
            if (countDieu == 1)
                return AppConfig.ClientConfig.Language.GetText("poker_cu_lu");
            else
                return AppConfig.ClientConfig.Language.GetText("poker_doi");
        if (countDoi >= 2)
            return AppConfig.ClientConfig.Language.GetText("poker_thu");
        if (countDieu == 1 && countDoi == 0)
            return AppConfig.ClientConfig.Language.GetText("poker_xam");
        return AppConfig.ClientConfig.Language.GetText("poker_mauthau");

    }

    private string CheckThungSanh( int[] arr)
    {

        // The suit is the block of eight an id falls in: ids 1..8 are suit 0 and ids 9..16 are
        // suit 1.
        int chat = (arr[0]-1)  / 8;
        bool isThung = true;
        bool isSanh = true;
        bool isThungPha = false;
        for (int i = 1; i < arr.Length; i++)
        {
            if ((arr[i]-1) / 8!= chat)
                isThung = false;
        }
        List<int> arr1 = new List<int>();
        int sum = 0;
        foreach (int i in arr)
        {
            arr1.Add(GetValueCardXiTo(i));
            sum += GetValueCardXiTo(i);
        }
        // 60 is 10+11+12+13+14, the five highest values, so together with a straight this marks
        // the top straight.
        if (sum == 60)
            isThungPha = true;
        int[] arr1a = arr1.ToArray();
        Array.Sort(arr1a);
        for (int i = 0; i < arr1a.Length -1; i++)
        {
            // Values run 7..14 with no wrap-around, so a straight needs sorted values that each
            // rise by exactly one. Repeated values never reach here, because CheckGroup reports
            // them first.
            if ( ( arr1a[i] + 1) != arr1a[i + 1])
                isSanh = false;
        }
        if (isThung && isSanh)
        {
            if (isThungPha)
                return AppConfig.ClientConfig.Language.GetText("poker_thung_pha_sanh");
            else
                return AppConfig.ClientConfig.Language.GetText("poker_sanh_dong_chat");
        }
        if (isThung)
        {
            return AppConfig.ClientConfig.Language.GetText("poker_thung");
        }
        if (isSanh)
        {
            return AppConfig.ClientConfig.Language.GetText("poker_sanh");
        }

        return AppConfig.ClientConfig.Language.GetText("poker_mauthau");
    }

    Dictionary<int, int> GetDuplicateValue(int[] array)
    {


        // Counts how often each value occurs. For example, 7,7,9,9,9 gives {7:2, 9:3}.
        Dictionary<int, int> dic = new Dictionary<int, int>();

        foreach (int i in array)
        {
            if (dic.ContainsKey(i))
                dic[i]++;
            else
                dic[i] = 1;
        }
        return dic;
    }
}
