// Stand-in for the game's Cubeia Firebase server and its config web server: relays packets as JSON lines and serves a folder over HTTP.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Styx;

/// <summary>
/// Holds no game rules: every packet a client sends lands in Received, and Send passes a JSON line
/// (PacketCodec's shape) to the connected clients. HTTP GET or POST of a path answers the file at
/// that path under wwwRoot (query ignored), else 404.
/// </summary>
public class GameServerStandIn
{
	public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

	readonly List<NetworkStream> clients = new List<NetworkStream>();
	TcpListener listener;
	HttpListener http;
	string wwwRoot;

	public void Start(int port, string wwwRoot, int httpPort = 8080)
	{
		this.wwwRoot = Path.GetFullPath(wwwRoot);
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
		http.Start();
		Run(AcceptClients);
		Run(ServeHttp);
	}

	/// <summary>Returns how many clients it went to. Throws on bad JSON or an unknown packet type.</summary>
	public int Send(string jsonLine)
	{
		byte[] frame = PacketCodec.Encode(PacketCodec.FromJson(jsonLine));
		int sent = 0;
		lock (clients) {
			foreach (NetworkStream client in clients.ToArray()) {
				try {
					client.Write(frame, 0, frame.Length);
					sent++;
				} catch (Exception) {
					clients.Remove(client);
				}
			}
		}
		return sent;
	}

	public void Stop()
	{
		listener.Stop();
		http.Close();
		lock (clients) {
			foreach (NetworkStream client in clients)
				client.Close();
			clients.Clear();
		}
	}

	static void Run(ThreadStart loop)
	{
		Thread thread = new Thread(loop);
		thread.IsBackground = true;
		thread.Start();
	}

	void AcceptClients()
	{
		try {
			while (true) {
				NetworkStream client = listener.AcceptTcpClient().GetStream();
				lock (clients)
					clients.Add(client);
				Console.Error.WriteLine("client connected");
				Run(() => ReadPackets(client));
			}
		} catch (Exception) {
			// Stop() ends the listener.
		}
	}

	void ReadPackets(NetworkStream client)
	{
		try {
			ProtocolObject packet;
			while ((packet = PacketCodec.Read(client)) != null)
				Received.Add(PacketCodec.ToJson(packet));
		} catch (Exception e) {
			Console.Error.WriteLine("client read: " + e.Message);
		}
		lock (clients)
			clients.Remove(client);
		client.Close();
		Console.Error.WriteLine("client disconnected");
	}

	void ServeHttp()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = http.GetContext();
			} catch (Exception) {
				return;
			}
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			request.InputStream.CopyTo(Stream.Null);
			string file = Path.Combine(wwwRoot, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/'));
			if (File.Exists(file)) {
				byte[] body = File.ReadAllBytes(file);
				response.ContentType = file.EndsWith(".json") ? "application/json" : "application/octet-stream";
				response.OutputStream.Write(body, 0, body.Length);
			} else {
				response.StatusCode = 404;
			}
			Console.Error.WriteLine("HTTP " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + response.StatusCode);
			response.Close();
		}
	}
}
