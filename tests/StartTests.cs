/*
 * Starts the whole program through Play for each test and drives it as a user would: config
 * loading, login to the lobby, a config fetch that is tried again after failing, and two login
 * refusals. Each test waits on engine state with Until, then checks config values, sent packets
 * and screen text, and most end by requiring EngineLoop.Exceptions to be empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartUpLoadsConfigAndLoginReachesLobby()
	{
		using var play = new Play();
		Assert.True(play.Until(() => GameControl.instance.isLoadedConfig));
		Assert.Equal("127.0.0.1", AppConfig.GameConfig.IP);
		Assert.Equal("8005", AppConfig.GameConfig.ListSortGameID[0]);
		play.LogIn("tester1", 123456);
		Assert.Equal("tester1", AppConfig.ClientConfig.UserInfo.UNAME);
		Assert.Contains("tester1", play.Screen);
		Assert.Contains("123.456", play.Screen);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AFailedFirstConfigFetchIsTriedAgain()
	{
		// Deleting the late links file first makes the first fetch of it fail, whatever an earlier
		// run left behind.
		string www = Path.Combine(AppContext.BaseDirectory, "www"), late = Path.Combine(www, "config_links_late.json");
		File.Delete(late);
		using var play = new Play("config_links_late.json");
		// Reads GameControl's private www field by reflection to see the pending request's error
		// text.
		FieldInfo request = typeof(GameControl).GetField("www", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(play.Until(() => !string.IsNullOrEmpty((request.GetValue(GameControl.instance) as WWW)?.error)), "the first fetch did not fail");
		// Once the failure has been seen, putting the file in place lets a later fetch succeed.
		File.Copy(Path.Combine(www, "config_links.json"), late);
		try { Assert.True(play.Until(() => GameControl.instance.isLoadedConfig), "config not loaded"); }
		finally { File.Delete(late); }
	}
}

public class LoginRefusalTests
{
	[Fact]
	public void BadNameIsRefusedAtHomeAndAServerRefusalIsShown()
	{
		using var play = new Play();
		Assert.True(play.Until(() => GameControl.instance.isLoadedConfig));
		play.Do("type LoginViewScript.ip_user ab");
		play.Do("type LoginViewScript.ip_pass secret1");
		play.Do("tap LoginViewScript.LoginRequest");
		Assert.True(play.Until(() => play.Screen.Contains("Tên đăng nhập không hợp lệ")));
		play.Do("type LoginViewScript.ip_user tester1");
		play.Do("tap LoginViewScript.LoginRequest");
		// The user field holds JSON as a string, so it is parsed a second time to reach Username.
		Assert.Equal("tester1", (string)JObject.Parse((string)play.Expect(p => (string)p["type"] == "LoginRequestPacket")["user"])["Username"]);
		play.Send(new { type = "LoginResponsePacket", status = "FAILED", pid = 0, code = -1, message = "Sai mật khẩu" });
		play.Expect(p => (string)p["type"] == "LogoutPacket");
		Assert.True(play.Until(() => play.Screen.Contains("Sai mật khẩu")));
		Assert.False(Play.Loaded("lobby"));
		Assert.Empty(EngineLoop.Exceptions);
	}
}
