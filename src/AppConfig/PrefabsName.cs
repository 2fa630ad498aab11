/*
 * Constant prefab names, grouped by use: bet and game list items, card and chat parts, player
 * variants per game layout, chips, MiniDice and XocDia history items, and lobby item rows. As
 * const strings they are compiled into every caller, so renaming a prefab needs these values
 * updated and the callers rebuilt.
 */
namespace AppConfig
{
public class PrefabsName  {
	public const string PRE_ITEM_BET = "ItemBet";
	public const string PRE_ITEM_GAME = "ItemGame";
	
	public const string PRE_CARD = "card";
	public const string PRE_CHAT_TEXT = "ButtonChatText";
	public const string PRE_CHAT_SMILE = "ItemEmotion";
	public const string PRE_PLAYER = "Player";
	public const string PRE_PLAYER_MAU_BINH = "PlayerMauBinh";
	public const string PRE_PLAYER_TALA = "PlayerTaLa";
	public const string PRE_PLAYER_POKER = "PlayerPoker";
	public const string PRE_CHIP = "Chip";

	public const string PRE_TEXT_LICH_SU_MINI_DICE = "Text_LichSu_MiniDice";
	public const string PRE_ITEM_LICH_SU_MINI_DICE = "Img_Lich_Su";

	public const string PRE_IMAGE_LICH_SU_XOC_DIA = "Image_LichSu_XocDia";
	public const string PRE_ITEM_LICH_SU_XOC_DIA = "Item_Lich_Su_XD";

	public const string PRE_ITEM_NHAN_GOLD = "ItemReceiveGold";
	public const string PRE_ITEM_AVATA = "ItemAvata";
	public const string PRE_ITEM_DO_THU = "ItemDoThu";
	public const string PRE_ITEM_VALUE_GOLD = "ItemValueGold";
	public const string PRE_ITEM_SAFE_GOLD = "ItemSafeGold";
	public const string PRE_ITEM_RANK = "ItemRank";
	public const string PRE_ITEM_MAIL = "ItemMail";
	public const string PRE_ITEM_INVITE = "ItemInvite";
	public const string PRE_ITEM_JACKPOT= "ItemJackpot";

	/// <summary>
	/// The value ItemNapThe differs from the constant's name, so search by value when locating the
	/// prefab.
	/// </summary>
	public const string PRE_ITEM_PAYMENT = "ItemNapThe";
	public const string PRE_BULLET_TANK_SAP_HAM = "BulletTank";
	public const string PRE_ROCKET_DANH_SAP_LANG = "Rocket";

	public const string PRE_CHIP_POKER = "ChipPoker";
}
}
