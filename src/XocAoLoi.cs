using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The Mini Dice bowl: shakes with the lid on, then lifts the lid to show the three dice.
/// </summary>
public class XocAoLoi : MonoBehaviour
{
    [SerializeField]
    Transform tf_bat;
    [SerializeField]
    Image[] img_dices;

    Vector3 vtBat;

    void Awake()
    {
        vtBat = tf_bat.localPosition;
    }

    public void XocTungChao(UnityAction callback)
    {
        StartCoroutine(Xoc(callback));
    }

    IEnumerator Xoc(UnityAction callback)
    {
        // The lid goes back on, then the bowl rocks left and right four times (about 1.2 s).
        tf_bat.localPosition = vtBat;
        Vector3 vtThis = transform.localPosition;
        for (int i = 0; i < 4; i++)
        {
            transform.DOLocalMove(vtThis + new Vector3(-20, 10, 0), 0.15f);
            yield return new WaitForSeconds(0.15f);
            transform.DOLocalMove(vtThis + new Vector3(20, -10, 0), 0.15f);
            yield return new WaitForSeconds(0.15f);
        }
        transform.localPosition = vtThis;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Shows the dice values (1..6, as text) and lifts the lid; callback runs once it is up.
    /// </summary>
    public void MoBat(UnityAction callback, string xx1, string xx2, string xx3)
    {
        string[] values = { xx1, xx2, xx3 };
        for (int i = 0; i < img_dices.Length && i < values.Length; i++)
        {
            LoadAssetBundle.LoadSprite(img_dices[i], "dice", "ls_" + values[i]);
        }
        tf_bat.DOLocalMoveY(vtBat.y + 250, 0.5f).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
}
