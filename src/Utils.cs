using System;
using System.Text;

/// <summary>
/// Avatar links and the byte forms of table parameters.
/// </summary>
public class Utils
{
	/// <summary>
	/// Base link of the stock avatars, from the server config ("avatar_build"); the avatar id and
	/// ".png" are added to it.
	/// </summary>
	public static string avatar_build = string.Empty;

	public static string buildAvatar (string avatarId)
	{
		return avatar_build + avatarId + ".png";
	}

	/// <summary>
	/// Host of the Facebook pictures (as ImageUtilities builds them); the start may point it elsewhere.
	/// </summary>
	public static string fb_avatar_build = "http://graph.facebook.com/";

	public static string buildFBAvatar (string facebookId)
	{
		return string.Format ("{0}{1}/picture?width=200&height=200", fb_avatar_build, facebookId);
	}

	/// <summary>
	/// Four bytes, most significant first (network order), as the server reads an int.
	/// </summary>
	public static byte[] IntToByteArray (int value)
	{
		byte[] bytes = BitConverter.GetBytes (value);
		if (BitConverter.IsLittleEndian) {
			Array.Reverse (bytes);
		}
		return bytes;
	}

	/// <summary>
	/// The value's text as UTF-8.
	/// </summary>
	public static byte[] ObjectToByteArray (object value)
	{
		return Encoding.UTF8.GetBytes (value.ToString ());
	}
}
