/*
 * Constant names for full scenes, sub-screens and game scenes, separated by the SCENE_, SUB_ and
 * GAME_ prefixes. Being const, every value is embedded in callers at compile time, so changing a
 * string here has no effect on assemblies that are not rebuilt. Values are all lowercase, and a
 * few differ from their constant names, such as SUB_GOP_Y as "gopy" and SUB_TYPE_PLAY as
 * "select_type_play".
 */
using UnityEngine;

namespace AppConfig
{
/// <summary>
/// Chua ten cac scene cua game
/// </summary>
public class SceneName 
{
	public const string SCENE_LOGIN = "login";
	public const string SCENE_LOBBY = "lobby";
	public const string SCENE_ROOM = "room";

	public const string SUB_REGISTER = "register";
	public const string SUB_SETTING = "setting";
	public const string SUB_TYPE_PLAY = "select_type_play";
	public const string SUB_GOP_Y = "gopy";
	public const string SUB_MAIL = "mail";
	public const string SUB_INFO_PLAYER = "info_player";
	public const string SUB_BANH = "banh";
	public const string SUB_INVITE_FRIEND = "invite_friend";
	public const string SUB_VUABAI = "vuabai";
	public const string SUB_CAOTHU = "caothu";
	public const string SUB_CHAT = "chat";
	public const string SUB_DO_THU = "dothu";
	public const string SUB_POAYMOENOTO = "poaymoenoto";
	public const string SUB_CREATE_TABLE = "create_table";
	public const string SUB_READ_MAIL = "read_mail";
	public const string SUB_HIS_HU = "history_hu";
	public const string SUB_CHANGE_BET = "change_bet";
	public const string SUB_RULE_HELP = "rule_help";
	public const string SUB_HU_HELP = "hu_help";

	public const string SUB_NOTI_NEWS = "noti_news";

	public const string GAME_TLMN = "tlmn";
	public const string GAME_MINI_DICE = "mini_dice";
	public const string GAME_XOCDIA = "xocdia";
	public const string GAME_SAM = "sam";
	public const string GAME_MAUBINH = "maubinh";
	public const string GAME_TALA = "tala";
	public const string GAME_POKER = "poker";
    public const string GAME_LIENG = "lieng";
	public const string GAME_XITO = "xito";
}
}
