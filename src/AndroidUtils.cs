using UnityEngine;

/// <summary>
/// Phone SIM and SMS calls. Not on Android here, so the device has no SIM and sends no SMS.
/// </summary>
public class AndroidUtils
{
	public static int PhoneCount ()
	{
		return 0;
	}

	/// <summary>
	/// The number of SIM cards ready for use.
	/// </summary>
	public static int GetSimReady ()
	{
		return 0;
	}

	public static string GetNetworkOperatorName_SIM ()
	{
		return string.Empty;
	}

	public static void SendSoMoSo (string number, string content)
	{
		Debug.Log ("No SIM: SMS to " + number + " not sent: " + content);
	}
}
