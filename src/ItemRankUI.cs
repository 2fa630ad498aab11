/*
 * Leaderboard row. SetInfo fills rank, name and score text. Update then polls every frame until
 * the avatar texture for this row appears in the CaoThu or VuaBai view's texture_avatas table, and
 * sets it once. The table is chosen by item.IsInGame and indexed by IndexTab, then Rank-1.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;
using DG.Tweening;

public class ItemRankData
{
    public int IndexTab { get; set; }
    public int Rank { get; set; }
    public string Name { get; set; }
    public int Avata_Id { get; set; }
    public string Facebook_Id { get; set; }
    public int Vip { get; set; }
    public int Score { get; set; }
    public bool IsLoaded { get; set; }
    public bool IsInGame { get;set; }
}

public class ItemRankUI : MonoBehaviour {

    [SerializeField] Text txt_rank;
    [SerializeField] Text txt_name;
    [SerializeField] Text txt_score;
    public RawImage raw_avata;
    [SerializeField] public GameObject objBorderAvatar;

    /// <summary>
    /// Set once the avatar is applied, which stops the per-frame polling in Update.
    /// </summary>
    bool isAvatarSet = false;
    public ItemRankData item { get; set; }

    public void SetInfo(ItemRankData item)
    {
        this.item = item;
        txt_rank.text = item.Rank + "";
        txt_name.text = item.Name;
        txt_score.text = item.Score + "";
    }

    /// <summary>
    /// Waits one second, then grows the avatar border.
    /// </summary>
    IEnumerator IEScaleAvatar()
    {
        yield return new WaitForSeconds(1f);
        ScaleAvatar();
    }

    void Update()
    {
        if (isAvatarSet || item == null)
        {
            return;
        }

        // Rank is 1-based, so rank 1 reads slot 0. Both views' singletons must exist while a row
        // with data is active, or the lookup throws.
        if (item.IsInGame)
        {
            if (CaoThuViewScript.instance.texture_avatas[item.IndexTab].Count > item.Rank - 1 && CaoThuViewScript.instance.texture_avatas[item.IndexTab][item.Rank - 1] != null)
            {
                SetActiveAvatar(true);
                raw_avata.texture = CaoThuViewScript.instance.texture_avatas[item.IndexTab][item.Rank - 1];
                isAvatarSet = true;
            }
        }
        else
        {
            if (VuaBaiViewScript.instance.texture_avatas[item.IndexTab].Count > item.Rank - 1 && VuaBaiViewScript.instance.texture_avatas[item.IndexTab][item.Rank - 1] != null)
            {
                SetActiveAvatar(true);
                raw_avata.texture = VuaBaiViewScript.instance.texture_avatas[item.IndexTab][item.Rank - 1];
                isAvatarSet = true;
            }
        }
    }

	/// <summary>
	/// Border visibility is a no-op when no border object is assigned.
	/// </summary>
	public void SetActiveAvatar(bool isActive)
	{
		if (objBorderAvatar != null)
		{
			objBorderAvatar.SetActive(isActive);
		}
	}

    public void ScaleAvatar()
    {
        if (objBorderAvatar != null)
        {
            objBorderAvatar.transform.DOScale(1, 0.4f);
        }
    }
}
