/*
 * Runs end-to-end checks on a game client that reports to a tracking server, plus round-trip
 * checks of two cipher helpers. StartTracking launches a Node tracking server and waits for its
 * start line. It feeds the server's stdout lines, and one kind of stderr line, into a collection
 * that the game test drains. The game test logs in, buys a store item and receives a pushed
 * notify. It then checks the event lines the server printed and how many times the client logged
 * handling the push. The RSA and XOR tests only check that decrypt reverses encrypt.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Utilities.Cryptor;
using Xunit;

public class TrackingCryptoTests
{
	/// <summary>The tracking stand-in (node, stubs/tracking) on port 3000; its event lines.</summary>
	static Process StartTracking(BlockingCollection<string> lines, [CallerFilePath] string here = "")
	{
		// The caller's source path goes up two directories, from the test file to its folder's
		// parent, which holds stubs/tracking.
		string dir = Path.GetDirectoryName(Path.GetDirectoryName(here));
		var info = new ProcessStartInfo("node", "index.js")
		{
			WorkingDirectory = Path.Combine(dir, "stubs", "tracking"),
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		var node = Process.Start(info);
		var ready = new BlockingCollection<string>();
		node.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
		// Every stderr line goes to the private ready queue, and only the clientsiam connection
		// line is copied to the shared lines, so a later assert can look for it there.
		node.ErrorDataReceived += (s, e) => { if (e.Data != null) { ready.Add(e.Data); if (e.Data.StartsWith("connected /clientsiam")) lines.Add(e.Data); } };
		node.BeginOutputReadLine();
		node.BeginErrorReadLine();
		// The first stderr line must arrive within 10000 ms and announce the port, or the test
		// stops before the game starts.
		Assert.True(ready.TryTake(out string first, 10000) && first.StartsWith("tracking on port"));
		return node;
	}

	[Fact]
	public void TrackingEventsReachTheTrackingServer()
	{
		var lines = new BlockingCollection<string>();
		using Process node = StartTracking(lines);
		try
		{
			using var play = new Play();
			// Until takes one line per check, so any lines before the first "connected" line are
			// dropped and never reach all.
			Assert.True(play.Until(() => lines.TryTake(out string l) && l.StartsWith("connected")), "no tracking connection");
			play.LogIn("tester1");
			// all gathers every drained line across the run, so the final asserts see events from
			// login through payment.
			string all = "";
			play.Until(() =>
			{
				while (lines.TryTake(out string l)) all += l + "\n";
				return all.Contains("GAMELIST_VIEW") && all.Contains("reginfo") && all.Contains("load_config");
			}, 15);
			play.Do("tap LobbyViewScript.ClickNapThe");
			Assert.True(play.Until(() => play.Screen.Contains("50.000 VND")), "no payment screen");
			play.Do("toggle PoaymoenotoViewScript.tg_inape_gg on");
			ItemTheNap item = null;
			Assert.True(play.Until(() => (item = Play.Find<PoaymoenotoViewScript>().GetComponentsInChildren<ItemTheNap>().FirstOrDefault(x => x.dataPayment.itemId == "gold.pack1")) != null), "no store item");
			// Sets the next store purchase to succeed.
			UnityEngine.Purchasing.StandInStore.TestPayNext = true;
			item.GetComponent<UIButton>().OnClick();
			play.Until(() =>
			{
				while (lines.TryTake(out string l)) all += l + "\n";
				return all.Contains("payment_success");
			}, 10);
			// One push is handled once: the game joined its namespace once, and OnEventIO logs it once.
			var log = new StringWriter();
			TextWriter err = Console.Error;
			// Console.Error is wrapped in a synchronized writer, so log lines from other threads
			// are captured during the push, and the finally block restores the old writer even if
			// an assert fails.
			Console.SetError(TextWriter.Synchronized(log));
			try
			{
				// A JSON line on the server's stdin makes it push a notify event to the client.
				node.StandardInput.WriteLine("{\"event\":\"notify\",\"data\":\"Bảo trì lúc 23h\"}");
				Assert.True(play.Until(() => play.Screen.Contains("Bảo trì lúc 23h")), "no notify shown in\n" + play.Screen);
				// The extra run gives a second handling of the same push time to show up in the
				// log before the count is made.
				play.Run(1);
			}
			finally
			{
				Console.SetError(err);
			}
			while (lines.TryTake(out string l)) all += l + "\n";
			Assert.Single(log.ToString().Split('\n'), l => l.Contains("OnEventIO"));
			Assert.DoesNotContain("connected /clientsiam", all);
			Assert.Contains("\"event\":\"changeScene\"", all);
			Assert.Contains("GAMELIST_VIEW", all);
			Assert.Contains("\"event\":\"reginfo\"", all);
			Assert.Contains("load_config", all);
			Assert.Contains("payment_success", all);
		}
		finally
		{
			// Killing the server in finally keeps it from outliving a failed test.
			node.Kill();
		}
	}

	[Fact]
	public void RsaDecryptGivesBackWhatEncryptMade()
	{
		using var key = System.Security.Cryptography.RSA.Create(1024);
		var p = key.ExportParameters(true);
		// RSAParameters holds big-endian byte arrays, so each one becomes a hex string that this
		// BigInteger parses in base 16.
		Func<byte[], BigInteger> big = b => new BigInteger(Convert.ToHexString(b), 16);
		// Takes the public exponent, the private exponent D and the modulus, in that order.
		var rsa = new RSA(big(p.Exponent), big(p.D), big(p.Modulus));
		string cipher = rsa.encrypt("Xin chào 123");
		Assert.NotEqual("Xin chào 123", cipher);
		Assert.Equal("Xin chào 123", rsa.decrypt(cipher, Encoding.UTF8));
	}

	[Fact]
	public void XorDecryptGivesBackWhatEncryptMade()
	{
		byte[] data = Encoding.UTF8.GetBytes("tiến lên 8005");
		// Encryption and decryption use the same key string.
		byte[] enc = XORCrypto.xor_encrypt("key42", data);
		Assert.NotEqual(data, enc);
		Assert.Equal(data, XORCrypto.xor_decrypt("key42", enc));
	}
}
