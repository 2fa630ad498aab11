/*
 * Writes a message to the Unity console as "tag: message" through Debug.Log.
 */
using UnityEngine;

namespace Utilities.Custom
{
	public class LogMng
	{
		public static void Log (string tag, string message)
		{
			Debug.Log (tag + ": " + message);
		}
	}
}
