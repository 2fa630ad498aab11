using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The part Unity would play: builds the first scene, holds the scene and prefab tables, loads
/// "login" and runs the frame loop. Console lines stand for taps; "screen" prints what is shown.
/// Tests boot the same host in-process.
/// </summary>
public class GameHost
{
	public const float FrameTime = 1f / 30f;

	/// <summary>Scene name -> the scripts its root object holds.</summary>
	public static readonly Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>
	{
		{ "login", new[] { typeof(LoginViewScript) } },
		{ "lobby", new[] { typeof(LobbyViewScript) } },
		{ "room", new[] { typeof(RoomViewScripts) } },
		{ "register", new[] { typeof(RegisterViewScript) } },
		{ "setting", new[] { typeof(UIPopUp), typeof(SettingViewScript) } },
		{ "select_type_play", new[] { typeof(UIPopUp), typeof(PanelSelectTypePlay) } },
		{ "gopy", new[] { typeof(GopYViewScript) } },
		{ "info_player", new[] { typeof(InfoPlayerViewScript) } },
		{ "banh", new[] { typeof(BanhViewScript) } },
		{ "invite_friend", new[] { typeof(UIPopUp), typeof(InviteFriendViewScript) } },
		{ "vuabai", new[] { typeof(VuaBaiViewScript) } },
		{ "caothu", new[] { typeof(CaoThuViewScript) } },
		{ "dothu", new[] { typeof(DoThuViewScript) } },
		{ "poaymoenoto", new[] { typeof(PoaymoenotoViewScript) } },
		{ "create_table", new[] { typeof(UIPopUp), typeof(CreateTableViewScript) } },
		{ "read_mail", new[] { typeof(UIPopUp), typeof(ReadMailViewScript) } },
		{ "history_hu", new[] { typeof(HistoryHuViewScript) } },
		{ "change_bet", new[] { typeof(UIPopUp), typeof(PanelChangeBetViewScript) } },
		{ "hu_help", new[] { typeof(PanelHelpHu) } },
		{ "rule_help", new Type[0] },
		{ "noti_news", new[] { typeof(NotiNewsViewScript) } },
		{ "tlmn", new[] { typeof(TLMNViewScript), typeof(View.HighLightViewScript) } },
		{ "sam", new[] { typeof(SamView), typeof(View.HighLightViewScript) } },
		{ "tala", new[] { typeof(TaLaView), typeof(View.HighLightViewScript) } },
		{ "maubinh", new[] { typeof(MauBinhViewScript) } },
		{ "poker", new[] { typeof(PokerView), typeof(BetChipInTable), typeof(View.HighLightViewScript) } },
		{ "lieng", new[] { typeof(LiengView), typeof(BetChipInTable), typeof(View.HighLightViewScript) } },
		{ "xito", new[] { typeof(XiToView), typeof(BetChipInTable), typeof(View.HighLightViewScript) } },
		{ "xocdia", new[] { typeof(XocDiaView) } },
		{ "mini_dice", new[] { typeof(MiniDiceViewScript) } },
		{ "chat", new[] { typeof(ChatViewScript), typeof(ScrollRect), typeof(HistoryMessage) } },
		{ "mail", new[] { typeof(MailViewScript) } },
	};

	/// <summary>Prefab name (AppConfig.PrefabsName) -> the scripts its root object holds.</summary>
	public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
	{
		{ "ItemBet", new[] { typeof(ItemBetUI) } },
		{ "ItemGame", new[] { typeof(ItemGame) } },
		{ "Player", new[] { typeof(PlayersViewScript) } },
		{ "PlayerMauBinh", new[] { typeof(PlayersViewScriptMauBinh) } },
		{ "PlayerTaLa", new[] { typeof(PlayerViewTaLa) } },
		{ "PlayerPoker", new[] { typeof(PlayersViewScript), typeof(PlayerPokerDisplay), typeof(ArrayChip) } },
		{ "ItemReceiveGold", new[] { typeof(ItemReceiveGold), typeof(UIButton) } },
		{ "ItemAvata", new[] { typeof(ItemAvata) } },
		{ "ItemDoThu", new[] { typeof(ItemDoThu), typeof(UIButton) } },
		{ "ItemValueGold", new[] { typeof(ItemValueGold), typeof(UIButton) } },
		{ "Item_Gt_hu", new[] { typeof(ItemHelpHuUI) } },
		{ "ItemSafeGold", new[] { typeof(ItemSafeGold), typeof(UIButton) } },
		{ "ItemRank", new[] { typeof(ItemRankUI) } },
		{ "ItemMail", new[] { typeof(ItemMailUI) } },
		{ "ItemInvite", new[] { typeof(ItemInviteUI) } },
		{ "ItemJackpot", new[] { typeof(ItemHistoryJackpotUI) } },
		{ "ItemNapThe", new[] { typeof(ItemTheNap), typeof(UIButton) } },
		{ "ChipPoker", new[] { typeof(ChipPoker) } },
		{ "card", new[] { typeof(Card) } },
		{ "btnAutoTheo", new[] { typeof(Toggle), typeof(Text) } },
		{ "btnAutoTheoUp", new[] { typeof(Toggle), typeof(Text) } },
		{ "btnAutoTheoTatCa", new[] { typeof(Toggle), typeof(Text) } },
		{ "Img_Lich_Su", new[] { typeof(ItemHistoryMiniDice) } },
		{ "Item_Lich_Su_XD", new[] { typeof(ItemHistoryXocDia) } },
		{ "Image_LichSu_XocDia", new[] { typeof(Image) } },
		{ "Text_LichSu_MiniDice", new[] { typeof(Text) } },
		{ "Chip", new[] { typeof(IconChip) } },
		{ "objMucCuocs", new[] { typeof(UIButton), typeof(IconChip) } },
		{ "objCuaCuoc", new[] { typeof(Button), typeof(BetDoorParts) } },
		{ "messageobj", new[] { typeof(ChatHistoryEntity) } },
		{ "winnerMessObj", new[] { typeof(MessWinEntity) } },
		{ "Beer", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "Boom", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "Tomato", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "Handshake", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "Flower", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "Kiss", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "Water", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "obj_sap_ham", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "obj_sap_lang", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "BulletTank", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
		{ "Rocket", new[] { typeof(Spine.Unity.SkeletonGraphic) } },
	};

	/// <summary>"Type.field" -> length of a serialized array of objects, where a scene holds more than the default.</summary>
	public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>
	{
		{ "PokerView.tf_pos_player", 9 }, { "PokerView.tf_pos_arraychip", 9 }, { "PokerView.moneyBetTexts", 5 },
		{ "LiengView.tf_pos_player", 9 }, { "LiengView.tf_pos_arraychip", 9 }, { "LiengView.moneyBetTexts", 5 },
		{ "XiToView.tf_pos_player", 5 }, { "XiToView.tf_pos_arraychip", 5 }, { "XiToView.moneyBetTexts", 5 },
		{ "XocDiaView.objCuaCuoc", 6 }, { "XocDiaView.txt_money_dat_cuoc", 6 }, { "XocDiaView.objMucCuocs", 4 },
		{ "XocDiaView.skeletonAnimations", 3 }, { "XocDiaView.chanleImgs", 4 }, { "XocDiaView.tf_pos_player", 9 },
		{ "MiniDiceViewScript.objCuaCuoc", 8 }, { "MiniDiceViewScript.txt_money_dat_cuoc", 8 }, { "MiniDiceViewScript.objMucCuocs", 4 },
		{ "MiniDiceViewScript.skeletonAnimations", 3 }, { "MiniDiceViewScript.tf_pos_player", 9 },
		{ "TLMNViewScript.tf_pos_player", 4 }, { "SamView.tf_pos_player", 5 },
		{ "TaLaView.tf_pos_player", 4 }, { "MauBinhViewScript.tf_pos_player", 4 },
		{ "MauBinhViewScript.txt_typecards", 3 }, { "MauBinhViewScript.txt_score_chi", 3 },
		{ "CaoThuViewScript.tg_tab", 5 }, { "VuaBaiViewScript.tg_tab", 5 },
		{ "XocAoLoi.img_dices", 3 }, { "ItemHistoryMiniDice.img_dices", 3 }, { "ItemHistoryXocDia.img_quan", 4 },
	};

	/// <summary>Scene or prefab name -> what its editor wiring sets once its references are filled.</summary>
	public static readonly Dictionary<string, Action<GameObject>> Wiring = new Dictionary<string, Action<GameObject>>
	{
		{ "poker", root => OnSlide(root.GetComponent<PokerView>(), "betSlider", v => v.UpdateTextSlider()) },
		{ "lieng", root => OnSlide(root.GetComponent<LiengView>(), "betSlider", v => v.UpdateTextSlider()) },
		{ "xito", root => OnSlide(root.GetComponent<XiToView>(), "betSlider", v => v.UpdateTextSlider()) },
		{ "caothu", root =>
			{
				var view = root.GetComponent<CaoThuViewScript>();
				SetField(view, "tfParent", ((Component)Field(view, "my_scroll_view")).transform); // the rows are the scroll view's content
				Tabs(root, "tg_tab", view);
			} },
		{ "vuabai", root => Tabs(root, "tg_tab", root.GetComponent<VuaBaiViewScript>()) },
		{ "banh", root =>
			{
				PanelRut rut = root.GetComponentInChildren<PanelRut>(true);
				rut.gameObject.AddComponent<UIPopUp>();
				OnSlide(rut, "slider", r => r.OnValueChangeSlider());
			} },
		{ "PlayerPoker", root => root.GetComponent<ArrayChip>().chipPre = EngineLoop.GetPrefab("ChipPoker") },
		{ "ItemSafeGold", root => root.GetComponent<UIButton>()._onClick.AddPersistentListener(root.GetComponent<ItemSafeGold>().OnClick) },
	};

	/// <summary>Emotion prefabs e1..eN that a seat plays when a player sends "*eN".</summary>
	const int Emotions = 30;

	static GameHost()
	{
		for (int i = 1; i <= Emotions; i++)
			Prefabs["e" + i] = new[] { typeof(Spine.Unity.SkeletonGraphic) };
	}

	static void OnSlide<T>(T view, string slider, Action<T> call) where T : Component
	{
		((Slider)Field(view, slider)).onValueChanged.AddListener(_ => call(view));
	}

	/// <summary>Tabs of one group, the first one on.</summary>
	static void Tabs(GameObject root, string field, Component view)
	{
		var group = root.AddComponent<ToggleGroup>();
		Toggle[] tabs = (Toggle[])Field(view, field);
		foreach (Toggle t in tabs) t.group = group;
		tabs[0].isOn = true;
	}

	/// <summary>Scripts of the first scene, the one Unity plays first.</summary>
	public static readonly Type[] FirstScene =
	{
		typeof(GameControl), typeof(SocketIOController), typeof(PopupAndLoadingScript),
		typeof(LoadAssetBundle), typeof(SoundControl), typeof(CompleteProject.MuaHang),
	};

	public JObject Settings;

	public GameHost(JObject settings)
	{
		Settings = settings ?? new JObject();
	}

	public static JObject ReadSettings(string path)
	{
		return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
	}

	string Setting(string key, string fallback)
	{
		string v = (string)Settings[key];
		return string.IsNullOrEmpty(v) ? fallback : v;
	}

	/// <summary>Builds the first scene and loads "login".</summary>
	public void Boot()
	{
		EngineLoop.DataPath = Setting("dataPath", Path.Combine(AppContext.BaseDirectory, "data"));
		EngineLoop.ResourcesPath = Setting("resourcesPath", Path.Combine(AppContext.BaseDirectory, "Resources"));
		EngineLoop.Reset();
		AppConfig.LinkFixed.URL_CONFIG = Setting("configUrl", AppConfig.LinkFixed.URL_CONFIG);
		AppConfig.LinkFixed.URL_TRACKING = Setting("trackingUrl", AppConfig.LinkFixed.URL_TRACKING);
		Utils.fb_avatar_build = Setting("facebookPictureUrl", Utils.fb_avatar_build);
		EngineLoop.SceneTable.Clear();
		EngineLoop.PrefabTable.Clear();
		EngineLoop.WireTable.Clear();
		foreach (var s in Scenes)
			EngineLoop.SceneTable[s.Key] = AddScripts(s.Value);
		foreach (var p in Prefabs)
			EngineLoop.PrefabTable[p.Key] = AddScripts(p.Value);
		EngineLoop.SceneTable["main"] = AddScripts(FirstScene);
		foreach (var w in Wiring)
			EngineLoop.WireTable[w.Key] = w.Value;
		foreach (var a in ArrayLengths)
			EngineLoop.ArrayLengths[a.Key] = a.Value;
		SceneManager.LoadScene("main");
		LoadAssetBundle.LoadScene("login", "login", null, 0.01f);
	}

	static Action<GameObject> AddScripts(Type[] types)
	{
		return go => { foreach (var t in types) go.AddComponent(t); };
	}

	public void Frame(float dt = FrameTime)
	{
		EngineLoop.Frame(dt);
	}

	/// <summary>Runs frames until the condition holds or the wall-clock time is up; network and
	/// HTTP answers arrive on other threads, so each frame leaves them a moment.</summary>
	public bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end)
		{
			Frame();
			if (done()) return true;
			Thread.Sleep(1);
		}
		return done();
	}

	/// <summary>Runs frames for this much game time.</summary>
	public void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += FrameTime)
		{
			Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>The live component of this type name in the loaded scenes, if any; "Type#n" is the
	/// n-th of them in the screen's order.</summary>
	public static Component Find(string typeName)
	{
		string[] at = typeName.Split('#');
		int n = at.Length > 1 ? int.Parse(at[1]) : 1;
		foreach (var root in EngineLoop.RootObjects())
			foreach (var c in root.GetComponentsInChildren<Component>())
				if (c.GetType().Name == at[0] && --n == 0)
					return c;
		return null;
	}

	public static T Find<T>() where T : Component
	{
		return Find(typeof(T).Name) as T;
	}

	/// <summary>
	/// One console line, doing what a tap would:
	///   tap Type.Method [args]        call a public method of a loaded script; the last argument takes the rest of the line
	///   type Type.field text          type into an InputField field
	///   toggle Type.field [i] on|off  switch a Toggle field (or item i of an array of them)
	///   press Type.field [i]          tap a Button/UIButton/Toggle field (or item i of an array of them)
	///   screen                        the active objects of the loaded scenes with their texts
	/// Type#n instead of Type picks the n-th live one, as the screen numbers them.
	/// </summary>
	public string Do(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		if (parts[0] == "screen") return Screen();
		if (parts.Length < 2) return "? " + line;
		string[] target = parts[1].Split('.');
		Component c = Find(target[0]);
		if (c == null) return "no loaded " + target[0];
		string rest = parts.Length > 2 ? parts[2] : "";
		switch (parts[0])
		{
			case "tap":
				return Call(c, target[1], rest);
			case "type":
				((InputField)Field(c, target[1])).text = rest;
				return "ok";
			case "toggle":
				string[] r = rest.Split(' ');
				((Toggle)Item(c, target[1], r.Length > 1 ? r[0] : "")).isOn = r[r.Length - 1] == "on";
				return "ok";
			case "press":
				object o = Item(c, target[1], rest);
				GameObject g = o as GameObject ?? ((Component)o).gameObject;
				if (g.GetComponent<Button>() is Button b) b.onClick.Invoke();
				else if (g.GetComponent<Toggle>() is Toggle t) t.isOn = !t.isOn;
				else g.GetComponent<UIButton>().OnClick();
				return "ok";
		}
		return "? " + line;
	}

	static object Field(Component c, string name) => FieldOf(c, name).GetValue(c);

	static void SetField(Component c, string name, object value) => FieldOf(c, name).SetValue(c, value);

	static FieldInfo FieldOf(Component c, string name)
	{
		for (Type t = c.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new ArgumentException("no field " + name);
	}

	/// <summary>A field's value, or item i of the array it holds.</summary>
	static object Item(Component c, string name, string i)
	{
		object o = Field(c, name);
		return i.Length > 0 ? ((System.Collections.IList)o)[int.Parse(i)] : o;
	}

	static string Call(Component c, string method, string rest)
	{
		int words = rest.Length == 0 ? 0 : rest.Split(' ').Length;
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.Where(x => x.Name == method && x.GetParameters().Length <= words && (x.GetParameters().Length > 0 || words == 0))
			.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
		if (m == null) return "no method " + method + " with " + words + " args";
		// The last argument takes the rest of the line, spaces and all.
		string[] args = words == 0 ? new string[0] : rest.Split(new[] { ' ' }, m.GetParameters().Length);
		object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray();
		m.Invoke(c, values);
		return "ok";
	}

	/// <summary>The active objects of the loaded scenes, with their texts; a script of which more
	/// than one is live shows its number, Type#n.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder();
		var numbers = EngineLoop.RootObjects().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).Where(c => !(c is Graphic))
			.GroupBy(c => c.GetType().Name).Where(g => g.Count() > 1)
			.SelectMany(g => g.Select((c, i) => (c, g.Key + "#" + (i + 1)))).ToDictionary(x => x.c, x => x.Item2);
		foreach (var root in EngineLoop.RootObjects())
			Dump(root, 0, sb, numbers);
		return sb.ToString();
	}

	static void Dump(GameObject go, int depth, StringBuilder sb, Dictionary<MonoBehaviour, string> numbers)
	{
		if (!go.activeSelf) return;
		string texts = "";
		var text = go.GetComponent<Text>();
		if (text != null && !string.IsNullOrEmpty(text.text)) texts += " \"" + text.text + "\"";
		var input = go.GetComponent<InputField>();
		if (input != null) texts += " [" + input.text + "]";
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null) texts += toggle.isOn ? " (on)" : " (off)";
		foreach (var c in go.GetComponents<MonoBehaviour>())
			if (numbers.TryGetValue(c, out string number)) texts += " " + number;
		bool hasContent = texts.Length > 0 || depth == 0;
		if (hasContent) sb.Append(new string(' ', depth * 2)).Append(go.name).Append(texts).Append('\n');
		for (int i = 0; i < go.transform.childCount; i++)
			Dump(go.transform.GetChild(i).gameObject, depth + 1, sb, numbers);
	}
}
