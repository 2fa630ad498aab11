using AppConfig;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popups over every scene (loading panel, message boxes, toast, server notices) and the
/// prefabs the game scenes share.
/// </summary>
public class PopupAndLoadingScript : MonoBehaviour
{
	public static PopupAndLoadingScript instance;

	public PanelWaiting objLoading;
	public MessageSystem messageSytem;
	public MessageUpdate messageUpdate;
	public Toast toast;
	public Alert alert;

	/// <summary>
	/// The small card faces, by card index.
	/// </summary>
	[SerializeField]
	private Sprite[] miniCards;

	public GameObject objPlayer { get; set; }
	public GameObject objPlayerPoker { get; set; }
	public GameObject objPlayerTaLa { get; set; }
	public GameObject objPlayerMauBinh { get; set; }
	public GameObject objCard { get; set; }

	/// <summary>
	/// Cached by the lobby and the room the first time they load these prefabs.
	/// </summary>
	public GameObject objItemGame { get; set; }
	public GameObject objItemBet { get; set; }

	void Awake ()
	{
		instance = this;
		objLoading.gameObject.SetActive (false);
		messageSytem.gameObject.SetActive (false);
		messageUpdate.gameObject.SetActive (false);
		toast.gameObject.SetActive (false);
		alert.gameObject.SetActive (false);
	}

	void Start ()
	{
		LoadAssetBundle.LoadPrefab (BundleName.PREFAPS, PrefabsName.PRE_PLAYER, obj => objPlayer = obj);
		LoadAssetBundle.LoadPrefab (BundleName.PREFAPS, PrefabsName.PRE_PLAYER_POKER, obj => objPlayerPoker = obj);
		LoadAssetBundle.LoadPrefab (BundleName.PREFAPS, PrefabsName.PRE_PLAYER_TALA, obj => objPlayerTaLa = obj);
		LoadAssetBundle.LoadPrefab (BundleName.PREFAPS, PrefabsName.PRE_PLAYER_MAU_BINH, obj => objPlayerMauBinh = obj);
		LoadAssetBundle.LoadPrefab (BundleName.PREFAPS, PrefabsName.PRE_CARD, obj => objCard = obj);
	}

	/// <summary>
	/// The loading panel hides itself after 15 seconds if nothing hides it before.
	/// </summary>
	public void ShowLoading ()
	{
		objLoading.gameObject.SetActive (true);
	}

	public void HideLoading ()
	{
		objLoading.HideLoading ();
	}

	/// <summary>
	/// Hides the message box, the loading panel and the toast. The update prompt and server
	/// notices stay.
	/// </summary>
	public void OnHideAll ()
	{
		messageSytem.onHide ();
		HideLoading ();
		toast.gameObject.SetActive (false);
	}

	/// <summary>
	/// Moves the notice line down from the top of the screen by y, to clear the scene's top bar.
	/// </summary>
	public void SetPositionAlert (float y)
	{
		Vector3 pos = alert.transform.localPosition;
		alert.transform.localPosition = new Vector3 (pos.x, -y, pos.z);
	}

	public void LoadMiniCard (Image img, int index)
	{
		if (miniCards != null && index >= 0 && index < miniCards.Length) {
			img.sprite = miniCards [index];
		}
	}
}
