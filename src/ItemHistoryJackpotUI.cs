/*
 * Shows one jackpot history row: winner name, bet unit, win amount, time and avatar. The avatar
 * comes from the shared ListAvata cache when present. Otherwise a coroutine downloads it, converts
 * it with CalculateCircleTexture and stores it back in the cache.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;
using Us.Mobile.Utilites;
using System;

public class ItemJackPotData
{
    public string UserId { get; set; }
    public string UserName { get; set; }
    public long MarkUnit { get; set; }
    public long MarkWin { get; set; }
    public int Vip { get; set; }
    public int Avatar { get; set; }
    public string TimeWin { get; set; }
    public int DiamondType { get;set; }
}

public class ItemHistoryJackpotUI : MonoBehaviour {

    [SerializeField] Text txt_tk;
    [SerializeField] Text txt_mc;
    [SerializeField] Text txt_thang;
    [SerializeField] Text txt_tg;
    [SerializeField] RawImage raw_avata;
    WWW www;
    public ItemJackPotData item { get; set; }

    public void SetUI()
    {
        txt_tk.text = item.UserName;
        txt_mc.text = MoneyHelper.FormatMoneyNormal(item.MarkUnit);
        txt_thang.text = MoneyHelper.FormatMoneyNormal(item.MarkWin);
        txt_tg.text = item.TimeWin;

        int ava = item.Avatar;
        // Avatar 0 means none. A random one is picked with Unity's int Range, whose upper bound is
        // exclusive, so it falls in 1..NUM_AVATA-1. It is written back to item so later redraws
        // keep the same face.
        if (ava == 0)
        {
            ava = UnityEngine.Random.Range(1, AppConfig.GameConfig.NUM_AVATA);
            item.Avatar = ava;
        }
        if (AppConfig.GameConfig.ListAvata[ava - 1] != null)
        {
            raw_avata.texture = AppConfig.GameConfig.ListAvata[ava - 1];
        }
        else
        {
            www = new WWW(Utils.buildAvatar(ava + ""));
            StartCoroutine(YieldLoadAvatar(ava));
        }
    }

    IEnumerator YieldLoadAvatar(int index)
    {
        // Waits to the end of the frame before yielding on the request.
        yield return new WaitForEndOfFrame();
        if (www != null)
        {
            yield return www;
            // On error the default avatar is shown and the coroutine restarts. Because www is now
            // null, the restart ends after one frame without downloading.
            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                www = null;
                LoadAssetBundle.LoadTexture(raw_avata, "ui", "avata_normal_in_game");
                StartCoroutine(YieldLoadAvatar(index));
                yield break;
            }

            if (www.isDone)
            {

                Texture2D temp = GameControl.instance.CalculateCircleTexture(www.texture, 180, 180, 90, 90, 90);
                // index is the 1-based avatar number, so avatar 5 is cached in slot 4.
                AppConfig.GameConfig.ListAvata[index - 1] = temp;
                raw_avata.texture = temp;

                www.Dispose();
                www = null;
            }
        }
    }
    public void SetAvata(Texture2D ava)
    {
        raw_avata.texture = ava;
    }
}
