/*
 * Popup that lists friends who can be invited, in a recycled scroll view. The singleton instance
 * lets item rows remove themselves from list after an invite. Init replaces the data and fills the
 * scroll view. Refresh goes through the controller, and the prefab is loaded once and then reused.
 */
using UnityEngine;

using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using System.Collections.Generic;
using DG.Tweening;

public class InviteFriendViewScript : BaseAppScript {

    public static InviteFriendViewScript instance;

    [SerializeField] MyScrollView mysScrollView;
    public List<ItemInvite> list = new List<ItemInvite>();
    GameObject objItem;

	protected override void InitGameScriptInAwake()
	{
		base.InitGameScriptInAwake();
		instance = this;
	}
    protected override Interface.IController CreateController()
    {

        return new InviteFriendController(this);
    }
    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
    }

    /// <summary>
    /// Cells are cleared and list is replaced on every call. An empty array leaves the view empty
    /// and does not load the prefab.
    /// </summary>
    public void Init(ItemInvite[] list)
    {
        mysScrollView.ClearCells();

        this.list.Clear();
        this.list.AddRange(list);
        if (list.Length > 0)
        {
            // The first non-empty call loads the row prefab asynchronously and wires UpdateItem
            // once it arrives. The callback reads this.list.Count at that moment, so it sees the
            // latest data.
            if (objItem == null)
            {
                LoadAssetBundle.LoadPrefab("prefabs", "ItemInvite", (GameObject obj) =>
                {
                    objItem = obj;
                    mysScrollView.OnStartFillItem(objItem, this.list.Count);
                    mysScrollView.UpdateInfo = UpdateItem;
                });
            }
            else
            {
                // Once the prefab is cached, only the row count changes, and rows redraw through
                // UpdateItem.
                mysScrollView.totalCount = this.list.Count;
            }
        }
    }

    /// <summary>
    /// Called by the scroll view for each visible cell. Indexes past the list are ignored. Each row
    /// pops in with a staggered delay: index 4 starts after 0.2 s.
    /// </summary>
    void UpdateItem(GameObject obj, int index)
    {
        if (list.Count > index)
        {
            var temp = obj.GetComponent<ItemInviteUI>();
            temp.item = list[index];
            temp.SetUI();
            temp.transform.DOScale(1, 0.2f).SetDelay(index * 0.05f);
        }
    }

    public void OnClickRefresh()
    {
        PopupAndLoadingScript.instance.ShowLoading();
        Controller.OnHandleUIEvent("SendRefreshRequest");
    }

    public bool IsShow()
    {
        return isActiveAndEnabled;
    }

    public void OnHide()
    {
        GetComponent<UIPopUp>().HideDialog();
    }

}
