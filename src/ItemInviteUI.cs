/*
 * One row in the invite-friend list. SetUI renders name, formatted money and VIP level. OnClick
 * sends an "ivp" invite with T "1" and the friend's Id, then animates the row away.
 */
using UnityEngine;

using UnityEngine.UI;
using Us.Mobile.Utilites;
using DG.Tweening;
using LitJson;
using Newtonsoft.Json.Linq;

public class ItemInvite {

    public int Id { get; set; }
    public string Name { get; set; }
    public long Money { get; set; }
    public int Vip { get; set; }
    
}

public class ItemInviteUI : MonoBehaviour
{
    [SerializeField]
    Text txt_name;
    [SerializeField]
    Text txt_money;
    [SerializeField]
    Text txt_vip;
    [SerializeField]
    UIButton btn_invite;

    public ItemInvite item { get; set; }

    public void SetUI()
    {
        txt_name.text = item.Name;
        txt_money.text = MoneyHelper.FormatRelativelyWithoutUnit(item.Money);
        // VIP level shows as "V" plus the number, for example "V3".
        txt_vip.text = "V" + item.Vip;
    }

    public void OnClick()
    {
        var result = new JObject();
        result["evt"] = "ivp";
        result["T"] = "1";
        result["OID"] = item.Id;
		result ["AG"] = AppConfig.GameConfig.TableBet;
        GameControl.instance.cubeia.sendService(result);

		
		// After the 0.2 s shrink, the row is destroyed and its data removed from the popup's list,
		// so later refills do not show it again.
		this.transform.DOScale (0, 0.2f).OnComplete (delegate {
			
			Destroy(this.gameObject);
			if(InviteFriendViewScript.instance != null) {
				InviteFriendViewScript.instance.list.Remove(item);
			}
		});
    }
}
