using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

/// <summary>
/// Starts the game: reads settings.json (config and tracking URLs), boots the host and runs the
/// frame loop in real time; each line typed on stdin is a tap (see GameHost.Do).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "settings.json");
		var host = new GameHost(GameHost.ReadSettings(path));
		host.Boot();
		var lines = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string l;
			while ((l = Console.ReadLine()) != null) lines.Add(l);
			lines.Add("quit");
		}) { IsBackground = true };
		reader.Start();
		while (true)
		{
			var started = DateTime.UtcNow;
			while (lines.TryTake(out string line))
			{
				if (line.Trim() == "quit") return;
				try { Console.WriteLine(host.Do(line)); }
				catch (Exception e) { Console.WriteLine(e.GetBaseException().Message); }
			}
			host.Frame();
			if (UnityEngine.EngineLoop.QuitRequested) return;
			int rest = (int)(GameHost.FrameTime * 1000 - (DateTime.UtcNow - started).TotalMilliseconds);
			if (rest > 0) Thread.Sleep(rest);
		}
	}
}
