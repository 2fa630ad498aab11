using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Styx;
using UnityEngine;
using com.cubeia.firebase.io.protocol;

/// <summary>
/// The TCP link to the game server. A reader thread queues the packets that arrive, and
/// processEvents hands them to GameControl on the main thread. Each listener field holds the
/// handler that GameControl passes one kind of packet to while a given scene is open.
/// </summary>
public class CubeiaClient {
	public Listener.DataListener listenerLoginLogin;
	public Listener.DataListener listenerLoginLobby;
	public Listener.DataListener listenerServiceLogin;
	public Listener.DataListener listenerServiceLobby;
	public Listener.DataListener listenerServiceRoom;
	public Listener.DataListener listenerServiceInGame;
	public Listener.DataListener listenerJoinTableLogin;
	public Listener.DataListener listenerJoinTableRoom;
	public Listener.DataListener listenerNotifySeatedLogin;
	public Listener.DataListener listenerGameTransportInGame;
	public Listener.DataListener listenerLeaveTableInGame;

	private readonly ConcurrentQueue<ProtocolObject> events = new ConcurrentQueue<ProtocolObject> ();
	private readonly object sendLock = new object ();
	private TcpClient client;
	private volatile bool connected;

	/// <summary>
	/// Drops any current connection, then connects and starts reading. A failure is logged and
	/// leaves the client not connected.
	/// </summary>
	public void Connect(string ip, int port){
		disconnect ();
		TcpClient tcp = new TcpClient ();
		try {
			tcp.Connect (ip, port);
		} catch (Exception e) {
			tcp.Close ();
			Debug.LogError ("Cubeia connect to " + ip + ":" + port + " failed: " + e.Message);
			return;
		}
		lock (sendLock) {
			client = tcp;
			connected = true;
		}
		Thread reader = new Thread (() => ReadPackets (tcp));
		reader.IsBackground = true;
		reader.Start ();
	}

	void ReadPackets(TcpClient tcp){
		try {
			NetworkStream stream = tcp.GetStream ();
			ProtocolObject packet;
			while ((packet = PacketCodec.Read (stream)) != null) {
				events.Enqueue (packet);
			}
		} catch (Exception e) {
			if (tcp == client)
				Debug.LogError ("Cubeia connection lost: " + e.Message);
		}
		lock (sendLock) {
			// A newer Connect has replaced this link: leave its state alone.
			if (tcp == client) {
				connected = false;
				tcp.Close ();
			}
		}
	}

	public bool isConnected(){
		return connected;
	}

	public void disconnect(){
		lock (sendLock) {
			// Cleared before the close, so the reader thread sees the link was dropped on purpose.
			TcpClient old = client;
			client = null;
			connected = false;
			if (old != null)
				old.Close ();
		}
	}

	public void CloseScket(){
		disconnect ();
	}

	/// <summary>
	/// Sends nothing while not connected. A failed write closes the link.
	/// </summary>
	public void sendPacket(ProtocolObject packet){
		lock (sendLock) {
			if (!connected) {
				Debug.LogError ("Cubeia not connected, dropped " + packet.GetType ().Name);
				return;
			}
			try {
				PacketCodec.Write (client.GetStream (), packet);
			} catch (Exception e) {
				Debug.LogError ("Cubeia send failed: " + e.Message);
				connected = false;
				client.Close ();
			}
		}
	}

	public void sendService(JObject json){
		ServiceTransportPacket packet = new ServiceTransportPacket ();
		packet.servicedata = Encoding.UTF8.GetBytes (json.ToString (Formatting.None));
		sendPacket (packet);
	}

	/// <summary>
	/// Game data goes to the table the player sits at (GameConfig.TableID).
	/// </summary>
	public void sendDataGame(JObject json){
		GameTransportPacket packet = new GameTransportPacket ();
		packet.tableid = AppConfig.GameConfig.TableID;
		packet.gamedata = Encoding.UTF8.GetBytes (json.ToString (Formatting.None));
		sendPacket (packet);
	}

	/// <summary>
	/// Main thread: hands every queued packet to GameControl by its type. Kinds GameControl has no
	/// handler for are logged and dropped.
	/// </summary>
	public void processEvents(){
		GameControl game = GameControl.instance;
		ProtocolObject packet;
		while (events.TryDequeue (out packet)) {
			if (packet is LoginResponsePacket) {
				game.HandleLoginResponse (packet);
			} else if (packet is ServiceTransportPacket) {
				game.HandleServiceResponse (packet);
			} else if (packet is GameTransportPacket) {
				game.HandleGameTransportResponse (packet);
			} else if (packet is JoinResponsePacket) {
				game.HandleJoinTableResponse (packet);
			} else if (packet is NotifySeatedPacket) {
				game.HandleNotifySeatedResponse (packet);
			} else if (packet is LeaveResponsePacket) {
				game.HandleLeaveResponse (packet);
			} else if (packet is PingPacket) {
				game.HandlePingPacket (packet);
			} else if (packet is ForcedLogoutPacket) {
				game.HandleForcedLogout (packet);
			} else {
				Debug.LogError ("Cubeia packet not handled: " + packet.GetType ().Name);
			}
		}
	}

	public void SetDataListenerLoginLogin(Listener.DataListener listener){
		listenerLoginLogin = listener;
	}

	public void SetDataListenerLoginLobby(Listener.DataListener listener){
		listenerLoginLobby = listener;
	}

	public void SetDataListenerServiceLogin(Listener.DataListener listener){
		listenerServiceLogin = listener;
	}

	public void SetDataListenerServiceLobby(Listener.DataListener listener){
		listenerServiceLobby = listener;
	}

	public void SetDataListenerServiceRoom(Listener.DataListener listener){
		listenerServiceRoom = listener;
	}

	public void SetDataListenerServiceInGame(Listener.DataListener listener){
		listenerServiceInGame = listener;
	}

	public void SetDataListenerJoinTableLogin(Listener.DataListener listener){
		listenerJoinTableLogin = listener;
	}

	public void SetDataListenerJoinTableRoom(Listener.DataListener listener){
		listenerJoinTableRoom = listener;
	}

	public void SetDataListenerSeatedLogin(Listener.DataListener listener){
		listenerNotifySeatedLogin = listener;
	}

	public void SetDataListenerGameTransportInGame(Listener.DataListener listener){
		listenerGameTransportInGame = listener;
	}

	public void SetDataListenerLeaveTableInGame(Listener.DataListener listener){
		listenerLeaveTableInGame = listener;
	}
}
