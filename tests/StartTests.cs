using System.Linq;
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
