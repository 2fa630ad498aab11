/*
 * Tests chat and thrown items at a TLMN table, the mail box, the player info panel and
 * invitations, each from the program's start through Play. All walks a GameObject and its
 * descendants depth first. Shown uses All over the scene roots to check visuals that leave no text
 * on Play.Screen, such as emotions and the beer. Each test sends server packets with Service or
 * Game, checks the client's replies with ExpectEvt, and ends by requiring that EngineLoop caught
 * no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// A seat with 50000 money that is not ready.
	/// </summary>
	static object Seat(string n) => new { N = n, Av = "1", FId = "", AG = 50000, VIP = 1, isStart = false };

	/// <summary>
	/// Yields the object first, then each child's subtree in child order.
	/// </summary>
	static IEnumerable<GameObject> All(GameObject go) => new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => All(go.transform.GetChild(i).gameObject)));

	/// <summary>
	/// Only objects active in the hierarchy count, so a hidden object with the same name does not.
	/// </summary>
	static bool Shown(string name) => EngineLoop.RootObjects().SelectMany(All).Any(g => g.name == name && g.activeInHierarchy);

	[Fact]
	public void ChatAtTable()
	{
		using var play = new Play();
		play.LogIn();
		play.EnterRoom("8005");
		play.JoinTable("tlmn");
		play.Game(new { evt = "ctable", data = new { M = 1000, Id = 7, ArrP = new[] { Seat("bob"), Seat("tester1") } } });
		play.Run(0.5f);
		// An empty text is refused: the next chat sent is the typed one.
		play.Do("tap TLMNViewScript.ClickChat");
		Assert.True(play.Until(() => Play.Loaded("chat")));
		// The text is only spaces. ExpectEvt takes the first chattable that arrives, so the check
		// fails if this send goes out.
		play.Do("type ChatViewScript.ip_chat   ");
		play.Do("tap ChatViewScript.OnClickSend");
		play.Do("type ChatViewScript.ip_chat hello all");
		play.Do("tap ChatViewScript.OnClickSend");
		var sent = play.ExpectEvt("chattable");
		// T is empty for a plain line of text.
		Assert.Equal(("tester1", "hello all", ""), ((string)sent["Name"], (string)sent["Data"], (string)sent["T"]));
		play.Do("tap TLMNViewScript.ClickChat");
		Assert.True(play.Until(() => Play.Find<ChatViewScript>() != null));
		play.Do("tap ChatViewScript.OnClickEmotion *e12");
		Assert.Equal("*e12", (string)play.ExpectEvt("chattable")["T"]);
		play.Game(new { evt = "chattable", Name = "bob", NName = "", Data = "", T = "*e12" });
		// bob's *e12 shows as an active object named e12.
		Assert.True(play.Until(() => Shown("e12")), "bob's emotion shows on his seat");
		play.Do("tap TLMNViewScript.ClickChat");
		Assert.True(play.Until(() => Play.Find<ChatViewScript>() != null));
		play.Do("tap ChatViewScript.OnClickChatText chúc cả bàn vui");
		Assert.Equal("chúc cả bàn vui", (string)play.ExpectEvt("chattable")["Data"]);
		// bob's line shows in his bubble, then in the history; the bubble hides after its wait.
		play.Game(new { evt = "chattable", Name = "bob", NName = "", Data = "hi there", T = "" });
		Assert.True(play.Until(() => play.Screen.Contains("txt_chat \"hi there\"")));
		play.Do("tap TLMNViewScript.ClickChat");
		Assert.True(play.Until(() => play.Screen.Contains("] bob: hi there")));
		// 5.5 seconds outlast the bubble's wait, so no txt_chat is left on screen.
		play.Run(5.5f);
		Assert.DoesNotContain("txt_chat", play.Screen);
		// A beer thrown at bob goes out; one thrown back plays on this player and goes away.
		play.Do("tap PlayersViewScript.ChatAction");
		play.Do("tap ChatActionViewScript.OnClickAction *f1");
		sent = play.ExpectEvt("chattable");
		// The action on bob's seat sends chattable with NName bob and T *f1.
		Assert.Equal(("bob", "*f1"), ((string)sent["NName"], (string)sent["T"]));
		play.Game(new { evt = "chattable", Name = "bob", NName = "tester1", Data = "", T = "*f1" });
		// The thrown *f1 aimed at tester1 shows a Beer object, and the next check waits for it to
		// go away.
		Assert.True(play.Until(() => Shown("Beer")));
		Assert.True(play.Until(() => !Shown("Beer")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	static object Mail(int id, string from, string msg) => new { Id = id, Vip = 1, From = from, Msg = msg, Time = "1500000000000", S = false };

	[Fact]
	public void MailListReadReplyDelete()
	{
		using var play = new Play();
		// mails: 2 sets NM, the unread count that drops to 1 after reading.
		play.LogIn(mails: 2);
		var mails = new[] { Mail(1, "ADMIN", "Welcome gift"), Mail(2, "bob", "hi friend") };
		// Each tab asks for its list; the lobby keeps system mail on one, players' mail on the other.
		play.Do("tap LobbyViewScript.ClickMail");
		play.ExpectEvt("20");
		// Both tabs get the same two mails, and each tab must show only one of them.
		play.Service(new { evt = "20", data = mails });
		Assert.True(play.Until(() => play.Screen.Contains("Welcome gift")));
		Assert.DoesNotContain("hi friend", play.Screen);
		play.Do("tap MailViewScript.ClickNguoiChoi");
		play.ExpectEvt("21");
		play.Service(new { evt = "21", data = mails });
		Assert.True(play.Until(() => play.Screen.Contains("hi friend") && !play.Screen.Contains("Welcome gift")));
		// Reading marks it read and lowers the count; reply fills the sender and sends the mail.
		play.Do("tap ItemMailUI.OnClickRead");
		// The check compares compact JSON, so a change in field order or an extra field fails it.
		Assert.Equal("{\"evt\":\"15\",\"T\":3,\"Id\":2}", play.ExpectEvt("15").ToString(Newtonsoft.Json.Formatting.None));
		Assert.Contains("txt_num_mail \"1\"", play.Screen);
		Assert.True(play.Until(() => Play.Find<ReadMailViewScript>() != null && play.Screen.Contains("txt_content \"hi friend\"")));
		play.Do("tap ReadMailViewScript.OnClick");
		Assert.True(play.Until(() => Play.Find<ReadMailViewScript>() == null));
		play.Do("type MailViewScript.ip_content thanks");
		play.Do("tap MailViewScript.OnClickSend");
		var sent = play.ExpectEvt("15");
		// The reply carries T 7, the sender in NN and the typed text in D.
		Assert.Equal((7, "bob", "thanks"), ((int)sent["T"], (string)sent["NN"], (string)sent["D"]));
		// Delete asks first, then removes the row.
		play.Do("tap ItemMailUI.OnClickDelete");
		play.Do("tap MessageSystem.OnClickOK");
		// Delete sends evt 15 only after OK on the question, and the row goes away.
		Assert.Equal(2, (int)play.ExpectEvt("15")["Id"]);
		Assert.True(play.Until(() => Play.Find<ItemMailUI>() == null));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PlayerInfoAvatarPasswordName()
	{
		using var play = new Play();
		play.LogIn();
		play.Do("tap LobbyViewScript.ClickCaNhan");
		// The avatar list: one ItemAvata per configured avatar; picking one is confirmed by the lobby.
		Assert.True(play.Until(() => EngineLoop.RootObjects().SelectMany(All).Count(g => g.GetComponent<ItemAvata>() != null && g.activeInHierarchy) == AppConfig.GameConfig.NUM_AVATA));
		Assert.Contains("ItemAvata(Clone) ItemAvata#7", play.Screen);
		// The avatars are named ItemAvata#n, so this tap picks number 7.
		play.Do("tap ItemAvata#7.OnClickChangeAvata");
		Assert.Equal(7, (int)play.ExpectEvt("changea")["A"]);
		play.Service(new { evt = "changea", error = "0" });
		Assert.True(play.Until(() => AppConfig.ClientConfig.UserInfo.AVATAR_ID == "7"));
		// A new password that is not typed twice the same is refused; the next one goes out.
		play.Do("type InfoPlayerViewScript.ip_old_pass secret1");
		play.Do("type InfoPlayerViewScript.ip_new_pass abc999");
		play.Do("type InfoPlayerViewScript.ip_again_pass abc123");
		// New and repeated passwords differ, so ExpectEvt below must see the second update, where
		// both read abc123.
		play.Do("tap InfoPlayerViewScript.OnClickUpdateAccount");
		play.Do("type InfoPlayerViewScript.ip_new_pass abc123");
		play.Do("tap InfoPlayerViewScript.OnClickUpdateAccount");
		var pass = play.ExpectEvt("changepass");
		Assert.Equal(("secret1", "abc123"), ((string)pass["OP"], (string)pass["NP"]));
		play.Service(new { evt = "changepass", error = "1" });
		// The server answers with error "1", and the check waits for PASSWORD to become abc123.
		Assert.True(play.Until(() => AppConfig.ClientConfig.UserInfo.PASSWORD == "abc123"));
		play.Do("type InfoPlayerViewScript.ip_change_ten tester_new");
		play.Do("tap InfoPlayerViewScript.OnClickChangeName");
		Assert.Equal("tester_new", (string)play.ExpectEvt("RUF")["U"]);
		play.Service(new { evt = "RUF", U = "tester_new" });
		Assert.True(play.Until(() => play.Screen.Contains("txt_name \"tester_new\"")));
		play.Do("type InfoPlayerViewScript.ip_phone 0912345678");
		play.Do("type InfoPlayerViewScript.ip_name Tester One");
		play.Do("tap InfoPlayerViewScript.OnClickUpdateInfo");
		var pf = play.ExpectEvt("pf");
		// pf carries the phone in M and the name in N.
		Assert.Equal(("0912345678", "Tester One"), ((string)pf["M"], (string)pf["N"]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// An invitation to tlmn table 9.
	/// </summary>
	static object Invitation(string from) => new { evt = "ivp", N = from, AG = 5000, T = "tlmn", TID = 9, AGU = 1000 };

	[Fact]
	public void InvitationsReceivedAndSent()
	{
		using var play = new Play();
		play.LogIn();
		play.EnterRoom("8005");
		// "Refuse all" turns invitations off: the next one is not shown; the setting turns them on.
		play.Service(Invitation("carol"));
		Assert.True(play.Until(() => play.Screen.Contains("carol")));
		// Cancel-all on carol's invitation hides dave's, which comes next.
		play.Do("tap MessageSystem.OnClickCancelAll");
		play.Service(Invitation("dave"));
		play.Run(0.5f);
		Assert.DoesNotContain("dave", play.Screen);
		play.Do("tap RoomViewScripts.OnClickMenu");
		Assert.True(play.Until(() => Play.Find<SettingViewScript>() != null));
		play.Run(0.2f);
		// tg_invite on lets erin's invitation show.
		play.Do("toggle SettingViewScript.tg_invite on");
		// Accepting an invitation joins its table.
		play.Service(Invitation("erin"));
		Assert.True(play.Until(() => play.Screen.Contains("erin")));
		play.Do("tap MessageSystem.OnClickOK");
		// Accepting sends a JoinRequestPacket for the invitation's table 9.
		Assert.Equal(9, (int)play.Expect(p => (string)p["type"] == "JoinRequestPacket")["tableid"]);
		play.Send(new { type = "JoinResponsePacket", tableid = 9, seat = 0, status = "OK" });
		Assert.True(play.Until(() => Play.Loaded("tlmn")));
		// At the table: the list of players to invite, inviting one, refreshing.
		play.Do("tap TLMNViewScript.ClickInvite");
		// T "0" asks for the list of players who can be invited.
		Assert.Equal("0", (string)play.ExpectEvt("ivp")["T"]);
		play.Service(new { evt = "ivp", data = new[] { new { Id = 21, N = "frank", AG = 80000, V = 2 }, new { Id = 22, N = "gina", AG = 90000, V = 1 } } });
		Assert.True(play.Until(() => play.Screen.Contains("frank") && play.Screen.Contains("gina")));
		play.Do("tap ItemInviteUI.OnClick");
		var sent = play.ExpectEvt("ivp");
		// Tapping the first row sends T "1" with frank's Id 21 as OID, and frank then leaves the
		// list.
		Assert.Equal(("1", 21), ((string)sent["T"], (int)sent["OID"]));
		Assert.True(play.Until(() => !play.Screen.Contains("frank")));
		play.Do("tap InviteFriendViewScript.OnClickRefresh");
		Assert.Equal("0", (string)play.ExpectEvt("ivp")["T"]);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
