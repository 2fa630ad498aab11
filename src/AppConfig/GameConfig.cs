/*
 * Process-wide static settings for the game client: server port and address, update prompt text,
 * table and bet selection, per-game lookup dictionaries, feature flags, avatar textures and
 * push-notification keys. Only FacebookId writes to PlayerPrefs. Every other field lives in memory
 * and starts from the initial value shown on each run. The collections start empty, and
 * ListSortGameID and the avatar textures start null, so readers must wait until they are filled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AppConfig
{
    public class GameConfig
    {
        public const int PORT = 4123;

        /// <summary>
        /// Saved under the FACEBOOK_APP_ID key on each set. The getter returns only fId, which this
        /// class never loads from PlayerPrefs, so it reads empty until it is set in the current
        /// run.
        /// </summary>
        public static string FacebookId
        {
            get
            {
                return fId;
            }
            set
            {
                fId = value;
                PlayerPrefs.SetString(DefineString.FACEBOOK_APP_ID, fId);
                PlayerPrefs.Save();
            }
        }

        public static string IP = string.Empty;
        public static string Hotline = string.Empty;

        public static string url_dis_register = string.Empty;
        public static string url_dis_get_update_info = string.Empty;

        /// <summary>
        /// Display labels looked up by position: nine, six and seven entries. The seven in
        /// STR_RANK_PHOM match the count of UIName.UI_RANK_PHOM.
        /// </summary>
        public static string[] STR_TYPE_CARD = new string[]{"Mậu Thầu", "Đôi", "Thú","Sám Cô","Sảnh","Thùng","Cù Lũ","Tứ Quý","Thùng Phá Sảnh"};
        public static string[] STR_THANG_TRANG = new string[]{"3 Sảnh", "3 Thùng", "6 Đôi","Đồng Hoa","Sảnh Rồng","Rồng Cuốn"};
        public static string[] STR_RANK_PHOM = new string[]{"Ù", "Nhất", "Nhì","Ba","Bét","Móm","Đền Làng"};
        public static string DIS_ID = string.Empty;
        public static int NUM_MAIL = 0;
        public static int TYPE_MONEY = 0;
        public static int TYPE_PLAY_GAME = 0;

        public const int OPERATOR_ID = 5200;

        public static int UPDATE_MODE = 0;
        public static string UPDATE_OP_1 = "OK";
        public static string UPDATE_OP_2 = "Hủy bỏ";
        public static string UPDATE_MSG = string.Empty;

        public static string UPDATE_TARGET = string.Empty;

        public static string FB_PRIVATE_APP_ID = string.Empty;



        /// <summary>
        /// String-keyed, so any int id must be converted to text before it is used as a key.
        /// </summary>
        public static Dictionary<string, string> GameIDWithIP = new Dictionary<string, string>();
        public static int TableID = 0;
        public static long TableBet = 0;

        public static string[] ListSortGameID;
        public static Dictionary<string, string> ListIconGame = new Dictionary<string, string>(); 
        public static Dictionary<string, string> ListGameName = new Dictionary<string, string>(); 
        public static Dictionary<string, string> ListSceneGame = new Dictionary<string, string>();
        public static List<long> listMucCuoc = new List<long>();
        public static bool isReg = false;
        public static bool isSendLoginFromGameControl = false;
        public static bool isDisconnectFromGame = false;
        public static bool isAnThongBaoCoThu = false;

        /// <summary>
        /// These flags all start true on each run and are never persisted here.
        /// </summary>
        public static bool isDoTh = true;
        public static bool isNgaHa = true;
        public static bool isInAPe = true;
        public static bool isSoMoSo = true;
        public static bool isCoarode = true;
        public static bool isATeMo = true;
        public static bool isRate = true;

        public static List<string> DisableGame = new List<string>();

        /// <summary>
        /// ListAvata stays null until assigned; NUM_AVATA gives the expected count, 36.
        /// </summary>
        public static int NUM_AVATA = 36;
        public static Texture2D[] ListAvata;
        public static Texture2D AvataFacebook;

        public static int NUM_USER = 4;

        private static string fId = string.Empty;

        //Config One Signal
        //publisher
        public static string PUBLISHER = "unityv2_android_offical";
        // android
        public static string KeyOneSignal_Android = "YOUR_ONESIGNAL_APP_ID_ANDROID";
        /// <summary>
        /// Per-platform push-notification identifiers, used as written here; nothing in this class
        /// replaces them at runtime.
        /// </summary>
        public static string KeyOneSignal_IOS = "YOUR_ONESIGNAL_APP_ID_IOS";
        public static string OneSignalGoogleProjectNumber_Android = "YOUR_GOOGLE_PROJECT_NUMBER_ANDROID";
        public static string OneSignalGoogleProjectNumber_IOS = "YOUR_GOOGLE_PROJECT_NUMBER_IOS";
    }
}
