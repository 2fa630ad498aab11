/*
 * Drives an exchange screen that lists priced entries fetched from two URLs and lets the player
 * request one against their silver balance. On start it shows the name, balance and avatar, then
 * loads each list in turn. For every entry it builds one prefab copy, places it under a carrier
 * panel or the item panel, and animates the panel's children in. The shared www field carries the
 * avatar download from SetInfo into YieldLoadAvatar. Choosing an entry checks the balance, asks
 * for confirmation, and passes the entry to the controller as a "SendRequestDoThu" event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Us.Mobile.Utilites;
using Us.Mobile.CoreBase;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;
using Interface;
using DG.Tweening;
using UnityEngine.Events;

public class DoThuViewScript : BaseAppScript
{
	/// <summary>
	/// Set in Awake so other scripts can reach the most recently awakened screen.
	/// </summary>
	public static DoThuViewScript instance;
	[SerializeField]
	Transform tf_parent_vat_pham;
	[SerializeField]
	RawImage Raw_Avata;	// avata theo account-tt

	[SerializeField]
	Text txt_name, txt_mony;
	/// <summary>
	/// Shared between SetInfo and YieldLoadAvatar; the two list loaders use their own local www
	/// instead.
	/// </summary>
	WWW www;

	[SerializeField]
	Toggle tg_viel, tg_mbi, tg_vna;
	[SerializeField]
	Transform tf_viel, tf_mbi, tf_vna;
	[SerializeField]
	Toggle tg_vatpham;

	protected override void InitGameScriptInAwake ()
	{
		base.InitGameScriptInAwake ();
		instance = this;
	}

	protected override Interface.IController CreateController ()
	{
		return new DoThuController(this);
	}

	protected override void InitGameScriptInStart ()
	{
		base.InitGameScriptInStart ();
		tg_viel.onValueChanged.AddListener (OnClickViel);
		tg_mbi.onValueChanged.AddListener (OnClickMbi);
		tg_vna.onValueChanged.AddListener (OnClickVna);
		tg_vatpham.onValueChanged.AddListener (OnClickVatPham);
		StartCoroutine (Init ());
	}

	/// <summary>
	/// The second list is requested only after the first coroutine has finished.
	/// </summary>
	IEnumerator Init()
	{
		// start game
		SetInfo ();
		yield return StartCoroutine (InitTheCao ());
		yield return StartCoroutine (InitVatPham ());
	}

	/// <summary>
	/// Also refreshes the lobby and room headers when those views exist, so their balances match
	/// this one.
	/// </summary>
	public void UpdateInfo()
	{
		if (LobbyViewScript.instance != null) {
			LobbyViewScript.instance.SetInfo ();
		}
		if (RoomViewScripts.instance != null) {
			RoomViewScripts.instance.setInfo ();
		}
		SetInfo ();
	}

	void SetInfo()
	{
		txt_name.text = AppConfig.ClientConfig.UserInfo.UNAME;
		// Balances longer than nine characters use the relative format: 1234567890 has ten digits
		// and takes it, while 999999999 stays in the normal format.
		if (AppConfig.ClientConfig.UserInfo.CASH_SILVER.ToString ().Length > 9) {
			txt_mony.text = MoneyHelper.FormatRelativelyWithoutUnit (AppConfig.ClientConfig.UserInfo.CASH_SILVER);
		} else {
			txt_mony.text = MoneyHelper.FormatMoneyNormal (AppConfig.ClientConfig.UserInfo.CASH_SILVER);
		}

		// khi start game thì lấy avatar account và hiển thị, nếu ko có avata thì lấy bộ avata có sẵn
		var ind = int.Parse (AppConfig.ClientConfig.UserInfo.AVATAR_ID);
		// AVATAR_ID zero means the Facebook picture; any other value is a 1-based index, so "3"
		// reads ListAvata[2].
		if (ind != 0) // avatar thường
		{
			// A cached texture is reused; otherwise a download starts and its result later fills
			// this slot.
			if (AppConfig.GameConfig.ListAvata [ind - 1] != null) {
				Raw_Avata.texture = AppConfig.GameConfig.ListAvata [ind - 1];
			} else {
				www = new WWW (Utils.buildAvatar (AppConfig.ClientConfig.UserInfo.AVATAR_ID));
				StartCoroutine (YieldLoadAvatar (false, ind));
			}
		} else // avatar fb
		{
			if (AppConfig.GameConfig.AvataFacebook != null) {
				Raw_Avata.texture = AppConfig.GameConfig.AvataFacebook;
			} else {
				www = new WWW (Utils.buildFBAvatar (AppConfig.ClientConfig.UserInfo.FACEBOOK_ID));
				StartCoroutine (YieldLoadAvatar (true, 0));
			}
		}
	}

	IEnumerator YieldLoadAvatar(bool isfb, int index)
	{
		yield return new WaitForEndOfFrame ();
		if (www != null) {
			yield return www;
			// On error the default texture is shown; the restarted coroutine finds www already
			// null, so it ends after one frame.
			if (!string.IsNullOrEmpty (www.error)) {
				www.Dispose ();
				www = null;
				LoadAssetBundle.LoadTexture (Raw_Avata, "ui", "avata_normal_in_game", null, null);
				StartCoroutine (YieldLoadAvatar (isfb, index));
				yield break;
			}
			if (www.isDone) {
				// The download is cut to a circle and cached, so later SetInfo calls skip the
				// request.
				var tt = GameControl.instance.CalculateCircleTexture (www.texture, 180, 180, 90f, 90f, 90f);
				if (isfb) {
					AppConfig.GameConfig.AvataFacebook = tt;
				} else {
					AppConfig.GameConfig.ListAvata [index - 1] = tt;
				}
				Raw_Avata.texture = tt;

				www.Dispose ();
				www = null;
			}
		}
	}

	void OnClickViel(bool value)
	{
		if (value) {
			ChayHieuUngScale (tf_viel);
		}
	}

	void OnClickMbi(bool value)
	{
		if (value) {
			ChayHieuUngScale (tf_mbi);
		}
	}

	void OnClickVna(bool value)
	{
		if (value) {
			ChayHieuUngScale (tf_vna);
		}
	}

	IEnumerator InitTheCao()
	{
		yield return new WaitForEndOfFrame ();
		// This local www hides the field, leaving any avatar download untouched.
		var www = new WWW (AppConfig.LinkFixed.URL_DOTHU_1);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			www.Dispose ();
			yield break;
		}
		// Expects an array of objects with name, type, img and cost fields, where cost must parse
		// as a long.
		var jsonData = JArray.Parse (www.text.Trim ());
		// init
		LoadAssetBundle.LoadPrefab ("prefabs", "ItemDoThu", (GameObject objPre) => {
			for(int i=0; i<jsonData.Count; i++)
			{
				ItemDoThuData dt = new ItemDoThuData();
				dt.Name = jsonData[i]["name"].ToString();
				dt.Type = jsonData[i]["type"].ToString();
				dt.Link = jsonData[i]["img"].ToString();
				dt.Cost = long.Parse(jsonData[i]["cost"].ToString());

				GameObject obj = Instantiate(objPre);
				// An entry whose type matches none of the cases stays without a parent.
				switch(dt.Type)
				{
				case "VIETTEL":
					obj.transform.SetParent(tf_viel);
					break;
				case "MOBIFONE":
					obj.transform.SetParent(tf_mbi);
					break;
				case "VINAPHONE":
					obj.transform.SetParent(tf_vna);
					break;
				}
				// Starts at zero scale so the entry stays hidden until ChayHieuUngScale animates
				// its panel.
				obj.transform.localScale = Vector3.zero;
				obj.GetComponent<ItemDoThu>().SetInfo(dt, true);
				obj.GetComponent<UIButton>()._onClick.AddListener(()=>
					{
						OnClickItemDoThu(obj);
					});
			}
			// The prefab template is destroyed once all copies exist; OnClickViel(true) then plays
			// the entry animation on the first panel.
			Destroy(objPre);
			OnClickViel(true);
		});
	}

	void OnClickVatPham(bool value)
	{
		if (value) {
			ChayHieuUngScale (tf_parent_vat_pham);
		}
	}

	IEnumerator InitVatPham()
	{
		yield return new WaitForEndOfFrame ();
		var www = new WWW (AppConfig.LinkFixed.URL_DOTHU_2);
		yield return www;
		var jsonData = JArray.Parse (www.text.Trim ());
		// init
		LoadAssetBundle.LoadPrefab ("prefabs", "ItemDoThu", (GameObject objPre) => {
			for(int i=0; i<jsonData.Count; i++)
			{
				ItemDoThuData dt = new ItemDoThuData();
				dt.Name = jsonData[i]["name"].ToString();
				// In this list the "type" field is stored as the link and the type is fixed to
				// "iphone", so the confirmation prompt shows only the name.
				dt.Link = jsonData[i]["type"].ToString();
				dt.Type = "iphone";
				dt.Cost = long.Parse(jsonData[i]["cost"].ToString());

				GameObject obj = Instantiate(objPre);
				obj.transform.SetParent(tf_parent_vat_pham);
				obj.transform.localScale = Vector3.zero;
				obj.GetComponent<ItemDoThu>().SetInfo(dt, false);
				obj.GetComponent<UIButton>()._onClick.AddListener(()=>
					{
						OnClickItemDoThu(obj);
					});
			}
			Destroy(objPre);
			OnClickVatPham(true);
		});
	}

	/// <summary>
	/// Every child is reset to zero first, so the staggered scale-up replays from nothing each time
	/// a tab is selected.
	/// </summary>
	void ChayHieuUngScale(Transform tf)
	{
		for(int i=0; i<tf.childCount; i++)
		{
			tf.GetChild (i).transform.localScale = Vector3.zero;
		}
		StartCoroutine (RunEffect (tf));
	}

	IEnumerator RunEffect(Transform tf)
	{
		for (int i=0; i<tf.childCount; i++) {
			// Each child grows over 0.2s and the next one starts 0.1s later; with five children
			// the last begins at 0.4s and finishes at 0.6s.
			tf.GetChild (i).transform.DOScale (1, 0.2f);
			yield return new WaitForSeconds (0.1f);
		}
	}

	void OnClickItemDoThu(GameObject obj)
	{
		var d = obj.GetComponent<ItemDoThu> ().item;
		if (AppConfig.ClientConfig.UserInfo.CASH_SILVER < d.Cost) {
			PopupAndLoadingScript.instance.messageSytem.OnShow (AppConfig.ClientConfig.Language.GetText ("dothu_error"));
		} else {
			string tt = string.Empty;
			switch (d.Type) {
			case "VIETTEL":
			case "MOBIFONE":
			case "VINAPHONE":
				// Carrier entries show the name plus the type in the prompt; all other entries
				// show only the name.
				tt = d.Name + " " + d.Type;
				break;
			default:
				tt = d.Name;
				break;
			}
			PopupAndLoadingScript.instance.messageSytem.OnShow (string.Format (AppConfig.ClientConfig.Language.GetText ("dothu_confirm"), tt, MoneyHelper.FormatMoneyNormal (d.Cost)), ()=>{
				// Runs only when the player accepts the prompt.
				Controller.OnHandleUIEvent("SendRequestDoThu", new object[]{d});
			});
		}
	}

	public void ClickBack()
	{
		// Hides the screen without destroying it, so its built lists remain.
		this.gameObject.SetActive (false);
	}

	public void SendUAG ()
	{
		Controller.OnHandleUIEvent ("SendUAGRequest");
	}
}
