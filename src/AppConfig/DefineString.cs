/*
 * Holds string and numeric constants shared across the app: PlayerPrefs key names used by
 * ClientConfig, SettingConfig, GameConfig and the Language loader; numeric game ids; two cache key
 * names; and server connection values. Nothing here changes state. The classes only give fixed
 * names to values that other code must agree on, so renaming a key string changes which stored
 * value is read.
 */
namespace AppConfig
{
public class IdThuHeThong{
	/// <summary>
	/// Key name for a cached list. As a static, non-readonly field it can be reassigned at runtime,
	/// unlike the const keys in DefineString.
	/// </summary>
	public static string CACHE_ID_THUHT_DADOC = "LIST_ID_THUHT_DADOC";
}

public class Number_Hot_Email{
	public static string NUMBER_HOT_MAIL = "NUMBER_HOT_MAIL";
}

/// <summary>
/// Numeric game ids grouped by range rather than listed in order. The 8014-8015 and 8020-8024
/// groups come after 9006 in the source, so check every group for a clash before adding an id.
/// </summary>
public class DefineGameID{
	public const int GAME_DOTHU = 1001;
	public const int BONGDA = 1003;
	public const int XOSO = 1004;
	public const int BAIMAYMAN = 1005;
	public const int BANH_DAUTRUONG = 1006;
	public const int NEWS = 1007;
	public const int SLOTS = 1008;
	public const int BANH_FUNCTION = 1112;

	public const int BACAY = 8002;
	public const int XITO = 8003;
    public const int BINH = 8004;
    public const int TIENLEN = 8005;
    public const int TALA = 8006;
    public const int CHAN = 8007;
    public const int POKER = 8008;
    public const int CARO = 8009;
    public const int LIENG = 8010;
    public const int GATE = 8011;
    public const int SAM = 8012;
	public const int XOCDIA = 8013;
	public const int MINIDICE = 8027;
	public const int POKER_TEXAS = 8031;

    public const int LUCKYCARD = 8801;
    public const int AUCTION= 8802;

    public const int ROULETTE = 9006;

	//maubinh
	public const int POKER9K = 8020;
	public const int DUMMY = 8021;
	public const int HILO = 8022;
	public const int POKDENG = 8023;
	public const int DUMMY_FAST = 8024;

	//ba cay
	public const int PAYPOCK = 8014;
	public const int CUOIKHUN = 8015;
}

/// <summary>
/// Each constant is a PlayerPrefs key. The URL_ values equal the literal keys LinkFixed reads and
/// writes, so both must change together if a key is renamed.
/// </summary>
public class DefineString {

	public const string FACEBOOK_APP_ID = "FacebookId";

	public const string URL_DIS_REGISTER = "url_dis_register";
	public const string URL_DIS_GET_UPDATE_INFO = "url_dis_get_update_info";
	public const string URL_DOTHU_1 = "url_dothu_1";
	public const string URL_DOTHU_2 = "url_dothu_2";
	public const string URL_GT_VUA_BAI = "url_gt_vua_bai";
	public const string URL_GT_HU = "url_gt_hu";
	public const string URL_GROUP = "url_group";
	public const string URL_FANPAGE = "url_fanpage";

	public const string IS_SOUND = "isSound";
	public const string IS_VIBRATE = "isVibrate";
	public const string IS_INVITE = "isInvite";

	/// <summary>
	/// Keys for the UserInfo properties; AVATAR_URL backs avatar_id and DISP_NAME backs
	/// DISPLAY_NAME.
	/// </summary>
	public const string UNAME = "uname";
	public const string DISP_NAME = "disp_name";
	public const string USER_ID = "user_id";
	public const string SESSION = "session";
	public const string PASSWORD = "password";
	public const string AVATAR_URL = "avatar_url";
	public const string MARKID = "markid";
	public const string CASH_GOLD = "cash_gold";
	public const string CASH_SILVER = "cash_silver";
	public const string USER_LQ = "user_lq";
	public const string LEVEL = "level";
	public const string LEVEL_PERCENT = "level_percent";
	public const string LEVEL_NAME = "level_name";
	public const string FACEBOOK_ID = "facebook_id";
	public const string IS_FIRST_TIME_LOGIN_FACEBOOK = "is_first_time_login_facebook";
	public const string DIS_ID = "dis_id";

	public const string CURRENTGAMEID = "CurrentGameId";
	public const string DEFAULTIP = "defaultip";
	public const string HOTLINE = "hotline";
	public const string LISTGAME = "listGame";

	public const string IPLIST = "iplist";
	public const string LIP = "Lip";

	public const string ISLOADEDCONFIG = "isLoadedConfig";
	public const string CONFIG = "config";

    public const string TYPE_PLAY_GAME_TLMN = "type_play_game_tlmn";
    public const string TYPE_PLAY_GAME_SAM = "type_play_game_sam";

	/// <summary>
	/// Read by Language.InitLanguage to restore the chosen language; an empty or absent value means
	/// VN.
	/// </summary>
	public const string LANG_DEVICE = "lang_device";

}

/// <summary>
/// These are static readonly rather than const, so callers read them at runtime instead of having
/// the values copied in at compile time.
/// </summary>
public class ServerConfig
{
	public static readonly string NAME_DEFAULT = "ServerCOD";
	
	public static readonly int PING_TIME = 10000;
	public static readonly int HTTP_TIME_OUT = 5000;
	public static readonly int MAX_CONNECT_RETRY_TIMES = 5;
}
}
