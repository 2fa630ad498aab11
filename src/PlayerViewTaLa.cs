/*
 * Runs one seat at a card table. SetInfoPlayers fills in the name, money and VIP labels, then
 * shows the avatar from the shared AppConfig.GameConfig.ListAvata cache or starts a WWW download,
 * which Update polls every frame until it fails or finishes. SetTurn starts the turn Timer and
 * moves the shared highlight onto this seat. The ready label, the "an chot" label and the rank
 * label all reuse txt_ready, so each of them first kills running tweens and resets scale, position
 * and font before drawing. effect_txt floats money changes upward, and ChatAction opens or closes
 * the per-seat action menu while a TaLaView instance exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Us.Mobile.Utilites;
using Spine.Unity;
using Spine;
using UnityEngine.Events;
using View;

public class PlayerViewTaLa : MonoBehaviour {
    [SerializeField]
    Text displaynameTxt;
    [SerializeField]
    Text moneyTxt;
    [SerializeField]
    Text vipTxt;
    [SerializeField]
    RawImage avatarImg;
    /// <summary>
    /// Avatar download still in progress. While it is non-null, Update keeps polling it, and
    /// SetInfoPlayers disposes it before starting another so an earlier seat occupant's picture is
    /// not applied.
    /// </summary>
    WWW www;

    [SerializeField]
    GameObject objInfo;
    [SerializeField]
    Text txt_ready;
    [SerializeField]
    GameObject objMaster;
    [SerializeField]
    Timer turn_time;
    [SerializeField]
    Text effect_txt;
    [SerializeField]
    ChatPlayer chatPlayer;
    [SerializeField]
    ChatActionViewScript chatAction;
    [SerializeField]
    GameObject objWin;
    [SerializeField]
    GameObject objXoay;

    /// <summary>
    /// Set by SetInfoPlayers. ChatAction calls Equals on it, so it must be assigned before the menu
    /// is opened.
    /// </summary>
    string namePlayer;
    public bool isMaster { get; set; }
    public bool isPlaying { get; set; }
    public bool isTurn { get; set; }
    public long money { get; set; }

    int vip;
    /// <summary>
    /// True when the current download came from the fid URL. Update then skips caching, because
    /// that path has indexAva 0 and no ListAvata slot.
    /// </summary>
    bool issfb;
    /// <summary>
    /// One-based index into ListAvata taken from avatarid. Zero selects the fid URL instead.
    /// </summary>
    int indexAva;
    public bool isSit;

    /// <summary>
    /// Passing true starts a countdown of time seconds and shows the shared highlight, if it is
    /// hidden, over this seat. Passing false sets the timer to 0 and leaves the highlight where it
    /// is.
    /// </summary>
    public void SetTurn(bool isDenLuot = true, float time = 20f)
    {
        isTurn = isDenLuot;
        if (isDenLuot)
        {
            turn_time.SetTime(time);
            if (HighLightViewScript.Instance != null)
            {
                if (!HighLightViewScript.Instance.isShow)
                {
                    HighLightViewScript.Instance.SetVisibleHighLight(true);
                }
                HighLightViewScript.Instance.HighLightTo(gameObject);
            }
        }
        else
        {
            turn_time.SetTime(0);
        }
    }

    public string GetNamePlayer()
    {
        return namePlayer;
    }
    /// <summary>
    /// Stays -1 until assigned. SetRank plays its sounds only when this is 0.
    /// </summary>
    public int sitNumber = -1;
    public CardTaLa cardTaLaManager;
    /// <summary>
    /// long.Parse and int.Parse throw on non-numeric money or avatarid strings.
    /// </summary>
    public void SetInfoPlayers(string _name,string money,int vip,string avatarid,string fid,int[] cardsDanh=null,int[][] cardsHa=null)
    {
        this.money = long.Parse(money);
        this.vip = vip;
        this.namePlayer = _name;
        SetActivePlayers(true);
        displaynameTxt.text = _name;
        gameObject.name = _name;
        SetTien(this.money);
        SetVip(vip);
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
        indexAva = int.Parse(avatarid);
        // For example, avatarid "3" reads ListAvata[2]. If that slot is filled, the cached texture
        // is shown at once. Otherwise the image is downloaded and Update writes it into that slot.
        if (indexAva != 0)
        {
            if (AppConfig.GameConfig.ListAvata[indexAva - 1] != null)
            {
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
    /// Polls the pending download once per frame. On error it loads the bundled default avatar.
    /// When it is done it converts the texture through CalculateCircleTexture and shows it. In both
    /// cases it disposes the request so polling stops.
    /// </summary>
    void Update()
    {
        if (www != null)
        {
            //Wait for download to complete
            if (!String.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                www = null;
                LoadAssetBundle.LoadTexture(avatarImg, "ui", "avata_normal_in_game");
            }
            else
            {
                if (www.isDone)
                {
                    Texture2D t = GameControl.instance.CalculateCircleTexture(www.texture, 180, 180, 90, 90, 90);
                    // Only stock avatars are cached. For the fid path indexAva is 0, and indexAva
                    // - 1 would be -1.
                    if (!issfb)
                        AppConfig.GameConfig.ListAvata[indexAva - 1] = t;
                    avatarImg.texture = t;
                    www.Dispose();
                    www = null;
                }
            }
            
        }
       
    }

    public void SetVip(int vip)
    {
        // For example, vip 3 is shown as "V3".
        vipTxt.text = "V" + vip;
    }
    /// <summary>
    /// Records whether the seat is occupied and shows or hides the info panel to match. The chat
    /// bubble is hidden on every call.
    /// </summary>
    public void SetActivePlayers(bool isSit)
    {
        this.isSit = isSit;
        if (objInfo != null)
        {
            objInfo.SetActive(isSit);
        }
       
        chatPlayer.SetVisible(false);
    }

    public void ChatAction()
    {

        // No menu opens for the local player's own seat or while GameControl.instance.IsView is
        // set.
        if (namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || GameControl.instance.IsView)
        {
            return;
        }
        if (TaLaView.instance!=null)
        {
            if (!chatAction.isShow())
            {
                // Other seats' menus are closed before this one opens.
                TaLaView.instance.HideChatActionInPlayer();
                // The kick option is offered only when the table allows it, the target's VIP is at
                // most the local LEVEL, the target's money is at most the local CASH_SILVER, and
                // TableBet is above 2000. For example, a TableBet of exactly 2000 hides it.
                if (TaLaView.instance.GettShowKick() && vip <= AppConfig.ClientConfig.UserInfo.LEVEL && money <= AppConfig.ClientConfig.UserInfo.CASH_SILVER && AppConfig.GameConfig.TableBet > 2000)
                {
                    chatAction.IsShowKick = true;
                }
                else
                {
                    chatAction.IsShowKick = false;
                }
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
    /// <summary>
    /// Resets txt_ready from whatever SetAnChot or SetRank left behind, including scale tween, font
    /// size, position and color, before showing the localized ready text.
    /// </summary>
    public void SetReady(bool isReady)
    {
        if (txt_ready != null)
        {
            txt_ready.gameObject.SetActive(isReady);
            if (isReady)
            {
                txt_ready.transform.DOKill();
                txt_ready.transform.localScale = Vector3.one;
                txt_ready.transform.localPosition = new Vector3(0,130,0);
                txt_ready.fontSize = 30;
                txt_ready.color = Color.green;
                txt_ready.text = AppConfig.ClientConfig.Language.GetText("ingame_ready");
                txt_ready.SetNativeSize();
            }
        }
        
    }
    public void SetActiveMaster(bool isShow)
    {
       
        if (objMaster != null)
        {
             objMaster.SetActive(isShow);
        }
        // Updated even when objMaster is not assigned, so the flag and the icon can differ.
        isMaster = isShow;
    }
    public void SetPlaying(bool isPlay)
    {
        isPlaying = isPlay;

    }
    public void SetRank(string type)
    {
        
    }
    /// <summary>
    /// Moves the label from local y 40 up to y 130 over dur seconds. It hides the label on
    /// completion only when isHide is true.
    /// </summary>
    private void RunEffectText(Text txt, bool isHide= true, float dur = 2)
    {
        txt.gameObject.SetActive(true);
        txt.transform.DOKill();
        txt.transform.localPosition = new Vector3(0, 40, 0);
        txt.transform.DOLocalMoveY(130, dur).OnComplete(delegate ()
        {
            if (isHide)
            {
                txt.gameObject.SetActive(false);
            }
            
        });

    }
    /// <summary>
    /// Zero hides the label and returns. A positive amount gets a "+" prefix and shows the win
    /// objects, which coroutines switch off after 3 seconds. A negative amount shows whatever
    /// FormatMoneyNormal returns. The text floats for 3 seconds.
    /// </summary>
    public void HienTienVaHieuUngKhiKetThucGame(long money)
    {
        if (money == 0)
        {
            effect_txt.gameObject.SetActive(false);
            return;
        }

        string txt = MoneyHelper.FormatMoneyNormal(money);
        if (money > 0)
        {
            effect_txt.text = "+" + txt;
            objWin.SetActive(true);
            objXoay.SetActive(true);
            StartCoroutine(DisableGameObject(objWin, 3f));
            StartCoroutine(DisableGameObject(objXoay, 3f));
        }
        else
        {
            effect_txt.text = txt;
        }
        effect_txt.color = Color.yellow;
        RunEffectText(effect_txt,true, 3);
    }
    /// <summary>
    /// Same as the end-of-game display but without win objects. The positive prefix is "+ " with a
    /// space, and it uses the default 2-second float.
    /// </summary>
    public void HienTienBiTruHoacDuocCong(long money)
    {
        if (money == 0)
        {
            effect_txt.gameObject.SetActive(false);
            return;
        }

        string txt = MoneyHelper.FormatMoneyNormal(money);
        if (money > 0)
        {
            effect_txt.text = "+ " + txt;
        }
        else
        {
            effect_txt.text = txt;
        }
        effect_txt.color = Color.yellow;
        RunEffectText(effect_txt);
    }

    /// <summary>
    /// Negative amounts are displayed as 0. Only the label changes, not the money property.
    /// </summary>
    public void SetTien(long money)
    {
        if (money <= 0)
        {
            money = 0;
        }
        moneyTxt.text = MoneyHelper.FormatMoneyNormal(money);
    }
    public void SapXepLaiBaiTrenTay()
    {
        cardTaLaManager.SapXepLaiBaiTrenTay();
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
    /// <summary>
    /// Drops the first character of type before loading that prefab from the "emotions" bundle, so
    /// an empty string throws ArgumentOutOfRangeException. The loaded instance is parented here and
    /// destroyed 0.4 seconds after its Spine animation completes.
    /// </summary>
    public void SetChatEmotion(string type)
    {
        //kill bo chu icon
        type = type.Substring(1);
        LoadAssetBundle.LoadPrefab("emotions", type, (objPre) =>
        {
            GameObject obj = objPre;
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<SkeletonGraphic>().AnimationState.Complete += delegate (TrackEntry trackEntry)
            {
                Destroy(obj, 0.4f);
            };
        });
    }

    /// <summary>
    /// Pulses the label 10 times at 0.4 seconds each, about 4 seconds in all, then hides it.
    /// </summary>
    public void SetAnChot()
    {
        txt_ready.gameObject.SetActive(true);
        txt_ready.transform.DOKill();
        txt_ready.transform.localScale = Vector3.one;
        txt_ready.fontSize = 50;
        txt_ready.transform.localPosition = new Vector3(0, 80, 0);
        txt_ready.transform.DOScale(1.1f, 0.4f).SetLoops(10).OnComplete(delegate ()
       {
           txt_ready.gameObject.SetActive(false);
       });
        txt_ready.color = Color.white;
        txt_ready.text = AppConfig.ClientConfig.Language.GetText("ingame_an_chot");
        txt_ready.SetNativeSize();
    }

    /// <summary>
    /// The first switch maps the incoming rank to a display rank. For example, rank 3 becomes 4
    /// with four players but 5 with two, and rank 1 becomes 2 unless chkU is set. Ranks that are
    /// not listed pass through unchanged. The second switch plays a sound only for sitNumber 0.
    /// </summary>
    public void SetRank(int rank, int sizePlayer, bool chkU)
    {
        try
        {
            int _rank = rank;
            switch (rank)
            {
                case 1:
                    _rank = chkU ? 1 : 2;
                    break;
                case 2:
                case 3:
                case 4:
                    _rank = sizePlayer < 3 ? 5 : rank + 1;
                    break;
                case 5:
                    _rank = 6;
                    break;
                case 6:
                    _rank = 5;
                    break;
                case 7:
                case 9:
                    _rank = 7;
                    break;
                case 8:
                    _rank = 2;
                    break;
            }
            switch (_rank)
            {
                case 1:
                    if(sitNumber==0)SoundControl.instance.PlaySound("u");
                    break;
                case 2:
                    if (sitNumber == 0) SoundControl.instance.PlaySound("nhat");
                    break;
                case 3:
                    break;
                case 4:
                    if (sitNumber == 0) SoundControl.instance.PlaySound("ba");
                    break;
                case 5:
                    if (sitNumber == 0) SoundControl.instance.PlaySound("bet");
                    break;
                case 6:
                    if (sitNumber == 0) SoundControl.instance.PlaySound("mom");
                    break;
                case 7:
                    if (sitNumber == 0) SoundControl.instance.PlaySound("bet");
                    break;
            }
            txt_ready.color = Color.white;
            // This return leaves the method, so the 3-second hide below does not run for display
            // ranks outside 1 to 7.
            if (_rank<=0|| _rank > 7) return;
            txt_ready.fontSize = 60;
            txt_ready.transform.DOKill();
            txt_ready.transform.localScale = Vector3.one;
            txt_ready.transform.localPosition = new Vector3(0, 80, 0);
            // This pulse loops forever. The hide below only deactivates the label, and the next
            // DOKill in SetReady, SetAnChot or SetRank stops the tween.
            txt_ready.transform.DOScale(1.1f, 0.4f).SetLoops(-1);
            // Display rank 7 reads element 6, so STR_RANK_PHOM needs at least seven entries.
            txt_ready.text = AppConfig.GameConfig.STR_RANK_PHOM[_rank - 1];
            txt_ready.gameObject.SetActive(true);
            txt_ready.SetNativeSize();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // Reached after the label is shown, or after a caught exception.
        StartCoroutine(DisableGameObject(txt_ready.gameObject, 3f));
    }
    IEnumerator DisableGameObject(GameObject obj, float time = 0.2f)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);

    }
}
