/*
 * Displays a sequence of notice popups from GameControl.instance.ListNotiViewDataNew. InitData
 * picks a notice by index and starts a coroutine that places the close button, downloads the
 * background, shows the popup once it arrives, then downloads one image per configured button and
 * attaches its click handler. Each button keeps its action type in its name and its index in its
 * tag, and OnClick dispatches on the name. OnBack moves to the next notice, if any, and hides the
 * current dialog.
 */
using DG.Tweening;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;
public class NotiNewsViewScript : BaseAppScript
{
    #region Declaration

    public static NotiNewsViewScript instance;

    Vector2 BkgContentSize;

    [SerializeField] UIPopUp uiPopup;
    GameObject objPre;

    [SerializeField] Image bkg;
    [SerializeField] Image bkg_hide;
    [SerializeField] UIButton btn_close;
    [SerializeField] UniWebView uniWebView;
    int index;
    NotiViewDataNew notiViewDataNew;

    List<UIButton> listButton = new List<UIButton>();

    #endregion Declaration

    #region Methodes
    protected override void InitGameScriptInAwake()
    {
        base.InitGameScriptInAwake();
        instance = this;
    }

    protected override Interface.IController CreateController()
    {
        return new NotiNewsController(this);
    }

    protected override void InitGameScriptInStart()
    {
        base.InitGameScriptInStart();
    }

    public void Update()
    {

    }

    public void InitData(int index)
    {

        this.index = index;
        StartCoroutine(init(GameControl.instance.ListNotiViewDataNew[index]));
    }

    IEnumerator init(NotiViewDataNew notiViewDataNew)
    {
        this.notiViewDataNew = notiViewDataNew;
        yield return new WaitForEndOfFrame();

        // A single empty template object is made on first use and cloned for every new button.
        if (objPre == null)
        {
            objPre = new GameObject();
            objPre.name = "ObjSample";
        }

        // Both images stay hidden until their downloads finish, so a reused popup does not show
        // the previous notice's background first.
        bkg.gameObject.SetActive(false);
        bkg_hide.gameObject.SetActive(false);

        // The multiplication happens in integers before the division, e.g. a 1920x1080 screen
        // gives 1620x930.
        BkgContentSize = new Vector2(Screen.width * 1080 / 1280, Screen.height * 620 / 720);

        if (notiViewDataNew.posButtonClose.x == -10 && notiViewDataNew.posButtonClose.x == -10)
        {
            // Offsets the button by half the content size from the centre, e.g. (810, 465) for a
            // 1620x930 area.
            btn_close.transform.localPosition = BkgContentSize / 2f;
        }
        else
        {
            // The stored position is relative to the centre, as the local position is, so
            // -0.5..0.5 maps across the whole width; e.g. 0.25 on 1620 gives 405.
            float x = BkgContentSize.x * notiViewDataNew.posButtonClose.x;
            float y = BkgContentSize.y * notiViewDataNew.posButtonClose.y;
            btn_close.transform.localPosition = new Vector2(x, y);
        }


        // The coroutine waits for the background download, and the popup shows, before any button
        // is built.
        yield return StartCoroutine(LoadImageFromWeb(bkg, notiViewDataNew.url, () =>
        {
            bkg_hide.gameObject.SetActive(true);
            uiPopup.ShowDialog();
        }));

        // Button objects are pooled in listButton and reused across notices; the pool only grows,
        // and extra buttons from a longer earlier notice are hidden.
        for (int i = notiViewDataNew.arrButton.Count; i < listButton.Count; i++)
        {
            listButton[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < notiViewDataNew.arrButton.Count; i++)
        {
            UIButton btn;
            Image img;
            if (i < listButton.Count)
            {
                btn = listButton[i];
                img = btn.GetComponent<Image>();
            }

            else
            {
                GameObject item = Instantiate(objPre);
                item.transform.SetParent(bkg.transform);
                item.transform.localScale = Vector3.one;

                btn = item.AddComponent<UIButton>();
                img = item.AddComponent<Image>();
                img.rectTransform.sizeDelta = new Vector2(200, 100);
                listButton.Add(btn);
            }
            // Buttons sit 200 apart at height 120, starting 200 left of the half-width; with width
            // 1620, button 0 is at x 610, button 1 at 810 and button 2 at 1010.
            img.transform.localPosition = new Vector3(BkgContentSize.x / 2f - (200 - i * 200), 120, 0);
            // The name carries the action type and the tag carries the index into arrButton;
            // OnClick reads both back.
            btn.name = notiViewDataNew.arrButton[i].type;
            btn.tag = i + string.Empty;

            string url = notiViewDataNew.arrButton[i].urlButton;
            // Images load one after another, and a button gets its listener only when its image
            // arrives. RemoveAllListeners drops the handler a reused button kept from an earlier
            // notice.
            yield return StartCoroutine(LoadImageFromWeb(img, url, () =>
            {
                btn._onClick.RemoveAllListeners();
                btn._onClick.AddListener(() =>
                {
                    OnClick(btn.gameObject);
                });
            }));

        }

        uniWebView.Hide();
        uniWebView.transform.parent.gameObject.SetActive(false);
    }

    public void OnBack()
    {
        // index advances even past the end, and the next notice starts loading before the current
        // dialog is hidden.
        index++;
        if (index < GameControl.instance.ListNotiViewDataNew.Count)
        {
            InitData(index);
        }
        uiPopup.HideDialog();
    }

    /// <summary>
    /// Waits for the download, wraps the whole texture in a centre-pivoted sprite, activates the
    /// image and then runs the optional callback.
    /// </summary>
    IEnumerator LoadImageFromWeb(Image img, string url, UnityAction action = null)
    {
        WWW www = new WWW(url);
        yield return www;

        Texture2D text = www.texture;
        Sprite sprite = Sprite.Create(text, new Rect(0, 0, text.width, text.height), new Vector2(0.5f, 0.5f));
        img.sprite = sprite;
        img.gameObject.SetActive(true);
        if (action != null) action();
    }

    /// <summary>
    /// suggestbet and capsa share one action. An empty name takes the payment path with type 0,
    /// which loads the scene without any further call. Unlisted names do nothing.
    /// </summary>
    void OnClick(GameObject obj)
    {
        string name = obj.name;
        int tag = int.Parse(obj.tag);
        switch (name)
        {
            case "": CallPayment(0); break;
            case "card": CallPayment(1); break;
            case "openlink": OpenLink(tag); break;
            case "showwebview": ShowWebView(tag); break;
            case "share": Share(); break;
            case "bongda": BongDa(); break;
            case "update": UpdateApp(tag); break;
            case "aggift": AGGift(tag); break;
            case "agdaily": AGDaiLy(tag); break;
            case "suggestbet":
            case "capsa": CapsaSuggestBet(tag); break;
            case "iap": Iap(tag); break;
            case "video": Video(); break;
            case "sms": CallPayment(2); break;
        }
    }

    /// <summary>
    /// Acts only when the lobby or room scene is loaded. It loads a scene from an asset bundle,
    /// then calls a PoaymoenotoViewScript method chosen by type and gated by an
    /// AppConfig.GameConfig flag. The notice dialog is hidden either way.
    /// </summary>
    void CallPayment(int type)
    {
        if (SceneManager.GetSceneByName("lobby").isLoaded || SceneManager.GetSceneByName("room").isLoaded)
        {
            LoadAssetBundle.LoadScene("poaymoenoto", "poaymoenoto", (() =>
            {
                if (type == 0)
                {

                }
                else if (type == 1)
                {
                    if (AppConfig.GameConfig.isCoarode)
                        PoaymoenotoViewScript.instance.OpenCardDefault();
                }
                else if (type == 2)
                {
                    if (AppConfig.GameConfig.isSoMoSo)
                    {
                        PoaymoenotoViewScript.instance.OpenSomosoDefault();
                        PoaymoenotoViewScript.instance.SetOpenSelectNet();
                    }
                }
            }), 0.01f);
        }

        uiPopup.HideDialog();
    }

    void OpenLink(int tag)
    {
        string link = notiViewDataNew.arrButton[tag].urllink;

        string userid = AppConfig.ClientConfig.UserInfo.USER_ID + string.Empty;
        string password = AppConfig.ClientConfig.UserInfo.PASSWORD;
        // %logintype% is filled with the first two characters of the stored password and %userid%
        // with the user id. A password shorter than two characters makes Substring throw.
        string logintype = password.Substring(0, 2);

        link = link.Replace("%logintype%", logintype);
        link = link.Replace("%userid%", userid);
        Application.OpenURL(link);
        uiPopup.HideDialog();
    }

    void ShowWebView(int tag)
    {
        string url = notiViewDataNew.arrButton[tag].urllink;
        Vector2 scale = notiViewDataNew.arrButton[tag].size;
        bool isFull = notiViewDataNew.arrButton[tag].isFull;

        uniWebView.transform.parent.gameObject.SetActive(true);
        // Full-screen buttons zero the insets; otherwise the web view keeps whatever insets it had
        // before.
        if (isFull)
        {
            uniWebView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
        }
        uniWebView.url = url;
        uniWebView.Load();
        uniWebView.Show();
        uiPopup.HideDialog();
    }

    public void CloseWeb()
    {
        uniWebView.Hide();
    }

    void Share()
    {
        // Shares the store page for Application.identifier through the Facebook SDK with the
        // product name as title, and hides the dialog without waiting for the result.
        FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=" + Application.identifier), Application.productName, "pririRio - đánh bài Đổi Thưởng – cổng game bài hàng đầu Việt Nam với hàng triệu game thủ hàng ngày tham gia giải trí và đấu trí với nhau!", null, ShareCallback);
        uiPopup.HideDialog();
    }

    void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            Debug.LogError(result.PostId);
        }
        else
        {

            Debug.LogError("ShareLink success!");
        }
    }

    void BongDa()
    {
        uiPopup.HideDialog();
    }

    void UpdateApp(int tag)
    {
        string link = notiViewDataNew.arrButton[tag].urllink;
        Application.OpenURL(link);
        // The link opens in either case; the dialog closes only when the button's isClose flag is
        // set.
        if (notiViewDataNew.arrButton[tag].isClose)
            uiPopup.HideDialog();
    }

    void AGGift(int tag)
    {
    }

    void AGDaiLy(int tag)
    {
    }

    void CapsaSuggestBet(int tag)
    {
        int gameType = notiViewDataNew.arrButton[tag].suggestBet;
        // gameType reaches NotiNewsController.CapsaSuggestbet as its first parameter.
        Controller.OnHandleUIEvent("CapsaSuggestbet", gameType);
        PopupAndLoadingScript.instance.ShowLoading();
    }

    void Iap(int tag)
    {
        // Buys the button's itemID only while the lobby or room scene is loaded, and leaves the
        // dialog open.
        if (SceneManager.GetSceneByName("lobby").isLoaded || SceneManager.GetSceneByName("room").isLoaded)
        {
            string amount = notiViewDataNew.arrButton[tag].amount;
            string itemId = notiViewDataNew.arrButton[tag].itemID;

            CompleteProject.MuaHang.instance.BuyProductID(itemId);
        }
    }

    void Video()
    {
    }

    #endregion Methodes

}
