// Stand-in for the Cubeia Firebase protocol packets (com.cubeia.firebase.io.protocol): the fields the client reads and sets.
using System.Collections.Generic;
using Newtonsoft.Json;
using Styx;
using com.cubeia.firebase.io.protocol.Enums;

namespace com.cubeia.firebase.io.protocol
{
	public class LoginRequestPacket : ProtocolObject
	{
		public string user;
		public string password;
		public int operatorid;
	}

	public class LoginResponsePacket : ProtocolObject
	{
		public int pid;
		public ResponseStatus status;
		public int code;
		public string message;
	}

	public class LogoutPacket : ProtocolObject
	{
	}

	public class ForcedLogoutPacket : ProtocolObject
	{
	}

	public class JoinRequestPacket : ProtocolObject
	{
		public int tableid;
		public byte seat;
	}

	public class JoinResponsePacket : ProtocolObject
	{
		public JoinResponseStatus status;
	}

	public class LeaveRequestPacket : ProtocolObject
	{
		public int tableid;
	}

	public class LeaveResponsePacket : ProtocolObject
	{
		public int tableid;
		public ResponseStatus status;
	}

	public class NotifySeatedPacket : ProtocolObject
	{
		public int tableid;
		public int seat;
	}

	public class PingPacket : ProtocolObject
	{
		public int id;

		public PingPacket(int id)
		{
			this.id = id;
		}
	}

	public class CreateTableRequestPacket : ProtocolObject
	{
		public int seq;
		public int gameid;
		public byte seats;
		public List<Param> parameters = new List<Param>();
	}

	/// <summary>A named table setting; value is binary (base64 in the codec's JSON).</summary>
	public class Param
	{
		public string key;
		public int type;
		public byte[] value;

		public Param(string key, int type, byte[] value)
		{
			this.key = key;
			this.type = type;
			this.value = value;
		}
	}

	public class ServiceTransportPacket : ProtocolObject
	{
		[JsonConverter(typeof(PayloadConverter))]
		public byte[] servicedata;
	}

	public class GameTransportPacket : ProtocolObject
	{
		public int tableid;
		[JsonConverter(typeof(PayloadConverter))]
		public byte[] gamedata;
	}
}
