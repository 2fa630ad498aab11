/*
 * Shows one betting chip as a sprite and renames its GameObject after the value actually shown, so
 * other code can read the chip value from the name. SetInfoMucCuoc picks the sprite and can bind
 * the chip to a player. SetSize only resizes the image.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class IconChip : MonoBehaviour {
    public long muccuoc;
    public bool tattay = false;
    [SerializeField]
    Image muccuocImg;
    public PlayersViewScript player;
    public Transform parent;
    /// <summary>
    /// A null player keeps any earlier player and parent; otherwise parent becomes the player's
    /// second child transform. When tattay is set, muccuoc is stored but the special Chip_-1 sprite
    /// is shown.
    /// </summary>
    public void SetInfoMucCuoc(long muccuoc,PlayersViewScript player = null,long tienbandau = -1){
        
        this.muccuoc = muccuoc;
        if (player != null)
        {
            this.player = player;
            this.parent = player.transform.GetChild(1);
        }
        if (tattay) {
            LoadAssetBundle.LoadSprite(muccuocImg, "chip", "Chip_-1");
            gameObject.name = (-1) + "";
        } else {

            if (AssetBundleManager.Instance.bundleChip == null)
            {
                LoadAssetBundle.LoadSprite(muccuocImg, "chip", "Chip_" + muccuoc);
                gameObject.name = muccuoc.ToString();
            }
            else
            {
                // If a chip bundle is loaded, a value it lacks falls back to Chip_100. For
                // example, muccuoc 250 with no Chip_250 entry shows Chip_100 and names the object
                // "100".
                if (AssetBundleManager.Instance.bundleChip.Contains("Chip_" + muccuoc))
                {
                    LoadAssetBundle.LoadSprite(muccuocImg, "chip", "Chip_" + muccuoc);
                    gameObject.name = muccuoc.ToString();
                }
                else
                {
                    LoadAssetBundle.LoadSprite(muccuocImg, "chip", "Chip_" + 100);
                    gameObject.name = 100 + "";
                }
            }
        }
    }
  


    public void SetSize(float width,float height){
        muccuocImg.rectTransform.sizeDelta = new Vector2(width, height);
    }
}
