/*
 * Holds link settings: four URLs with initial values in code, and eight URLs cached in PlayerPrefs
 * under keys equal to the DefineString URL_ constants. InitLink, called from
 * ClientConfig.InitClient, reloads the eight cached values at startup. Each property setter writes
 * its key and saves at once, so a value set in one run is what InitLink reads in the next. The two
 * POAYMOENOTO fields and the url_dungsi and url_caothu arrays are plain fields with no
 * persistence.
 */
using UnityEngine;
namespace AppConfig
{
    public class LinkFixed
    {
        #region [Bind pre-code]
        /// <summary>
        /// These are static but neither readonly nor const, so other code may replace them at
        /// runtime; none of them is saved.
        /// </summary>
        public static string URL_CONFIG = "http://config.example/config_links.json";
        public static string URL_ASSET_BUNDLE = "http://cdn.example:8081/unity/";
        public static string URL_AVATAR = "http://203.0.113.10:6600/avatar/";
        public static string URL_TRACKING = "http://203.0.113.20:3000/clientsiam";
        /// <summary>
        /// These two start null, unlike the string.Empty defaults of the cached URLs, so readers
        /// need a null check.
        /// </summary>
        public static string URL_POAYMOENOTO_CONFIG;
        public static string URL_POAYMOENOTO_COARODE;

        /// <summary>
        /// The literal key equals DefineString.URL_DIS_REGISTER; the seven properties below follow
        /// the same pattern with their own matching keys.
        /// </summary>
        public static string URL_DIS_REGISTER
        {
            get
            {
                return url_dis_register;
            }
            set
            {
                url_dis_register = value;
                PlayerPrefs.SetString("url_dis_register", url_dis_register);
                PlayerPrefs.Save();
            }
        }

        public static string URL_DIS_GET_UPDATE_INFO
        {
            get
            {
                return url_dis_get_update_info;
            }
            set
            {
                url_dis_get_update_info = value;
                PlayerPrefs.SetString("url_dis_get_update_info", url_dis_get_update_info);
                PlayerPrefs.Save();
            }
        }

        public static string URL_DOTHU_1
        {
            get
            {
                return url_dothu_1;
            }
            set
            {
                url_dothu_1 = value;
                PlayerPrefs.SetString("url_dothu_1", url_dothu_1);
                PlayerPrefs.Save();
            }
        }

        public static string URL_DOTHU_2
        {
            get
            {
                return url_dothu_2;
            }
            set
            {
                url_dothu_2 = value;
                PlayerPrefs.SetString("url_dothu_2", url_dothu_2);
                PlayerPrefs.Save();
            }
        }

        public static string URL_GT_VUA_BAI
        {
            get
            {
                return url_gt_vua_bai;
            }
            set
            {
                url_gt_vua_bai = value;
                PlayerPrefs.SetString("url_gt_vua_bai", url_gt_vua_bai);
                PlayerPrefs.Save();
            }
        }

        public static string URL_GT_HU
        {
            get
            {
                return url_gt_hu;
            }
            set
            {
                url_gt_hu = value;
                PlayerPrefs.SetString("url_gt_hu", url_gt_hu);
                PlayerPrefs.Save();
            }
        }

        public static string URL_GROUP
        {
            get
            {
                return url_group;
            }
            set
            {
                url_group = value;
                PlayerPrefs.SetString("url_group", url_group);
                PlayerPrefs.Save();
            }
        }

        public static string URL_FANPAGE
        {
            get
            {
                return url_fanpage;
            }
            set
            {
                url_fanpage = value;
                PlayerPrefs.SetString("url_fanpage", url_fanpage);
                PlayerPrefs.Save();
            }
        }
        /// <summary>
        /// Backing fields start empty. Their declaration after the properties is harmless, because
        /// static initialisers run before any property is first used.
        /// </summary>
        private static string url_group = string.Empty;
        private static string url_fanpage = string.Empty;
        private static string url_dothu_1 = string.Empty;
        private static string url_dothu_2 = string.Empty;
        private static string url_gt_vua_bai = string.Empty;
        private static string url_gt_hu = string.Empty;
        private static string url_dis_register = string.Empty;
        private static string url_dis_get_update_info = string.Empty;
        /// <summary>
        /// Five-slot arrays whose elements start null; nothing here fills them or checks indexes.
        /// </summary>
        public static string[] url_dungsi = new string[5];
        public static string[] url_caothu = new string[5];
        #endregion

        /// <summary>
        /// GetString without a default returns an empty string for absent keys, so a first run sets
        /// every cached URL to empty. Going through the setters rewrites each key and calls Save
        /// eight times, once per property.
        /// </summary>
        public static void InitLink ()
        {
            URL_DIS_REGISTER = PlayerPrefs.GetString("url_dis_register");
            URL_DIS_GET_UPDATE_INFO = PlayerPrefs.GetString("url_dis_get_update_info");
            URL_DOTHU_1 = PlayerPrefs.GetString("url_dothu_1");
            URL_DOTHU_2 = PlayerPrefs.GetString("url_dothu_2");
            URL_GT_VUA_BAI = PlayerPrefs.GetString("url_gt_vua_bai");
            URL_GT_HU = PlayerPrefs.GetString("url_gt_hu");
            URL_GROUP = PlayerPrefs.GetString("url_group");
            URL_FANPAGE = PlayerPrefs.GetString("url_fanpage");
        }    
    }
}
