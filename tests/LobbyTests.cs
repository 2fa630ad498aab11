/*
 * Drives the whole client through the Play harness, from login to the lobby and back. Each test
 * taps or types into views by name, reads the packets and events the fake server received, and
 * answers with packets or service events. It then checks the rendered screen text, the loaded
 * scenes and the config objects. Most tests end by asserting that the engine loop recorded no
 * exception; the update-mode test expects exactly one.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	/// <summary>
	/// Advances the play with Run(1), then takes every line the server has received so far out of
	/// its queue and fails if any of them is a LoginRequestPacket; the lines taken are gone
	/// afterwards.
	/// </summary>
	static void NoLoginSent(Play play)
	{
		play.Run(1);
		while (play.Server.Received.TryTake(out string line))
			Assert.NotEqual("LoginRequestPacket", (string)JObject.Parse(line)["type"]);
	}

	/// <summary>
	/// Empty fields, and then a mismatched confirmation, must each be refused in the client with a
	/// message and no packet. Only matching passwords send a login, and it carries Reg = 1.
	/// </summary>
	[Fact]
	public void RegisterChecksFieldsSendsAndLogsTheNewAccountIn()
	{
		using var play = new Play();
		Assert.True(play.Until(() => GameControl.instance.isLoadedConfig));
		play.Do("tap LoginViewScript.ClickRegister");
		Assert.True(play.Until(() => Play.Find<RegisterViewScript>() != null));
		play.Do("tap RegisterViewScript.SendRegisterRequest");
		NoLoginSent(play);
		Assert.Contains("Tên đăng nhập không hợp lệ", play.Screen);
		play.Do("type RegisterViewScript.inputName newbie1");
		play.Do("type RegisterViewScript.inputPass secret1");
		play.Do("type RegisterViewScript.inputConfirmPass secret2");
		play.Do("tap RegisterViewScript.SendRegisterRequest");
		NoLoginSent(play);
		Assert.Contains("Mật khẩu nhập lại không khớp.", play.Screen);

		play.Do("type RegisterViewScript.inputConfirmPass secret1");
		play.Do("tap RegisterViewScript.SendRegisterRequest");
		JObject sent = play.Expect(p => (string)p["type"] == "LoginRequestPacket");
		// The packet's user field is itself a JSON string, so it is parsed a second time to read
		// Username and Reg, while the password sits at the packet's top level.
		JObject user = JObject.Parse((string)sent["user"]);
		Assert.Equal(("newbie1", 1, "secret1"), ((string)user["Username"], (int)user["Reg"], (string)sent["password"]));
		// A FAILED reply with code -3 shows the server's message text as given, and the register
		// view stays usable.
		play.Send(new { type = "LoginResponsePacket", status = "FAILED", pid = 0, code = -3, message = "Name taken" });
		Assert.True(play.Until(() => play.Screen.Contains("Name taken")));

		play.Do("tap RegisterViewScript.ClickBack");
		Assert.True(play.Until(() => Play.Find<RegisterViewScript>() == null));
		// After backing out, GameConfig.isReg must read false before a second account is
		// registered from a newly opened view.
		Assert.False(AppConfig.GameConfig.isReg);
		play.Do("tap LoginViewScript.ClickRegister");
		Assert.True(play.Until(() => Play.Find<RegisterViewScript>() != null));
		play.Do("type RegisterViewScript.inputName newbie2");
		play.Do("type RegisterViewScript.inputPass secret1");
		play.Do("type RegisterViewScript.inputConfirmPass secret1");
		play.Do("tap RegisterViewScript.SendRegisterRequest");
		play.Expect(p => (string)p["type"] == "LoginRequestPacket");
		play.Send(new { type = "LoginResponsePacket", status = "OK", pid = 13, code = 0, message = "Welcome newbie2" });
		Assert.True(play.Until(() => play.Screen.Contains("Welcome newbie2")));
		play.Do("tap MessageSystem.OnClickOK");
		// Confirming the welcome makes the client select game 8005. The service event "0" with the
		// user's data then replaces the register scene with the lobby.
		Assert.Equal("8005", play.ExpectEvt("selectG")["gameid"].ToString());
		play.Service(new { evt = "0", data = new { Userid = 13, Username = "newbie2", AG = 1000, LQ = 0, VIP = 0, MVip = 0, A = "3", NM = 0, MT = 0, Tinyurl = "" } });
		Assert.True(play.Until(() => Play.Loaded("lobby") && !Play.Loaded("register")));
		Assert.Contains("txt_name \"newbie2\"", play.Screen);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FacebookCancelledStaysThenTokenLogsIn()
	{
		using var play = new Play();
		Assert.True(play.Until(() => GameControl.instance.isLoadedConfig && Play.Find<LoginViewScript>() != null));
		// With no Facebook token set, the tap sends no login and leaves objChangeScene inactive.
		play.Do("tap LoginViewScript.OnClickFacebook");
		NoLoginSent(play);
		Assert.False(Play.Find<LoginViewScript>().objChangeScene.activeSelf);

		Facebook.Unity.FB.TestSetToken("fb-token-1", "99");
		play.Do("tap LoginViewScript.OnClickFacebook");
		// With a token set, the login goes out with Username "1" and the token as its password.
		// The id given beside the token later shows up in UserInfo.FACEBOOK_ID, and NM = 3 becomes
		// the lobby's mail count.
		JObject sent = play.Expect(p => (string)p["type"] == "LoginRequestPacket");
		Assert.Equal(("1", "fb-token-1"), ((string)JObject.Parse((string)sent["user"])["Username"], (string)sent["password"]));
		play.Send(new { type = "LoginResponsePacket", status = "OK", pid = 14, code = 0, message = "" });
		play.ExpectEvt("selectG");
		play.Service(new { evt = "0", data = new { Userid = 14, Username = "fbuser", AG = 2000, LQ = 0, VIP = 0, MVip = 0, A = "0", NM = 3, MT = 0, Tinyurl = "fb.99" } });
		Assert.True(play.Until(() => Play.Loaded("lobby")));
		Assert.True(play.Until(() => play.Screen.Contains("txt_num_mail \"3\"")));
		Assert.Contains("txt_name \"fbuser\"", play.Screen);
		Assert.Equal("99", AppConfig.ClientConfig.UserInfo.FACEBOOK_ID);
	}

	[Fact]
	public void LobbyListsGamesAndPickingOneOpensTheRoom()
	{
		using var play = new Play();
		play.LogIn("tester1", 500000);
		// Until is given 5 here. Chips are shown with dots between thousands, so 500000 reads
		// 500.000.
		Assert.True(play.Until(() => Play.Find<LobbyViewScript>().gameObject.GetComponentsInChildren<ItemGame>().Length == 6, 5));
		ItemGame[] games = Play.Find<LobbyViewScript>().gameObject.GetComponentsInChildren<ItemGame>();
		Assert.Equal(new[] { "8004", "8005", "8006", "8008", "8012", "8013" }, games.Select(g => g.GetID()));
		Assert.Contains("txt_name \"tester1\"", play.Screen);
		Assert.Contains("chipTxt \"500.000\"", play.Screen);
		games.First(g => g.GetID() == "8006").ClickItemGame();
		// The picked item sends selectG with its id as the number 8006. An ltv reply with one
		// table row then swaps the lobby for the room and records the game id.
		Assert.Equal(8006, (int)play.ExpectEvt("selectG")["gameid"]);
		play.Service(new { evt = "ltv", data = new[] { new { mark = 100, ag = 1000, condition = 0, currplay = 2 } } });
		Assert.True(play.Until(() => Play.Loaded("room") && !Play.Loaded("lobby")));
		Assert.Equal("8006", AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID);
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// Each row gives an event as lenient JSON (single quotes and bare names, which JObject.Parse
	/// accepts) and the screen fragments to wait for, split on '|'. Evt 31 adds AG to the balance,
	/// so 500000 + 5000 shows as 505.000. Changepass reports success with error '1', while changea
	/// does so with error '0'. Jackpothistory carries its data as a JSON string inside the event.
	/// </summary>
	[Theory]
	[InlineData("{evt:'uag',ag:777000,vip:5}", "chipTxt \"777.000\"|txt_vip \"V5\"|lên VIP")]
	[InlineData("{evt:'RUF',U:'renamed1'}", "txt_name \"renamed1\"|Đổi tên thành công!")]
	[InlineData("{evt:'31',AG:5000}", "chipTxt \"505.000\"|nhận được 5.000")]
	[InlineData("{evt:'10',Cmd:'Ten says hi'}", "Ten says hi")]
	[InlineData("{evt:'13',Cmd:'Gold sent'}", "Gold sent")]
	[InlineData("{evt:'changepass',error:'1'}", "Đổi mật khẩu thành công.")]
	[InlineData("{evt:'changepass',error:'0'}", "Đổi mật khẩu thất bại.")]
	[InlineData("{evt:'changea',error:'0'}", "Đổi avata thành công!")]
	[InlineData("{evt:'changea',error:'-2'}", "Đổi avata thất bại!")]
	[InlineData("{evt:'20',data:[{Id:1,Vip:0,From:'ADMIN',Msg:'hi',Time:'1',S:false}]}", "thư mới từ hệ thống")]
	[InlineData("{evt:'jackpothistory',data:\"{lswin:[{userid:1,username:'lucky1',avatar:1,markUnit:100,markWin:90000,timeWin:0,vip:1,diamondType:0}]}\"}", "history_hu|lucky1")]
	public void LobbyServiceEventsUpdateTheScreen(string evt, string shown)
	{
		using var play = new Play();
		play.LogIn("tester1", 500000);
		play.Run(1);
		play.Service(JObject.Parse(evt));
		string[] parts = shown.Split('|');
		bool ok = play.Until(() => parts.All(s => play.Screen.Contains(s)), 5);
		Assert.True(ok, play.Screen);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SettingsStoreTogglesAndLogOutReturnsToLogin()
	{
		using var play = new Play();
		play.LogIn();
		play.Do("tap LobbyViewScript.OnClickMenu");
		Assert.True(play.Until(() => play.Screen.Contains("tg_sound (on)")));
		play.Do("toggle SettingViewScript.tg_sound off");
		play.Do("toggle SettingViewScript.tg_invite off");
		// Turning sound and invite off leaves vibrate on. IS_SOUND is read with a default of 1, so
		// a missing key cannot pass as 0.
		Assert.Equal((false, true, false), (AppConfig.SettingConfig.IsSound, AppConfig.SettingConfig.IsVibrate, AppConfig.SettingConfig.IsInvite));
		Assert.Equal(0, PlayerPrefs.GetInt(AppConfig.DefineString.IS_SOUND, 1));

		// Reconnect sends a new login with the default LogIn credentials, tester1 and secret1.
		// After the reply, the settings view still shows sound off.
		play.Do("tap SettingViewScript.OnClickReconnect");
		JObject again = play.Expect(p => (string)p["type"] == "LoginRequestPacket");
		Assert.Equal(("tester1", "secret1"), ((string)JObject.Parse((string)again["user"])["Username"], (string)again["password"]));
		play.Send(new { type = "LoginResponsePacket", status = "OK", pid = 12, code = 0, message = "" });
		play.ExpectEvt("selectG");
		play.Service(new { evt = "0", data = new { Userid = 12, Username = "tester1", AG = 1, LQ = 0, VIP = 1, MVip = 0, A = "3", NM = 0, MT = 0, Tinyurl = "" } });
		Assert.True(play.Until(() => Play.Find<LobbyViewScript>() != null && !Play.Loaded("login")));
		play.Do("tap LobbyViewScript.OnClickMenu");
		Assert.True(play.Until(() => play.Screen.Contains("tg_sound (off)")));
		// Logging out asks for confirmation first. OK sends the logout event, brings back the
		// login scene without the lobby or settings, and leaves the cubeia connection closed.
		play.Do("tap SettingViewScript.HandleLogoutRequest");
		Assert.True(play.Until(() => play.Screen.Contains("đăng xuất tài khoản")));
		play.Do("tap MessageSystem.OnClickOK");
		play.ExpectEvt("logout");
		Assert.True(play.Until(() => Play.Loaded("login") && !Play.Loaded("lobby") && !Play.Loaded("setting")));
		Assert.False(GameControl.instance.cubeia.isConnected());
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>The start's config URL points at a variant whose update-info config stops after
	/// the update keys. OK of modes 2 and 4 ends the process, so only 1 and 3 are tapped.</summary>
	[Theory]
	[InlineData(1, true, "http://127.0.0.1:8080/store")]
	[InlineData(2, false, null)]
	[InlineData(3, false, "")]
	[InlineData(4, false, null)]
	public void UpdateModeShowsItsPromptAndAMissingKeySkipsTheRest(int mode, bool asks, string openedOnOk)
	{
		using var play = new Play("config_links_mode" + mode + ".json");
		Assert.True(play.Until(() => GameControl.instance.isLoadedConfig));
		Assert.Contains("txt_message \"Update mode " + mode + "\"", play.Screen);
		Assert.Contains("txt_ok \"Update\"", play.Screen);
		Assert.Equal(asks, play.Screen.Contains("txt_cancel \"Later\""));
		// Config loading still reports done, with a single NullReferenceException recorded and the
		// later fields left empty (a null game list, an empty IP).
		Assert.IsType<System.NullReferenceException>(Assert.Single(EngineLoop.Exceptions));
		Assert.Null(AppConfig.GameConfig.ListSortGameID);
		Assert.Equal("", AppConfig.GameConfig.IP);
		// Mode 1 must open the store URL on OK, and mode 3 opens none; the ?? "" turns that null
		// into an empty string so it can be compared.
		if (openedOnOk == null) return;
		play.Do("tap MessageUpdate.OnClickOK");
		Assert.Equal(openedOnOk, Application.lastOpenedURL ?? "");
		Assert.DoesNotContain("Update mode", play.Screen);
	}
}
