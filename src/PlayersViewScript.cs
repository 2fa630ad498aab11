/*
 * Runs one seat view that serves several table views, namely TLMNViewScript, PokerView, LiengView,
 * SamView and XiToView, whichever instance is non-null when ChatAction runs. SetInfoPlayers sets
 * the labels and resolves the avatar from the ListAvata cache or a WWW download, which Update
 * polls each frame. SetTurn drives the Timer, telling it whether the seat belongs to the local
 * user, and moves the shared highlight. The hand is held in an ArrayCard, effect_txt floats pass
 * and money messages, and sam_action_txt shows Sam announcements. NumCardHand keeps the card-count
 * badge in step and raises the one-card announcement.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Us.Mobile.Utilites;
using UnityEngine.Events;
using View;

public class PlayersViewScript : MonoBehaviour {
    [SerializeField]
    Text displaynameTxt;
    [SerializeField]
    Text moneyTxt;
    [SerializeField]
    Text vipTxt;
    [SerializeField]
    RawImage avatarImg;
    WWW www;


    [SerializeField]
    GameObject objInfo;
    [SerializeField]
    GameObject objReady;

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
    public ArrayCard CardHand;

    [SerializeField]
    Text sam_action_txt;
    [SerializeField]
    Text txt_num_card;

    public Transform ParentChip;
    public List<GameObject> listChip = new List<GameObject>();
    string namePlayer;
    public bool isMaster { get; set; }
    public bool isPlaying { get; set; }
    public long money { get; set; }
    public long moneyDatCua { get; set; }

    int vip;
    
    /// <summary>
    /// Backing field for NumCardHand. Set it through the property so the badge and announcement
    /// update.
    /// </summary>
    int numCardHand;
    /// <summary>
    /// Marks a download from the fid URL. Update does not cache such textures in ListAvata.
    /// </summary>
    bool issfb = false;
    int indexAva;
    public bool isSit;

    /// <summary>
    /// Stays -1 until assigned. End-of-game sounds play only when it is 0.
    /// </summary>
    public int sitNumber = -1;

    public void SetAutoChooseCard(bool tudong)
    {
        CardHand.SetAutoChooseCard(tudong);
    }

    /// <summary>
    /// isMine is true when namePlayer matches the local user name and is passed to the Timer.
    /// Passing false sets the timer to 0 and leaves the highlight in place.
    /// </summary>
    public void SetTurn(bool isDenLuot = true, float time = 20f)
    {
        if(isDenLuot)
        {
            bool isMine = namePlayer . Equals(AppConfig.ClientConfig.UserInfo.UNAME);
           
            turn_time.SetTime(time, isMine);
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
    /// avatarid "0" chooses the fid URL. Any other value n reads ListAvata[n - 1] and downloads
    /// only if that slot is empty. long.Parse and int.Parse throw on non-numeric text.
    /// </summary>
    public void SetInfoPlayers(string _name,string money,int vip,string avatarid,string fid)
    {
        this.money = long.Parse(money);
        this.vip = vip;
        this.namePlayer = _name;
        SetActivePlayers(true);
        displaynameTxt.text = _name;
        gameObject.name = _name;
        SetTien(this.money);
        SetVip(vip);
        indexAva = int.Parse(avatarid);
        if(indexAva != 0)
        {
            if(AppConfig.GameConfig.ListAvata[indexAva - 1] != null)
            {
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
        if (sam_action_txt != null)
        {
            // Starts an endless 0.2-second pulse on the Sam label's parent whenever that label
            // exists.
            sam_action_txt.transform.parent.transform.DOScale(1.1f,0.2f).SetLoops(-1);
        }
    }
    /// <summary>
    /// On a download error it loads the bundled default avatar. On success it converts the texture
    /// through CalculateCircleTexture, caches it unless the fid path was used, and shows it. Either
    /// way it disposes the request and clears www so polling stops.
    /// </summary>
    void Update()
    {
        if(www != null)
        {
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
                    if (!issfb)
                        AppConfig.GameConfig.ListAvata[indexAva - 1] = t;
                    avatarImg.texture = t;
                    www.Dispose();
                    www = null;
                }
            }
        }
        
    }
   
    /// <summary>
    /// Records seat occupancy, toggles the info panel and always hides the chat bubble.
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

    /// <summary>
    /// Does nothing for the local player's own seat or while IsView is set. Each table view is
    /// checked in turn. TLMN and Sam apply the kick test, which requires the table to allow
    /// kicking, a VIP and money no higher than the local user's, and TableBet above 2000. Poker,
    /// Lieng and XiTo only toggle the menu after closing the others.
    /// </summary>
    public void ChatAction()
    {
        
        if (namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME) || GameControl.instance.IsView)
        {
            return;
        }
        if (TLMNViewScript.instance != null)
        {
            if (!chatAction.isShow())
            {
                TLMNViewScript.instance.HideChatActionInPlayer();
                if(TLMNViewScript.instance.GettShowKick() && vip <= AppConfig.ClientConfig.UserInfo.LEVEL && money <= AppConfig.ClientConfig.UserInfo.CASH_SILVER && AppConfig.GameConfig.TableBet > 2000)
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
        if(PokerView.instance!= null)
        {
            if(!chatAction.isShow())
            {
                PokerView.instance.HideChatActionInPlayer();
                chatAction.OnShowAction();
            }
            else
            {
                chatAction.OnHideAction();
            }
        }
        if (LiengView.instance != null)
        {
            if (!chatAction.isShow())
            {
                LiengView.instance.HideChatActionInPlayer();
                chatAction.OnShowAction();
            }
            else
            {
                chatAction.OnHideAction();
            }
        }
        if (SamView.instance != null)
        {
            if (!chatAction.isShow())
            {
                SamView.instance.HideChatActionInPlayer();
                if (SamView.instance.GettShowKick() && vip <= AppConfig.ClientConfig.UserInfo.LEVEL && money <= AppConfig.ClientConfig.UserInfo.CASH_SILVER && AppConfig.GameConfig.TableBet > 2000)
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
        if (XiToView.instance != null)
        {
            if (!chatAction.isShow())
            {
                XiToView.instance.HideChatActionInPlayer();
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
        if(objReady != null)
        {
            objReady.SetActive(isReady);
        }
        
    }
    public void SetActiveMaster(bool isShow)
    {
        if(objMaster != null)
        {
            objMaster.SetActive(isShow);
        }
        isMaster = isShow;
    }
    public void SetPlaying(bool isPlay)
    {
        isPlaying = isPlay;
    }

    /// <summary>
    /// Shows a fixed literal rather than a language-table string, then floats it from y 80 to 130
    /// over 1 second and hides it.
    /// </summary>
    public void SetBoLuot()
    {
        effect_txt.text = "Bỏ Lượt";
        effect_txt.gameObject.SetActive(true);
        effect_txt.transform.DOKill();
        effect_txt.transform.localPosition = new Vector3(0, 80, 0);
        effect_txt.transform.DOLocalMoveY(130, 1).OnComplete(delegate ()
        {
            effect_txt.gameObject.SetActive(false);
        });

    }

    /// <summary>
    /// For zero the label is not activated, but the 2-second float and the hide on completion still
    /// run. Positive amounts get a "+ " prefix.
    /// </summary>
    public void HienTienBiTruHoacDuocCong(long money)
    {
       
        string txt = MoneyHelper.FormatMoneyNormal(money);
        effect_txt.transform.DOKill();
        effect_txt.transform.localPosition = new Vector3(0, 80, 0);
        effect_txt.text = txt;
        if (money > 0)
        {
            effect_txt.text = "+ " + txt;           
        }
        if (money != 0)
        {
            effect_txt.gameObject.SetActive(true);
        }
     
        effect_txt.transform.DOLocalMoveY(130, 2).OnComplete(delegate ()
        {
            effect_txt.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Zero hides the label and returns. A positive amount shows "+" with the win objects, which
    /// DisableWinEffect clears after 2 seconds, and seat 0 hears "nhat". A loss on seat 0 plays
    /// "bet". The text floats for 1 second.
    /// </summary>
    public void HienTienVaHieuUngKhiKetThucGame(long money)
    {
        if(money == 0)
        {
            effect_txt.gameObject.SetActive(false);
            return;
        }
        string txt = MoneyHelper.FormatMoneyNormal(money);
        effect_txt.text = txt;
        if (money > 0)
        {
            effect_txt.text = "+" + txt;
            objWin.SetActive(true);
            objXoay.SetActive(true);
            StartCoroutine(DisableWinEffect());
            if (sitNumber == 0) SoundControl.instance.PlaySound("nhat");
        }
        else if (sitNumber == 0) SoundControl.instance.PlaySound("bet");
        effect_txt.gameObject.SetActive(true);
        effect_txt.transform.DOKill();
        effect_txt.transform.localPosition = new Vector3(0, 80, 0);
        effect_txt.transform.DOLocalMoveY(130, 1).OnComplete(delegate ()
        {
            effect_txt.gameObject.SetActive(false);

        });
    }
    /// <summary>
    /// Clears the win objects at once instead of waiting for DisableWinEffect.
    /// </summary>
    public void DisableEffect()
    {
        objWin.SetActive(false);
        objXoay.SetActive(false);
    }

    IEnumerator DisableWinEffect()
    {
        yield return new WaitForSeconds(2f);
        objWin.SetActive(false);
        objXoay.SetActive(false);
    }


    /// <summary>
    /// Negative balances display as 0. The money property is left as it was.
    /// </summary>
    public void SetTien(long money)
    {
        if(money <=0)
        {
            money = 0;
        }
        moneyTxt.text = MoneyHelper.FormatMoneyNormal(money);
    }
    public void SetVip(int vip)
    {
        vipTxt.text = "V" + vip;
    }

    public void SapXepLaiBaiTrenTay()
    {
        CardHand.SortCardActive(true, 0.05f);
    }

    public void SetActiveCardHand()
    {
       
        CardHand.SetActiveCardHand(false);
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
        //kill bo chu icon
        type = type.Substring(1);
        LoadAssetBundle.LoadPrefab("emotions", type, (objPre) =>
        {
            
            if (objPre!=null)
            {
                GameObject obj = objPre;
                if (obj != null)
                {
                    obj.transform.SetParent(transform);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    obj.GetComponent<SkeletonGraphic>().AnimationState.Complete += delegate (TrackEntry trackEntry)
                    {
                        Destroy(obj, 0.4f);
                    };
                }
            }
        });
    }
    /// <summary>
    /// CancelInvoke runs first so that a 5-second hide left over from an earlier "no Sam" cannot
    /// hide the new message. An announcement stays until HideActionSam runs, while "no Sam" hides
    /// itself after 5 seconds.
    /// </summary>
    public void SetBaoSam(bool isBao)
    {
        CancelInvoke("HideActionSam");
        sam_action_txt.transform.parent.gameObject.SetActive(true);
        if (isBao)
        {
            sam_action_txt.text = AppConfig.ClientConfig.Language.GetText("ingame_bao_sam");
        }
        else
        {
            sam_action_txt.text = AppConfig.ClientConfig.Language.GetText("ingame_khong_sam");
            // Invoke finds the method by its name string, so renaming HideActionSam would silently
            // stop this hide.
            Invoke("HideActionSam", 5f);
        }
    }
    /// <summary>
    /// Has no timer, so the one-card message stays until HideActionSam or SetBaoSam changes it.
    /// </summary>
    private void SetBao()
    {
        sam_action_txt.transform.parent.gameObject.SetActive(true);
        sam_action_txt.text = AppConfig.ClientConfig.Language.GetText("ingame_bao_1_con");
    }
    public void HideActionSam()
    {
        sam_action_txt.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// namePlayer must already be set, because the setter calls Equals on it. For other players, a
    /// positive count shows the badge and moves it to the end of its siblings so it draws on top. A
    /// count of zero or less hides both the badge and the hand. Any player set to exactly 1,
    /// including the local one, gets the one-card announcement.
    /// </summary>
    public int NumCardHand
    {
        get { return numCardHand; }
        set {
            numCardHand = value;

            if (!namePlayer.Equals(AppConfig.ClientConfig.UserInfo.UNAME))
            {
                if (numCardHand > 0)
                {
                    txt_num_card.text = numCardHand + "";
                    txt_num_card.gameObject.SetActive(true);
                    txt_num_card.transform.SetAsLastSibling();
                }
                else
                {
                    txt_num_card.gameObject.SetActive(false);
                    CardHand.SetActiveCardHand(false);
                }
            }

            if (numCardHand == 1)
            {
                SetBao();
            }


        }
    }



}
