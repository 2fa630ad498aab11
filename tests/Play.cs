using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One run of the program from its start, against the server stand-in (in-process, shared by
/// all tests): boots GameHost with a fresh PlayerPrefs folder, and drives it as a player would.
/// </summary>
public sealed class Play : IDisposable
{
	static GameServerStandIn server;
	public readonly GameHost Host;
	public GameServerStandIn Server => server;

	/// <summary>configFile: the start's config URL setting, a file the stand-in serves.</summary>
	public Play(string configFile = "config_links.json")
	{
		if (server == null)
		{
			server = new GameServerStandIn();
			server.Start(4123, Path.Combine(AppContext.BaseDirectory, "www"));
		}
		while (server.Received.TryTake(out _)) { }
		ResetStatics();
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Host = new GameHost(new JObject
		{
			["configUrl"] = "http://127.0.0.1:8080/" + configFile,
			["trackingUrl"] = "http://127.0.0.1:3000/clientsiam",
			["facebookPictureUrl"] = "http://127.0.0.1:8080/fb/",
			["dataPath"] = data,
		});
		Host.Boot();
	}

	/// <summary>Static state of the game and the stand-ins goes back to its first values, as in a
	/// newly started process.</summary>
	static void ResetStatics()
	{
		foreach (Assembly a in new[] { typeof(GameControl).Assembly, typeof(Facebook.Unity.FB).Assembly })
			foreach (Type t in a.GetTypes())
			{
				if (t.Name.Contains('<') || t.IsGenericTypeDefinition || t == typeof(EngineLoop)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer == null) continue;
				var rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				((Action)rerun.CreateDelegate(typeof(Action)))();
			}
	}

	public void Dispose()
	{
		if (GameControl.instance != null && GameControl.instance.cubeia != null)
			GameControl.instance.cubeia.disconnect();
		// The tracking socket ends with the program too, as when its process ends.
		if (SocketIOController.instance != null)
			(typeof(SocketIOController).GetField("_socket", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SocketIOController.instance) as Quobject.SocketIoClientDotNet.Client.Socket)?.Close();
		EngineLoop.Reset();
	}

	public bool Until(Func<bool> done, float seconds = 10f) => Host.RunUntil(done, seconds);

	public void Run(float seconds) => Host.Run(seconds);

	public string Do(string line) => Host.Do(line);

	public string Screen => GameHost.Screen();

	public static T Find<T>() where T : Component => GameHost.Find<T>();

	public static bool Loaded(string scene) => UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).isLoaded;

	/// <summary>Runs frames until the client has sent a packet that matches; returns it.</summary>
	public JObject Expect(Func<JObject, bool> match, float seconds = 10f)
	{
		JObject found = null;
		Until(() =>
		{
			while (found == null && server.Received.TryTake(out string line))
			{
				JObject p = JObject.Parse(line);
				if (match(p)) found = p;
			}
			return found != null;
		}, seconds);
		Assert.True(found != null, "the client sent no such packet");
		return found;
	}

	/// <summary>The service or game message (evt ...) that the client sent.</summary>
	public JObject ExpectEvt(string evt, float seconds = 10f)
	{
		JObject p = Expect(x => Data(x)?["evt"]?.ToString() == evt, seconds);
		return Data(p);
	}

	static JObject Data(JObject packet)
	{
		JToken d = packet["servicedata"] ?? packet["gamedata"];
		return d as JObject;
	}

	public void Send(object packet) => Assert.Equal(1, server.Send(JObject.FromObject(packet).ToString(Newtonsoft.Json.Formatting.None)));

	public void Service(object data) => Send(new { type = "ServiceTransportPacket", servicedata = data });

	public void Game(object data) => Send(new { type = "GameTransportPacket", gamedata = data });

	/// <summary>Start-up config loaded, then log in with an account and reach the lobby.</summary>
	public void LogIn(string user = "tester1", long money = 500000, int vip = 1, int mails = 0)
	{
		Assert.True(Until(() => GameControl.instance.isLoadedConfig), "config not loaded");
		Do("type LoginViewScript.ip_user " + user);
		Do("type LoginViewScript.ip_pass secret1");
		Do("tap LoginViewScript.LoginRequest");
		Expect(p => (string)p["type"] == "LoginRequestPacket");
		Send(new { type = "LoginResponsePacket", status = "OK", pid = 12, code = 0, message = "" });
		Assert.Equal("selectG", ExpectEvt("selectG")["evt"].ToString());
		Service(new { evt = "0", data = new { Userid = 12, Username = user, AG = money, LQ = 0, VIP = vip, MVip = 10, A = "3", NM = mails, MT = 0, Tinyurl = "" } });
		Assert.True(Until(() => Loaded("lobby")), "lobby not loaded");
	}

	/// <summary>From the lobby, pick a game: selectG, then the bet list ("ltv") opens the room.</summary>
	public void EnterRoom(string gameId)
	{
		Do("tap LobbyViewScript.ClickItemGame " + gameId + " 127.0.0.1");
		Assert.Equal(gameId, ExpectEvt("selectG")["gameid"].ToString());
		Service(new { evt = "ltv", data = new[] { new { mark = 100, ag = 1000, condition = 0, currplay = 2 }, new { mark = 500, ag = 5000, condition = 0, currplay = 0 } } });
		Assert.True(Until(() => Loaded("room")), "room not loaded");
	}

	/// <summary>From the room, join a table by its id; the join answer opens the game's scene.</summary>
	public void JoinTable(string scene, int tableId = 7)
	{
		Do("type RoomViewScripts.inputIdTable " + tableId);
		Do("tap RoomViewScripts.ClickSearchTableTheoId");
		Assert.Equal(tableId, (int)Expect(p => (string)p["type"] == "JoinRequestPacket")["tableid"]);
		Send(new { type = "JoinResponsePacket", tableid = tableId, seat = 0, status = "OK" });
		Assert.True(Until(() => Loaded(scene)), scene + " not loaded");
	}
}
