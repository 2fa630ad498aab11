/*
 * Sound, vibration and invite switches held as 0/1 ints and mirrored to PlayerPrefs.
 */
using UnityEngine;
using Broadcast;

namespace AppConfig
{
public class SettingConfig {
	private static int isSound = 0;
	private static int isVibrate = 0;
	private static int isInvite = 0;
	
	public static bool IsSound{
		get{
			return isSound == 1;
		}
		set{
			isSound = value ? 1 : 0;
			PlayerPrefs.SetInt (DefineString.IS_SOUND,isSound);
			PlayerPrefs.Save ();
		}
	}


	public static bool IsVibrate{
		get{
			return isVibrate == 1;
		}
		set{
			isVibrate = value ? 1 : 0;
			PlayerPrefs.SetInt (DefineString.IS_VIBRATE,isVibrate);
			PlayerPrefs.Save ();
		}
	}

	public static bool IsInvite{
		get{
			return isInvite == 1;
		}
		set{
			isInvite = value ? 1 : 0;
			PlayerPrefs.SetInt (DefineString.IS_INVITE,isInvite);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Missing keys default to 1, so a first run turns all three on. Each setter saves, so startup
	/// writes the three keys back every time.
	/// </summary>
	public static void InitSetting(){
		IsSound = PlayerPrefs.GetInt(DefineString.IS_SOUND,1) == 1;
		IsVibrate = PlayerPrefs.GetInt(DefineString.IS_VIBRATE,1) == 1;
		IsInvite = PlayerPrefs.GetInt(DefineString.IS_INVITE,1) == 1;
	}

}
}
