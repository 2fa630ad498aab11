/*
 * Shows one seat at this card table: name, money, VIP level, avatar, ready and master markers,
 * floating money and status text, chat and emotion animations. SetInfoPlayers fills the fields and
 * chooses the avatar source. It uses a cached texture in AppConfig.GameConfig.ListAvata, or
 * downloads by avatar id, or uses the Facebook picture when the id is 0. Update polls the WWW
 * download each frame: on success it rounds the texture and caches non-Facebook avatars, and on
 * error it loads a default avatar. Card work goes to the linked CardMauBinh, which gets this view
 * as its player.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.Utilites;
using Spine.Unity;

public class PlayersViewScriptMauBinh : MonoBehaviour
{
    [SerializeField]
    private Text displaynameTxt;
    [SerializeField]
    private Text moneyTxt;
    [SerializeField]
    private Text vipTxt;
    [SerializeField]
    private RawImage avatarImg; // Chứa Avatar
    /// <summary>
    /// The pending avatar download, or null when none is running.
    /// </summary>
    private WWW www;
    public bool isSit;
    [SerializeField]
    private GameObject objInfo;
    [SerializeField]
    private GameObject objReady;
    public bool isMaster
    {
        get;
        set;
    }
    [SerializeField]
    private GameObject objMaster;
    [SerializeField]
    private Text effect_txt;
    [SerializeField]
    private Text txt_type_card;

    public int sitNumber = -1;

    public bool isPlaying
    {
        get;
        set;
    }
    [SerializeField]
    private ChatPlayer chatPlayer;      // Clss chat normal
    [SerializeField]
    private ChatActionViewScript chatAction;  // Class chat Action
    public CardMauBinh cardMauBinh;           // Class chứa thông tin bài trên tay
    public long money
    {
        get;
        set;
    }
    [SerializeField]
    private GameObject objWin;
    [SerializeField]
    private GameObject objXoay;
    [SerializeField]
    private TankViewScript tankViewScript;

    private string namePlayer;          // Tên Player
    private int vip;                    // Vip Player
    private int numCardHand;            // Số bài trên tay
    private bool issfb;
    private int indexAva; // index avatar
    void Update()
    {
        if (www != null)
        {
            // The error check comes first, so a failed request loads the default avatar rather
            // than an empty texture.
            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                www = null;
                LoadAssetBundle.LoadTexture(avatarImg, "ui", "avata_normal_in_game");
            }
            else if (www.isDone)
            {
                var tex = GameControl.instance.CalculateCircleTexture(www.texture, 180, 180, 90, 90, 90);
                if (!issfb)
                {
                    // The cache slot is the avatar id minus one, so id 3 fills slot 2. Facebook
                    // pictures are never cached.
                    AppConfig.GameConfig.ListAvata[indexAva - 1] = tex;
                }
                avatarImg.texture = tex;
                www.Dispose();
                www = null;
            }
        }
    }

    public void SetTurn(bool isDenLuot = true, float time = 20f)
    {
        
    }

    /// <summary>
    /// Get the name of player.
    /// </summary>
    public string GetNamePlayer()
    {
        return namePlayer;
    }

    /// <summary>
    /// Show Thông tin Player 
    /// </summary>
    /// <param name="_name">Tên.</param>
    /// <param name="money">Tiền.</param>
    /// <param name="vip">Vip.</param>
    /// <param name="avatarid">Avatarid.</param>
    /// <param name="fid">ID FB.</param>
    public void SetInfoPlayers(string _name, string money, int vip, string avatarid, string fid)
    {
        // long.Parse and int.Parse throw FormatException for non-numeric money or avatar id.
        this.money = long.Parse(money);
        this.vip = vip;
        namePlayer = _name;
        cardMauBinh.player = this;
        SetActivePlayers(true);
        displaynameTxt.text = _name;
        gameObject.name = _name;
        SetTien(this.money);
        SetVip(vip);
        indexAva = int.Parse(avatarid);
        // An id of 0 means the Facebook picture for fid. Any other id uses the cache first and
        // downloads only on a miss.
        if (indexAva != 0)
        {
            if (AppConfig.GameConfig.ListAvata[indexAva - 1] != null)
            {
                // A cache hit disposes any download still running, so Update cannot replace the
                // cached texture afterwards.
                if (www != null)
                {
                    www.Dispose();
                    www = null;
                }
                avatarImg.texture = AppConfig.GameConfig.ListAvata[indexAva - 1];
            }
            else
            {
                www = new WWW(Utils.buildAvatar(avatarid));
                issfb = false;
            }
        }
        else
        {
            www = new WWW(Utils.buildFBAvatar(fid));
            issfb = true;
        }
    }

    /// <summary>
    /// Onoff hiển Thị Thông tin Player트.
    /// </summary>
    public void SetActivePlayers(bool isSit)
    {
        this.isSit = isSit;
        if (objInfo != null)
        {
            objInfo.SetActive(isSit);
        }
        // The chat bubble is hidden every time a seat is shown or cleared.
        chatPlayer.SetVisible(false);
    }

    public void ChatAction()
    {
        // No action menu is offered for the user's own seat or while spectating.
        if (namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || GameControl.instance.IsView)
        {
            return;
        }
        if (MauBinhViewScript.instance != null)
        {
            if (!chatAction.isShow())
            {
                // Every other seat's menu is closed first, so only one menu is open at a time.
                MauBinhViewScript.instance.HideChatActionInPlayer();
                // Kick is offered only when the view allows it, the target's VIP is not above the
                // user's level, the target's money is not above the user's silver cash, and the
                // table bet exceeds 2000.
                if (MauBinhViewScript.instance.GettShowKick() && vip <= AppConfig.ClientConfig.UserInfo.LEVEL
                                                              && money <= AppConfig.ClientConfig.UserInfo.CASH_SILVER && AppConfig.GameConfig.TableBet > 2000)
                    chatAction.IsShowKick = true;
                else
                    chatAction.IsShowKick = false;
                chatAction.OnShowAction();
            }
            else
            {
                chatAction.OnHideAction();
            }

        }
    }

    public void HideChatAction()
    {
        chatAction.gameObject.SetActive(false);
    }
    public void SetReady(bool isReady)
    {
        if (objReady != null)
        {
            objReady.SetActive(isReady);
        }

    }

    public void SetActiveMaster(bool isShow)
    {
        if (objMaster != null)
        {
            objMaster.SetActive(isShow);
        }
        isMaster = isShow;
    }

    public void SetPlaying(bool isPlay)
    {

        this.isPlaying = isPlay;


    }
    public void SetBoLuot()
    {
        effect_txt.text = "Bỏ Lượt";
        effect_txt.gameObject.SetActive(true);
    }

    /// <summary>
    /// DOKill stops an earlier float, so repeated calls restart from y 80. The text rises to 130
    /// over 2 s and then hides. Positive amounts get a "+ " prefix, and zero is never shown.
    /// </summary>
    public void HienTienBiTruHoacDuocCong(long money)
    {
        string strMoney = MoneyHelper.FormatMoneyNormal(money);
        effect_txt.transform.DOKill();
        effect_txt.transform.localPosition = new Vector3(0, 80, 0);
        effect_txt.text = strMoney;
        if (money > 0)
            effect_txt.text = "+ " + strMoney;
        if (money != 0)
            effect_txt.gameObject.SetActive(true);
        effect_txt.transform.DOLocalMoveY(130, 2F)
            .OnComplete(() =>
            {
                effect_txt.gameObject.SetActive(false);
            });
    }

    public void HienTienVaHieuUngKhiKetThucGame(long money)
    {
        // At game end a zero result hides the text. A positive result also shows the win objects
        // for 2 s.
        if (money == 0)
        {
            effect_txt.gameObject.SetActive(false);
            return;
        }
        string strMoney = MoneyHelper.FormatMoneyNormal(money);
        effect_txt.text = strMoney;
        if (money > 0)
        {
            effect_txt.text = "+" + strMoney;
            objWin.SetActive(true);
            objXoay.SetActive(true);
            StartCoroutine(DisableWinEffect());
        }

        effect_txt.gameObject.SetActive(true);
        effect_txt.transform.DOKill();
        effect_txt.transform.localPosition = new Vector3(0, 80, 0);

        effect_txt.transform.DOLocalMoveY(130, 2F)
            .OnComplete(() =>
            {
                effect_txt.gameObject.SetActive(false);
            });
    }
    private IEnumerator DisableWinEffect()
    {
        yield return new WaitForSeconds(2f);
        objWin.SetActive(false);
        objXoay.SetActive(false);
    }
    public void SetTien(long money)
    {
        // A negative balance is shown as 0.
        if (money <= 0)
            money = 0;
        moneyTxt.text = MoneyHelper.FormatMoneyNormal(money);
    }

    public void SetVip(int vip)
    {
        vipTxt.text = "V" + vip.ToString();
    }

    public void SapXepLaiBaiTrenTay()
    {

    }

    public void SetActiveCardHand()
    {
        cardMauBinh.SetActiveCard(false);
    }

    public void SetXepBaiXong()
    {
        effect_txt.gameObject.SetActive(true);
        effect_txt.text = "Xếp Xong";
        // Passes whether this seat belongs to the logged-in user, by name, so CardMauBinh can
        // treat the user's own hand differently.
        cardMauBinh.SetSoBai(namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME));
    }

    public void SetXepLaiBai()
    {
        effect_txt.gameObject.SetActive(false);
        cardMauBinh.SetXepLai(namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME));
    }

    public void SetEffectText(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            effect_txt.gameObject.SetActive(false);
            return;
        }
        effect_txt.gameObject.SetActive(true);
        effect_txt.text = str;
        StartCoroutine(DisableWinEffect());
    }

    public void SetTypeCard(string str, Vector3 lcPositon, bool isMe = false)
    {
        if (string.IsNullOrEmpty(str))
        {
            txt_type_card.gameObject.SetActive(false);
            return;
        }
        // The user's own seat gets the larger font (60 against 50), and the text is shown
        // uppercased.
        if (isMe)
        {
            txt_type_card.fontSize = 60;
        }
        else
        {
            txt_type_card.fontSize = 50;
        }
        
        txt_type_card.transform.localPosition = lcPositon;
        txt_type_card.gameObject.SetActive(true);
        txt_type_card.text = str.ToUpper();
    }
    public void SetChat(string msg)
    {
        chatPlayer.SetText(msg);
    }

    public void SetPositionChatLeft(bool isLeft)
    {
        chatPlayer.SetPosition(isLeft);

    }

    public void SetPositionChatAction(Align_Anchor align)
    {
        chatAction.namePlayer = namePlayer;
        chatAction.SetAnchor(align);
    }

    public void SetChatEmotion(string type)
    {
        // The first character of type is dropped to get the prefab name in the emotions bundle, so
        // a type of "xabc" loads "abc". The loaded object is attached here and destroyed 0.4 s
        // after its Spine animation completes.
        type = type.Substring(1);
        LoadAssetBundle.LoadPrefab("emotions", type, (objPre) =>
        {
            GameObject obj = objPre;
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<SkeletonGraphic>().AnimationState.Complete += (a) =>
                {
                    Destroy(obj, 0.4f);
                };
        });
    }

    /// <summary>
    /// Hands the target and callback to the tank view unchanged.
    /// </summary>
    public void FirePlayerSapHam(Transform playerSapHam, UnityEngine.Events.UnityAction callback)
    {
        tankViewScript.FirePlayer(playerSapHam, callback);
    }

}
