// Console stand-in for the game's server: prints each packet the client sends as one JSON line on stdout and sends each JSON line read on stdin.
using System;
using System.IO;
using System.Threading;

public static class Program
{
	/// <summary>Optional argument: the HTTP port (default 8080). Notes go to stderr.</summary>
	public static void Main(string[] args)
	{
		int httpPort = args.Length > 0 ? int.Parse(args[0]) : 8080;
		GameServerStandIn server = new GameServerStandIn();
		server.Start(4123, Path.Combine(AppContext.BaseDirectory, "www"), httpPort);
		Console.Error.WriteLine("game server on 127.0.0.1:4123, files on http://127.0.0.1:" + httpPort + "/");
		Thread printer = new Thread(() => {
			foreach (string line in server.Received.GetConsumingEnumerable())
				Console.WriteLine(line);
		});
		printer.IsBackground = true;
		printer.Start();
		string input;
		while ((input = Console.ReadLine()) != null) {
			if (input.Trim().Length == 0)
				continue;
			try {
				if (server.Send(input) == 0)
					Console.Error.WriteLine("no client connected");
			} catch (Exception e) {
				Console.Error.WriteLine("not sent: " + e.Message);
			}
		}
		// Without stdin it keeps serving until killed.
		Thread.Sleep(Timeout.Infinite);
	}
}
