using System.Linq;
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
		Assert.Equal("tester1", (string)JObject.Parse((string)play.Expect(p => (string)p["type"] == "LoginRequestPacket")["user"])["Username"]);
		play.Send(new { type = "LoginResponsePacket", status = "FAILED", pid = 0, code = -1, message = "Sai mật khẩu" });
		play.Expect(p => (string)p["type"] == "LogoutPacket");
		Assert.True(play.Until(() => play.Screen.Contains("Sai mật khẩu")));
		Assert.False(Play.Loaded("lobby"));
		Assert.Empty(EngineLoop.Exceptions);
	}
}
