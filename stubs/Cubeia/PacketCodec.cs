// Stand-in for the Cubeia Firebase wire codec (Styx): a frame is a 4-byte big-endian length, then UTF-8 JSON {"type":"<packet class>", ...fields}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Styx
{
	public static class PacketCodec
	{
		/// <summary>
		/// Unlike Styx's binary codec, which names each packet by a numeric class id, this stub
		/// finds the packet class by its C# class name, the "type" field that ToJson writes, among
		/// the ProtocolObject subclasses of that assembly.
		/// </summary>
		static readonly Dictionary<string, Type> types = typeof(ProtocolObject).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(ProtocolObject))).ToDictionary(t => t.Name);

		static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings {
			Converters = { new StringEnumConverter() }
		});

		public static string ToJson(ProtocolObject packet)
		{
			JObject o = JObject.FromObject(packet, serializer);
			o.AddFirst(new JProperty("type", packet.GetType().Name));
			return o.ToString(Formatting.None);
		}

		/// <summary>Throws on bad JSON or an unknown "type".</summary>
		public static ProtocolObject FromJson(string json)
		{
			JObject o = (JObject)Parse(json);
			string name = (string)o["type"];
			if (name == null || !types.ContainsKey(name))
				throw new FormatException("unknown packet type: " + name);
			return (ProtocolObject)o.ToObject(types[name], serializer);
		}

		public static byte[] Encode(ProtocolObject packet)
		{
			byte[] body = Encoding.UTF8.GetBytes(ToJson(packet));
			byte[] frame = new byte[4 + body.Length];
			frame[0] = (byte)(body.Length >> 24);
			frame[1] = (byte)(body.Length >> 16);
			frame[2] = (byte)(body.Length >> 8);
			frame[3] = (byte)body.Length;
			body.CopyTo(frame, 4);
			return frame;
		}

		public static ProtocolObject Decode(byte[] frame)
		{
			int length = (frame[0] << 24) | (frame[1] << 16) | (frame[2] << 8) | frame[3];
			return FromJson(Encoding.UTF8.GetString(frame, 4, length));
		}

		public static void Write(Stream stream, ProtocolObject packet)
		{
			byte[] frame = Encode(packet);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		/// <summary>Blocks for the next frame; null when the stream ends.</summary>
		public static ProtocolObject Read(Stream stream)
		{
			byte[] head = new byte[4];
			if (!ReadFully(stream, head))
				return null;
			int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
			byte[] body = new byte[length];
			if (!ReadFully(stream, body))
				return null;
			return FromJson(Encoding.UTF8.GetString(body));
		}

		static bool ReadFully(Stream stream, byte[] buffer)
		{
			int done = 0;
			while (done < buffer.Length) {
				int n = stream.Read(buffer, done, buffer.Length - done);
				if (n <= 0)
					return false;
				done += n;
			}
			return true;
		}

		// Keeps dates as text and decimals as written, so payload JSON passes through unchanged.
		internal static JToken Parse(string json)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return JToken.Load(reader);
			}
		}
	}

	/// <summary>A payload (UTF-8 JSON text) is written as its JSON object/array, else as a string; read from either.</summary>
	public class PayloadConverter : JsonConverter<byte[]>
	{
		public override void WriteJson(JsonWriter writer, byte[] value, JsonSerializer s)
		{
			string text = Encoding.UTF8.GetString(value);
			JToken token = null;
			try {
				token = PacketCodec.Parse(text);
			} catch (JsonException) {
			}
			if (token is JObject || token is JArray)
				token.WriteTo(writer);
			else
				writer.WriteValue(text);
		}

		public override byte[] ReadJson(JsonReader reader, Type objectType, byte[] existingValue, bool hasExistingValue, JsonSerializer s)
		{
			JToken token = JToken.Load(reader);
			if (token.Type == JTokenType.Null)
				return null;
			string text = token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
			return Encoding.UTF8.GetBytes(text);
		}
	}
}
