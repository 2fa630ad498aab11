/*
 * Keeps the signed-in user's profile, server settings and UI language in static fields, mirrored
 * to Unity PlayerPrefs under the DefineString keys. InitClient runs first: it loads UserInfo from
 * PlayerPrefs, parses the language table, then initialises SettingConfig and LinkFixed. After
 * that, most UserInfo property setters update the field and then write and save PlayerPrefs at
 * once. A value set in one session is therefore what InitUserInfo reads back in the next. Language
 * resolves text keys against a JSON table loaded once from Resources and announces language
 * changes through BroadcastReceiver.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Broadcast;

namespace AppConfig
{
	public class ClientConfig
	{
		public ClientConfig ()
		{
		}

		/// <summary>
		/// Loads state in a fixed order. The first language setup assigns LANG, which broadcasts
		/// LangChanged, so BroadcastReceiver.Instance must already be usable when this runs.
		/// </summary>
		public static void InitClient ()
		{
			// Thong Tin User
			ClientConfig.UserInfo.InitUserInfo ();
			
			// ngon ngu
			ClientConfig.Language.InitLanguage  ();
			
			SettingConfig.InitSetting();
            LinkFixed.InitLink();
		}

		//	=========================================================================
		public class UserInfo
		{
			/// <summary>
			/// Backing fields start empty or zero and hold their values only in memory until
			/// InitUserInfo copies them from PlayerPrefs.
			/// </summary>
			private static string uname = String.Empty;
			private static string disp_name = String.Empty;
			private static int user_id = 0;
			private static string session = String.Empty;
			private static string password = String.Empty;
			private static string avatar_id = String.Empty;
			private static string markid = String.Empty;
			private static long cash_gold = 0;
			private static long cash_silver = 0;
			private static long user_lq = 0;
			private static int level = 0;
			private static int level_percent = 0;
			private static string level_name = String.Empty;
			private static string facebook_id = String.Empty;
			private static int is_first_time_login_facebook = 0;
			private static string dis_id = String.Empty;

			private static string CurrentGameId = String.Empty;
			private static string defaultip = String.Empty;
			private static string hotline = String.Empty;
			private static string listGame = String.Empty;
			private static string iplist = String.Empty;
			private static string Lip = String.Empty;

			/// <summary>
			/// Never persisted: it starts false on each run, and ClearUserInfo resets it.
			/// </summary>
			private static bool isMaster = false;

			/// <summary>
			/// Kept as an int flag in PlayerPrefs and read back with 0 as the default when the key
			/// is absent.
			/// </summary>
			private static int isLoadedConfig = 0;
			private static string config = String.Empty;

            //lich su choi game
            private static int type_play_game_tlmn = 0;
            private static int type_play_game_sam = 0;
			public UserInfo ()
			{
			}
			/// <summary>
			/// Reloads every backing field except isMaster and level_percent from PlayerPrefs,
			/// defaulting to empty or zero for absent keys. Most fields are assigned directly, so
			/// nothing is re-saved for them. The two play-type values at the end go through their
			/// setters and so write and save PlayerPrefs again.
			/// </summary>
			public static void InitUserInfo ()
			{
				uname = PlayerPrefs.GetString (DefineString.UNAME, string.Empty);
				disp_name = PlayerPrefs.GetString (DefineString.DISP_NAME, string.Empty);
				user_id = PlayerPrefs.GetInt (DefineString.USER_ID, 0);
				session = PlayerPrefs.GetString (DefineString.SESSION, string.Empty);
				password = PlayerPrefs.GetString (DefineString.PASSWORD, string.Empty);
				// avatar_id is read from the AVATAR_URL key, which only CacheUserInfo writes in
				// this file.
				avatar_id = PlayerPrefs.GetString (DefineString.AVATAR_URL, string.Empty);
				markid = PlayerPrefs.GetString (DefineString.MARKID, string.Empty);
				// Gold, silver and user_lq are kept as floats in PlayerPrefs and cast back to long
				// here, which drops any fractional part.
				cash_gold = (long)PlayerPrefs.GetFloat (DefineString.CASH_GOLD, 0);
				cash_silver = (long)PlayerPrefs.GetFloat (DefineString.CASH_SILVER, 0);
				user_lq = (long)PlayerPrefs.GetFloat (DefineString.USER_LQ, 0);
				level = PlayerPrefs.GetInt (DefineString.LEVEL, 0);
				level_name = PlayerPrefs.GetString (DefineString.LEVEL_NAME, string.Empty);
				facebook_id = PlayerPrefs.GetString (DefineString.FACEBOOK_ID, string.Empty);
				is_first_time_login_facebook = PlayerPrefs.GetInt (DefineString.IS_FIRST_TIME_LOGIN_FACEBOOK, 0);
				dis_id = PlayerPrefs.GetString (DefineString.DIS_ID, string.Empty);

				CurrentGameId = PlayerPrefs.GetString (DefineString.CURRENTGAMEID, string.Empty);
				defaultip = PlayerPrefs.GetString (DefineString.DEFAULTIP, string.Empty);
				hotline = PlayerPrefs.GetString (DefineString.HOTLINE, string.Empty);
				listGame = PlayerPrefs.GetString (DefineString.LISTGAME, string.Empty);
				iplist = PlayerPrefs.GetString (DefineString.IPLIST, string.Empty);
				Lip = PlayerPrefs.GetString (DefineString.LIP, string.Empty);

				isLoadedConfig = PlayerPrefs.GetInt (DefineString.ISLOADEDCONFIG, 0);
				config = PlayerPrefs.GetString (DefineString.CONFIG, string.Empty);

                //lich su choi game
                TYPE_PLAY_GAME_TLMN = PlayerPrefs.GetInt(DefineString.TYPE_PLAY_GAME_TLMN, 0);
                TYPE_PLAY_GAME_SAM = PlayerPrefs.GetInt(DefineString.TYPE_PLAY_GAME_SAM, 0);
			}
		
			// Ten dang nhap
			public static string UNAME {
				get {
					return uname;
				}
				// Each persisted setter follows this pattern: update the field, write the
				// PlayerPrefs key and call Save at once, so the value is on disk before the setter
				// returns.
				set {
					uname = value;
					PlayerPrefs.SetString (DefineString.UNAME, uname);
					PlayerPrefs.Save ();
				}
			}
		
			// Ten dang nhap hien thi
			public static string DISPLAY_NAME {
				// Falls back to the login name when no display name is set. With disp_name empty
				// and uname "player1", this returns "player1". That is also what callers see after
				// ClearUserInfo, which empties the display name but keeps uname.
				get {
					return (disp_name == null || disp_name.Length == 0)? uname : disp_name;
				}
				set {
					disp_name = value;
					PlayerPrefs.SetString (DefineString.DISP_NAME, disp_name);
					PlayerPrefs.Save ();
				}
			}

			public static long USER_LQ {
				get {
					return user_lq;
				}
				set {
					user_lq = value;
					PlayerPrefs.SetFloat (DefineString.USER_LQ, (float)user_lq);
					PlayerPrefs.Save ();
				}
			}

			// Id nguoi choi
			public static int USER_ID {
				get {
					return user_id;
				}
				set {
					user_id = value;
					PlayerPrefs.SetInt (DefineString.USER_ID, user_id);
					PlayerPrefs.Save ();
				}
			}
		
			public static string SESSION {
				get {
					return session;
				}
				set {
					session = value;
					PlayerPrefs.SetString (DefineString.SESSION, session);
					PlayerPrefs.Save ();
				}
			}
		
			// mat khau
			public static string PASSWORD {
				get {
					return password;
				}
				set {
					password = value;
					PlayerPrefs.SetString (DefineString.PASSWORD, password);
					PlayerPrefs.Save ();
				}
			}

			// MARKID
			public static string MARK_ID {
				get {
					return markid;
				}
				// The setter is private, so outside code can change the mark id only through
				// SetUserInfo or ClearUserInfo.
				private set {
					markid = value;
					PlayerPrefs.SetString (DefineString.MARKID, markid);
					PlayerPrefs.Save ();
				}
			}
		
			// Cash Gold
			public static long CASH_GOLD {
				get {
					return cash_gold;
				}
				set {
					cash_gold = value;
					PlayerPrefs.SetFloat (DefineString.CASH_GOLD, (float)cash_gold);
					PlayerPrefs.Save ();
				}
			}
		
			// Cash Silver
			public static long CASH_SILVER {
				get {
					return cash_silver;
				}
				set {
					cash_silver = value;
					PlayerPrefs.SetFloat (DefineString.CASH_SILVER, (float)cash_silver);
					PlayerPrefs.Save ();
				}
			}


			// Level
			public static int LEVEL {
				get {
					return level;
				}
				set {
					level = value;
					PlayerPrefs.SetInt (DefineString.LEVEL, level);
					PlayerPrefs.Save ();
				}
			}

			// Level present
			public static int LEVEL_PERCENT {
				get {
					return level_percent;
				}
				set {
					level_percent = value;
					PlayerPrefs.SetInt (DefineString.LEVEL_PERCENT, level_percent);
					PlayerPrefs.Save ();
				}
			}
		
			// Level Name
			public static string LEVEL_NAME {
				get {
					return level_name;
				}
				set {
					level_name = value;
					PlayerPrefs.SetString (DefineString.LEVEL_NAME, level_name);
					PlayerPrefs.Save ();
				}
			}


			// facebook_id
			public static string FACEBOOK_ID {
				get {
					return facebook_id;
				}
				set {
					facebook_id = value;
					PlayerPrefs.SetString (DefineString.FACEBOOK_ID, facebook_id);
					PlayerPrefs.Save ();
				}
			}

			// is_first_time_login_facebook
			public static int IS_FIRST_TIME_LOGIN_FACEBOOK {
				get {
					return is_first_time_login_facebook;
				}
				set {
					is_first_time_login_facebook = value;
					PlayerPrefs.SetInt (DefineString.IS_FIRST_TIME_LOGIN_FACEBOOK, is_first_time_login_facebook);
					PlayerPrefs.Save ();
				}
			}

			// DIS_ID
			public static string DIS_ID {
				get {
					return dis_id;
				}
				set {
					dis_id = value;
					PlayerPrefs.SetString (DefineString.DIS_ID, dis_id);
					PlayerPrefs.Save ();
				}
			}


			/// <summary>
			/// The setter changes only the in-memory value and writes nothing to PlayerPrefs,
			/// unlike most of the neighbouring properties.
			/// </summary>
			public static string AVATAR_ID {
				get {
					return avatar_id;
				}
				set {
					avatar_id = value;
				}
			}


			public static bool IS_MASTER {
				get {
					return isMaster;
				}
				set {
					isMaster = value;
				}
			}

			public static string CURRENT_GAME_ID {
				get {
					return CurrentGameId;
				}
				set {
					CurrentGameId = value;
					PlayerPrefs.SetString (DefineString.CURRENTGAMEID, CurrentGameId);
					PlayerPrefs.Save ();
				}
			}

			public static string Defaultip {
				get {
					return defaultip;
				}
				set {
					defaultip = value;
					PlayerPrefs.SetString (DefineString.DEFAULTIP, defaultip);
					PlayerPrefs.Save ();
				}
			}

			public static string Hotline {
				get {
					return hotline;
				}
				set {
					hotline = value;
					PlayerPrefs.SetString (DefineString.HOTLINE, hotline);
					PlayerPrefs.Save ();
				}
			}

			public static string ListGame {
				get {
					return listGame;
				}
				set {
					listGame = value;
					PlayerPrefs.SetString (DefineString.LISTGAME, listGame);
					PlayerPrefs.Save ();
				}
			}

			public static string Iplist {
				get {
					return iplist;
				}
				set {
					iplist = value;
					PlayerPrefs.SetString (DefineString.IPLIST, iplist);
					PlayerPrefs.Save ();
				}
			}

			public static string LIP {
				get {
					return Lip;
				}
				set {
					Lip = value;
					PlayerPrefs.SetString (DefineString.LIP, Lip);
					PlayerPrefs.Save ();
				}
			}

			public static int IsLoadedConfig {
				get {
					return isLoadedConfig;
				}
				set {
					isLoadedConfig = value;
					PlayerPrefs.SetInt (DefineString.ISLOADEDCONFIG, isLoadedConfig);
					PlayerPrefs.Save ();
				}
			}
		
			public static string Config {
				get {
					return config;
				}
				set {
					config = value;
					PlayerPrefs.SetString (DefineString.CONFIG, config);
					PlayerPrefs.Save ();
				}
			}

            public static int TYPE_PLAY_GAME_TLMN
            {
                get
                {
                    return type_play_game_tlmn;
                }
                set
                {
                    type_play_game_tlmn = value;
                    PlayerPrefs.SetInt(DefineString.TYPE_PLAY_GAME_TLMN, type_play_game_tlmn);
                    PlayerPrefs.Save();
                }
            }

            public static int TYPE_PLAY_GAME_SAM
            {
                get
                {
                    return type_play_game_sam;
                }
                set
                {
                    type_play_game_sam = value;
                    PlayerPrefs.SetInt(DefineString.TYPE_PLAY_GAME_SAM, type_play_game_sam);
                    PlayerPrefs.Save();
                }
            }

            // OBJECT =============================================
            public static void SetUserInfo(string uname, string disp_name, string password, string session, string markid, long cash_gold, long cash_silver, int level, string level_name, string avatar)
   			{
				// Each assignment goes through a property setter, so this performs nine separate
				// PlayerPrefs saves. The avatar is assigned to the field directly and is not
				// persisted.
				UNAME = uname;
				DISPLAY_NAME = disp_name;
				PASSWORD = password;
				SESSION = session;
				MARK_ID = markid;
				CASH_GOLD = cash_gold;
				CASH_SILVER = cash_silver;
				LEVEL = level;
				LEVEL_NAME = level_name;
				avatar_id = avatar;
			}

			/// <summary>
			/// Writes the same keys in one batch with a single Save, but changes no backing field.
			/// It takes the avatar from the current avatar_id rather than from a parameter and
			/// leaves USER_ID untouched.
			/// </summary>
			private static void CacheUserInfo (string uname, string disp_name, string password, string session, string markid, long cash_gold, long cash_silver, int level, string level_name)
			{
		
				PlayerPrefs.SetString (DefineString.UNAME, uname);
				PlayerPrefs.SetString (DefineString.DISP_NAME, disp_name);
				PlayerPrefs.SetString (DefineString.SESSION, session);
				PlayerPrefs.SetString (DefineString.PASSWORD, password);
				PlayerPrefs.SetString (DefineString.MARKID, markid);
				PlayerPrefs.SetFloat (DefineString.CASH_GOLD, (float)cash_gold);
				PlayerPrefs.SetFloat (DefineString.CASH_SILVER, (float)cash_silver);
				PlayerPrefs.SetInt (DefineString.LEVEL, level);
				PlayerPrefs.SetString (DefineString.LEVEL_NAME, level_name);
				PlayerPrefs.SetString (DefineString.AVATAR_URL, avatar_id);
				PlayerPrefs.Save ();
			}
		
			/// <summary>
			/// Resets the session and profile through setters, so the saved keys are emptied too,
			/// but UNAME and USER_ID are kept. AVATAR_ID and IS_MASTER are reset in memory only.
			/// </summary>
			public static void ClearUserInfo ()
			{
				DISPLAY_NAME = String.Empty;
				PASSWORD = String.Empty;
				SESSION = String.Empty;
				MARK_ID = String.Empty;
				CASH_GOLD = 0;
				CASH_SILVER = 0;
				LEVEL = 0;
				LEVEL_NAME = String.Empty;
				AVATAR_ID = string.Empty;

				IS_MASTER = false;
			}
		}


		//	=========================================================================
		public class Language
		{
			/// <summary>
			/// These codes index the top-level sections of the language table; VN is the starting
			/// value of lang.
			/// </summary>
			public static readonly string EN = "en";
			public static readonly string VN = "vn";
		
			private static string lang = VN;
			private static JObject NGON_NGU;
			/// <summary>
			/// Guards InitLanguage so the resource is parsed and LANG assigned only once per run;
			/// later calls do nothing.
			/// </summary>
			private static bool isInited = false;

			public Language ()
			{
			}
		
			public static void InitLanguage ()
			{
				if (!isInited) {
					// Requires a TextAsset named res_langs under a Resources folder, holding a
					// JSON object keyed by language code and then by text key. If the asset is
					// absent, textAsset is null and the next step throws.
					TextAsset textAsset = Resources.Load ("res_langs") as TextAsset;
					NGON_NGU = JObject.Parse (textAsset.text);
					// Uses the language saved under LANG_DEVICE when it is non-empty, else VN.
					// Assigning through LANG also broadcasts LangChanged.
					LANG = !string.IsNullOrEmpty(PlayerPrefs.GetString (DefineString.LANG_DEVICE)) ? PlayerPrefs.GetString (DefineString.LANG_DEVICE) : VN;
					isInited = true;
				}
			}
		
			/// <summary>
			/// Accepts any code without checking it against the table. It broadcasts LangChanged
			/// with changeScreen 1 on every assignment, even when the value is unchanged.
			/// </summary>
			public static string LANG {
				get {
					return lang;
				}
				set {
					lang = value;
					int changeScreen = 1;
					BroadcastReceiver.Instance.BroadcastMessage (MessageCode.APP, MessageType.LangChanged, changeScreen);
				}
			}
		
			/// <summary>
			/// Needs InitLanguage to have run and the current language section to exist, or the
			/// lookup throws. A missing key or an empty value yields key plus "-" plus language:
			/// key "btn_ok" under "vn" gives "btn_ok-vn".
			/// </summary>
			public static string GetText (string key)
			{
				var token = NGON_NGU [lang] [key];
				string value = token == null ? string.Empty : token.ToString ();
				if (string.IsNullOrEmpty (value)) {
					return key + "-" + lang;
				} else {
					return value;
				}
			}
		
			/// <summary>
			/// Looks up any language without changing LANG. Unlike the one-argument form, an empty
			/// string value is returned as is; only a missing key falls back to key-lang.
			/// </summary>
			public static string GetText (string lang, string key)
			{
				var token = NGON_NGU [lang] [key];
				return token == null ? key + "-" + lang : token.ToString ();
			}
		}

	}
}
