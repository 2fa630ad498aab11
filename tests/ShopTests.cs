/*
 * Drives the lobby's side screens end to end through a Play harness. Each test logs in, opens a
 * screen with a named tap, feeds server replies through Service or HandleNoti, and checks two
 * things: the events the client sends and the text in play.Screen. The static helpers wrap the
 * common waits: Open, Tap, Shows and Part. NewsButton and NewsPage build the news notification's
 * JSON. Every test ends by asserting that EngineLoop recorded no exceptions.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>News, feedback, rankings, king of cards, jackpot history, prize exchange, payment and bank.</summary>
public class ShopTests
{
	/// <summary>A tap on the first row (or button) of that kind on the screen that matches, once there is one.</summary>
	static void Tap<T>(Play play, Component screen, System.Func<T, bool> which) where T : Component
	{
		// hit is assigned inside the waited condition, so it keeps the match found on the frame
		// where the wait succeeds. GetComponentsInChildren without true skips inactive objects, so
		// hidden rows never match.
		T hit = null;
		Assert.True(play.Until(() => (hit = screen.gameObject.GetComponentsInChildren<T>().FirstOrDefault(which)) != null), typeof(T).Name);
		// The matched component must carry a UIButton on the same object, or this line throws.
		hit.GetComponent<UIButton>().OnClick();
	}

	/// <summary>
	/// Passing true also searches inactive children, so a hidden part can still be found and its
	/// activeSelf checked. First throws if no child has that name.
	/// </summary>
	static GameObject Part(Component screen, string name) =>
		screen.gameObject.GetComponentsInChildren<Transform>(true).First(x => x.name == name).gameObject;

	/// <summary>
	/// Waits for the view to exist and then runs 0.3 s more before returning it, so the screen has
	/// time to fill before the caller inspects it.
	/// </summary>
	static T Open<T>(Play play, string tap) where T : Component
	{
		play.Do(tap);
		Assert.True(play.Until(() => Play.Find<T>() != null), tap);
		play.Run(0.3f);
		return Play.Find<T>();
	}

	/// <summary>
	/// All texts must be on screen in the same frame. The failure message includes the whole screen
	/// to show what was there instead.
	/// </summary>
	static void Shows(Play play, params string[] texts) =>
		Assert.True(play.Until(() => texts.All(play.Screen.Contains)), string.Join(", ", texts) + " not shown in\n" + play.Screen);

	static JObject NewsButton(string type, int suggestBet = 0, string link = "")
	{
		// Keys a button does not use are left out.
		var b = new JObject();
		b["type"] = type;
		b["btn"] = "http://127.0.0.1:8080/news/btn.png";
		b["suggestBet"] = suggestBet;
		b["urllink"] = link;
		return b;
	}

	/// <summary>
	/// A page's close button defaults to (-10, -10); a test can overwrite posButtonClose
	/// afterwards.
	/// </summary>
	static JObject NewsPage(string id, params JObject[] buttons) => new JObject
	{
		["type"] = 20, ["_id"] = id, ["allowClose"] = true, ["url"] = "http://127.0.0.1:8080/news/" + id + ".png",
		["posButtonClose"] = new JArray(-10, -10), ["arrButton"] = new JArray(buttons),
	};

	[Fact]
	public void NewsPagesShowInTurnAndTheirButtonsAct()
	{
		using var play = new Play();
		play.LogIn();
		var news = new JObject
		{
			["event"] = "news",
			["data"] = new JArray(
				NewsPage("n1", NewsButton("suggestbet", 8005), NewsButton("capsa"), NewsButton("openlink", 0, "http://127.0.0.1:8080/promo?u=%userid%&t=%logintype%")),
				NewsPage("n2", NewsButton("share"), NewsButton("card"))),
		};
		// Only the second page gets a fractional close position. The later check expects -0.5 ×
		// 1080 = -540 and 0.25 × 620 = 155.
		news["data"][1]["posButtonClose"] = new JArray(-0.5, 0.25);
		// The notification goes in as one compact JSON line, which keeps the tap command a single
		// string.
		var view = Open<NotiNewsViewScript>(play, "tap SocketIOController.HandleNoti " + news.ToString(Newtonsoft.Json.Formatting.None));
		GameObject popup = view.gameObject.GetComponentInChildren<UIPopUp>(true).gameObject;
		Assert.True(play.Until(() => popup.activeSelf), "the first page shows");
		// Page n1 has three buttons, so the test waits until three button images have a sprite
		// before tapping any of them.
		Assert.True(play.Until(() => view.GetComponentsInChildren<UnityEngine.UI.Image>().Count(x => x.GetComponent<UIButton>() != null && x.sprite != null) == 3), "the page's buttons are loaded");
		Tap<UIButton>(play, view, x => x.name == "suggestbet");
		Assert.Equal(8005, (int)play.ExpectEvt("playnow")["M"]);
		Tap<UIButton>(play, view, x => x.name == "capsa");
		Assert.Equal("8005", (string)play.ExpectEvt("searchT")["gameid"]);
		Tap<UIButton>(play, view, x => x.name == "openlink");
		// The %userid% and %logintype% placeholders are replaced by the logged-in player's values,
		// 12 and se.
		Assert.Equal("http://127.0.0.1:8080/promo?u=12&t=se", Application.lastOpenedURL);
		var pooled = view.gameObject.GetComponentsInChildren<UIButton>().First(x => x.name == "capsa").GetComponent<UnityEngine.UI.Image>();
		// The sprite is kept so the test can detect when the same pooled button object is reused
		// for the second page's card button.
		Sprite shown = pooled.sprite;
		play.Do("tap NotiNewsViewScript.OnBack");
		Assert.True(play.Until(() => pooled.sprite != shown), "the pooled button shows again as card");
		// Page n2 has only two buttons, so the third pooled button must be hidden after going
		// back.
		Assert.False(Part(view, "openlink").activeSelf, "the first page's third button stays shown");
		Vector3 close = view.gameObject.GetComponentsInChildren<UIButton>(true).Single(x => x.name == "btn_close").transform.localPosition;
		Assert.Equal((-540f, 155f), (close.x, close.y)); // the left edge, a quarter up, of 1080x620 around the centre
		play.Run(0.5f);
		Assert.True(popup.activeSelf, "the second page stays shown after the first one's close");
		Tap<UIButton>(play, view, x => x.name == "share");
		Tap<UIButton>(play, view, x => x.name == "card");
		// The card button is expected to load the poaymoenoto scene. The Single check below
		// confirms it created exactly one payment view root.
		Assert.True(play.Until(() => Play.Loaded("poaymoenoto")));
		play.Run(0.5f);
		Assert.Single(EngineLoop.RootObjects(), x => x.GetComponent<PoaymoenotoViewScript>() != null);
		play.Do("tap NotiNewsViewScript.OnBack");
		// Back on the last remaining page closes the popup instead of moving to another page.
		Assert.True(play.Until(() => !popup.activeSelf), "the last page's back closes");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FeedbackSendsTheTextAndRefusesAnEmptyOne()
	{
		using var play = new Play();
		play.LogIn();
		Open<GopYViewScript>(play, "tap LobbyViewScript.ClickGopY");
		play.Do("tap GopYViewScript.OnClickSend");
		// Sending with no text must show the warning and send nothing; the next ExpectEvt only
		// sees the later send.
		Shows(play, "Không được để trống!");
		play.Do("type GopYViewScript.ip_text Game hay lắm");
		play.Do("tap GopYViewScript.OnClickSend");
		// Feedback travels as event 15 with type 7, the help desk name as recipient and the typed
		// text as D.
		JObject sent = play.ExpectEvt("15");
		Assert.Equal(7, (int)sent["T"]);
		Assert.Equal("HelpDeskUser", (string)sent["NN"]);
		Assert.Equal("Game hay lắm", (string)sent["D"]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RankingsListPerTabAndBackCloses()
	{
		using var play = new Play();
		play.LogIn();
		play.EnterRoom("8012");
		var view = Open<CaoThuViewScript>(play, "tap RoomViewScripts.ClickCaoThu");
		Shows(play, "homqua1", "homqua2", "150");
		// Switching to tab 1 must replace the first list, not add to it, so homqua1 must be gone.
		play.Do("press CaoThuViewScript.tg_tab 1");
		Shows(play, "ngay1", "ngay2");
		Assert.DoesNotContain("homqua1", play.Screen);
		play.Do("tap CaoThuViewScript.ClickBack");
		Assert.DoesNotContain("homqua1", play.Screen);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void KingOfCardsListPerTabAndIntroPage()
	{
		using var play = new Play();
		play.LogIn();
		var view = Open<VuaBaiViewScript>(play, "tap LobbyViewScript.ClickVuaBai");
		Shows(play, "vua_homqua1", "vua_homqua2", "9000000");
		// Toggling the week tab swaps the list content the same way the rankings tabs do.
		play.Do("toggle VuaBaiViewScript.tg_tab 1 on");
		Shows(play, "vua_tuan1", "vua_tuan2");
		Assert.DoesNotContain("vua_homqua1", play.Screen);
		play.Do("toggle VuaBaiViewScript.tg_gioi_thieu on");
		var web = Play.Find<UniWebView>();
		Assert.True(web.Shown);
		Assert.Equal("http://127.0.0.1:8080/dungsi/gioithieu.html", web.LoadedUrl);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void JackpotHistoryRowsAndIntroTab()
	{
		using var play = new Play();
		play.LogIn();
		play.Do("tap LobbyViewScript.OnClickHu");
		play.ExpectEvt("jackpothistory");
		// Win builds one jackpot history row; only the name and the win amount matter to the
		// assertions.
		object Win(string name, long win) => new { userid = "1", username = name, avatar = 1, markUnit = 1000, markWin = win, timeWin = 1700000000000, vip = 1, diamondType = 0 };
		play.Service(new { evt = "jackpothistory", data = new { lswin = new[] { Win("an", 500000), Win("binh", 2000000) } } });
		// Amounts are shown with dots as thousand separators, so 500000 appears as 500.000.
		Shows(play, "an", "500.000", "binh", "2.000.000");
		// This second open gets no new service reply, yet the earlier rows must show again and the
		// loading panel must be hidden.
		play.Do("tap LobbyViewScript.OnClickHu");
		play.Run(0.3f);
		Shows(play, "binh", "2.000.000");
		Assert.False(PopupAndLoadingScript.instance.objLoading.gameObject.activeSelf, "the loading panel is gone once the history shows again");
		play.Do("toggle HistoryHuViewScript.tg_gioi_thieu on");
		var web = Play.Find<UniWebView>();
		Assert.True(web.Shown);
		Assert.Equal("http://127.0.0.1:8080/hu/gioithieu.html", web.LoadedUrl);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PrizeExchangeRefusesWithoutMoneyAndCashesOut()
	{
		using var play = new Play();
		// The player starts with 100000, which is less than the 900K prize and enough for the 12K
		// one.
		play.LogIn("tester1", 100000);
		var view = Open<DoThuViewScript>(play, "tap LobbyViewScript.OnClickDoThu");
		Shows(play, "10.000", "12K", "200.000", "900K", "iPhone", "Honda");
		Tap<ItemDoThu>(play, view, x => x.item.Cost == 900000);
		Shows(play, "Bạn không đủ tiền để đổi thưởng.");
		Tap<ItemDoThu>(play, view, x => x.item.Cost == 12000);
		play.Do("tap MessageSystem.OnClickOK");
		JObject cashout = play.ExpectEvt("cashout");
		// The request carries 10000, while the tapped item's cost is 12000.
		Assert.Equal("10000", (string)cashout["M"]);
		Assert.Equal("VIETTEL", (string)cashout["T"]);
		play.Service(new { evt = "10", Cmd = "Đổi thưởng thành công" });
		Shows(play, "Đổi thưởng thành công");
		// After a successful exchange the client asks for its balance again; the uag reply then
		// sets the shown amount.
		play.ExpectEvt("uag");
		play.Service(new { evt = "uag", ag = 88000, vip = 1 });
		Shows(play, "88.000");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PaymentCardSmsAndStoreUnpaidThenPaid()
	{
		using var play = new Play();
		play.LogIn();
		var view = Open<PoaymoenotoViewScript>(play, "tap LobbyViewScript.ClickNapThe");
		Shows(play, "10.000", "50.000 VND");
		// With both card fields empty the client refuses locally before any request.
		play.Do("tap PoaymoenotoViewScript.OnClickNapThe");
		Shows(play, "Mã thẻ hoặc số seri không hợp lệ.");
		play.Do("type PoaymoenotoViewScript.ip_seri 1234567");
		play.Do("type PoaymoenotoViewScript.ip_mathe 7654321");
		play.Do("tap PoaymoenotoViewScript.OnClickNapThe");
		Shows(play, "Thẻ đang được xử lý.");

		play.Do("toggle PoaymoenotoViewScript.tg_somoso on");
		Shows(play, "15.000 VND", "30.000 VND");
		var selectNet = Part(view, "obj_select_net");
		// This SMS item has no network chosen yet, so tapping it opens the network selector.
		Tap<ItemTheNap>(play, view, x => x.dataPayment.Cost == "15.000 VND");
		Assert.True(selectNet.activeSelf); // no SIM here: the player picks the network
		play.Do("tap PoaymoenotoViewScript.OnClickSendSoMoSo_Viel");
		Assert.False(selectNet.activeSelf);
		Tap<ItemTheNap>(play, view, x => x.dataPayment.Cost == "30.000 VND");
		play.Do("tap PoaymoenotoViewScript.OnClickSendSoMoSo_Mbi");

		play.Do("toggle PoaymoenotoViewScript.tg_inape_gg on");
		Shows(play, "0.99 USD", "4.99 USD");
		Tap<ItemTheNap>(play, view, x => x.dataPayment.itemId == "gold.pack1");
		Shows(play, "Mua vật phẩm không thành công!");
		// The first purchase attempt above failed; this flag makes only the next store purchase
		// succeed.
		UnityEngine.Purchasing.StandInStore.TestPayNext = true;
		Tap<ItemTheNap>(play, view, x => x.dataPayment.itemId == "gold.pack1");
		Shows(play, "Mua thành công vật phẩm gold.pack1");
		// The receipt sent to the server must include the bought item's id.
		Assert.Contains("gold.pack1", (string)play.ExpectEvt("iap_ios")["receipt_encoded64"]);
		play.Service(new { evt = "iap_ios", msg = "Đã cộng vàng", gold = "100000", vip = "1" });
		Shows(play, "Đã cộng vàng", "600.000");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PaymentOpensOnSmsWhenCardIsOff()
	{
		// With this links config the card tab is off, so the payment screen must open on the SMS
		// list with exactly its two items.
		using var play = new Play("config_links_nocard.json");
		play.LogIn();
		var view = Open<PoaymoenotoViewScript>(play, "tap LobbyViewScript.ClickNapThe");
		Shows(play, "15.000 VND", "30.000 VND");
		play.Run(1f);
		Assert.Equal(2, view.gameObject.GetComponentsInChildren<ItemTheNap>().Length);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BankReceivesTransfersDepositsAndWithdraws()
	{
		using var play = new Play();
		play.LogIn();
		var view = Open<BanhViewScript>(play, "tap LobbyViewScript.ClickBanh");
		play.ExpectEvt("22");
		object Mail(int id, string from, long ag) => new { Id = id, From = from, AG = ag, Msg = "qua", S = false, Time = 1700000000000 };
		// Mails 5 and 6 are sent by the player to himself. Their 200000 each give the safe's total
		// of 400000 checked later.
		play.Service(new { evt = "22", P = 0, data = new[] { Mail(1, "ban1", 100000), Mail(2, "ban2", 300000), Mail(5, "tester1", 200000), Mail(6, "tester1", 200000) } });
		Shows(play, "ban1", "ban2", "300K");
		// Claiming mail 1 sends event 31 with its id. After the reply the client asks for the mail
		// list again, and the next reply no longer contains mail 1.
		view.gameObject.GetComponentsInChildren<ItemReceiveGold>().First(x => x.item.id == 1).OnClickNhan();
		Assert.Equal(1, (int)play.ExpectEvt("31")["Id"]);
		play.Service(new { evt = "31", AG = 600000 });
		play.ExpectEvt("22");
		play.Service(new { evt = "22", P = 0, data = new[] { Mail(2, "ban2", 300000), Mail(5, "tester1", 200000), Mail(6, "tester1", 200000) } });

		play.Do("toggle BanhViewScript.tg_chuyengold on");
		Shows(play, "Phí chuyển: 2", "500.000", "1.000.000");
		// The transfer checks run in order: an amount first, then a recipient name, then that the
		// recipient is not the player.
		play.Do("tap BanhViewScript.OnClickChuyen");
		Shows(play, "Bạn chưa chọn số tiền.");
		Tap<ItemValueGold>(play, view, x => x.ValueGold == 500000);
		play.Do("tap BanhViewScript.OnClickChuyen");
		Shows(play, "Bạn chưa nhập tên người nhận.");
		play.Do("type BanhViewScript.ip_name tester1");
		play.Do("tap BanhViewScript.OnClickChuyen");
		Shows(play, "Bạn không thể chuyển tiền cho chính mình.");
		play.Do("type BanhViewScript.ip_name ban1");
		play.Do("tap BanhViewScript.OnClickChuyen");
		JObject sent = play.ExpectEvt("10");
		Assert.Equal(500000, (long)sent["AG"]);
		Assert.Equal("ban1", (string)sent["Name"]);
		play.Service(new { evt = "13", Cmd = "Chuyển vàng thành công" });
		Shows(play, "Chuyển vàng thành công");
		play.ExpectEvt("uag");

		play.Do("toggle BanhViewScript.tg_ketbac on");
		Shows(play, "Tổng 400.000");
		var safe = view.gameObject.GetComponentsInChildren<ItemSafeGold>();
		// A deposit is a transfer of 50000 to the player's own name, sent as event 10.
		safe.First(x => !x.isRut && x.money == 50000).GetComponent<UIButton>().OnClick();
		sent = play.ExpectEvt("10");
		Assert.Equal("tester1", (string)sent["Name"]);
		Assert.Equal(50000, (long)sent["AG"]);
		safe.First(x => x.isRut && x.money == 50000).GetComponent<UIButton>().OnClick();
		Shows(play, "Không có gì trong két để rút.");
		// Withdrawing 200000 opens a panel that counts the two self-sent mails. Setting the slider
		// to 2 then sends event 15 with type 2 and both mail ids, 5 and 6.
		safe.First(x => x.isRut && x.money == 200000).GetComponent<UIButton>().OnClick();
		Shows(play, "Bạn có 2");
		var rut = Play.Find<PanelRut>();
		rut.GetComponentInChildren<UnityEngine.UI.Slider>().value = 2;
		play.Do("tap PanelRut.ClickOk");
		sent = play.ExpectEvt("15");
		Assert.Equal(2, (int)sent["T"]);
		Assert.Equal(new[] { 5, 6 }, sent["Arr"].ToObject<int[]>());
		Assert.True(play.Until(() => !rut.gameObject.activeSelf), "the withdraw panel closes");
		Assert.Empty(EngineLoop.Exceptions);
	}
}
