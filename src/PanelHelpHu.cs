/*
 * Builds the help list for the hu panel on start. After one frame it shows the loading overlay and
 * loads the Item_Gt_hu prefab. It then adds one copy per entry of
 * GameControl.instance.ListItemHelpHu under tf_parent and hides the overlay. The overlay stays up
 * until the prefab callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;


public class PanelHelpHu : MonoBehaviour
{
    [SerializeField]
    private Transform tf_parent;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        PopupAndLoadingScript.instance.ShowLoading();
        LoadAssetBundle.LoadPrefab("prefabs", "Item_Gt_hu", (GameObject objPre) => {
            for (int i = 0; i < GameControl.instance.ListItemHelpHu.Count; i++)
            {
                GameObject obj = GameObject.Instantiate(objPre);
                obj.transform.SetParent(tf_parent);
                // Position and scale are reset after reparenting so each item sits at its parent's
                // origin at its normal size.
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<ItemHelpHuUI>().SetUI(GameControl.instance.ListItemHelpHu[i]);
            }
            PopupAndLoadingScript.instance.HideLoading();
            // The loaded prefab serves only as the template for the copies and is destroyed
            // afterwards.
            Destroy(objPre);
        });
    }
}
