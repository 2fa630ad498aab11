/*
 * Loading panel that hides itself 15 seconds after each time it is enabled, unless HideLoading
 * deactivates it earlier.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelWaiting : MonoBehaviour
{
    public static PanelWaiting instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        StopCoroutine(waitHide());
        StartCoroutine(waitHide());
    }

    public void HideLoading()
    {
        this.gameObject.SetActive(false);
    }

    IEnumerator waitHide()
    {
        yield return new WaitForSeconds(15);
        // Deactivating the object also ends this coroutine.
        HideLoading();
    }
}
