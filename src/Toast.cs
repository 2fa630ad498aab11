/*
 * Shows a message over a fading image. showToast fades in over 0.2 s, holds for 2.5 s, then fades
 * out and hides. ShowReconnect fades in and stays up. An empty or null message hides it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class Toast : MonoBehaviour
{
    [SerializeField]
    private Text txt;

    [SerializeField]
    private Image img;

    public void showToast(string mess)
    {
        if (!string.IsNullOrEmpty(mess))
        {
            txt.text = mess.Trim();
            gameObject.SetActive(true);
            // Killing any running fade lets a new message restart from transparent without an
            // older fade-out hiding it.
            img.DOKill();
            img.color = new Color32(255, 255, 255, 0);
            img.DOFade(1, 0.2f).OnComplete(wait);
        }
        else
            gameObject.SetActive(false);
    }

    private void wait()
    {
        img.DOFade(0, 0.2f).SetDelay(2.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void ShowReconnect(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            txt.text = msg.Trim();
            gameObject.SetActive(true);
            img.DOKill();
            img.color = new Color32(255, 255, 255, 0);
            // This fade has no completion callback, so the message stays until something hides the
            // object.
            img.DOFade(1, 0.2f);
        }
        else
            gameObject.SetActive(false);
    }
}
