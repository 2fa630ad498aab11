/*
 * Static UI name strings: seven rank effect names, as many as GameConfig.STR_RANK_PHOM has labels,
 * two XocDia colours and seven emotion names.
 */
namespace AppConfig
{
public class UIName {
    public static string[] UI_RANK_PHOM = new string[] { "ef_u", "ef_nhat", "ef_nhi", "ef_ba", "ef_bet", "ef_mom", "ef_den_lang" };

    public static string UI_XOC_DIA_ORANGE = "orange";
    public static string UI_XOC_DIA_WHITE = "white";

    public static string UI_BOOM = "Boom";
    public static string UI_BEER = "Beer";
    public static string UI_TOMATO = "Tomato";
    public static string UI_HANDSHAKE = "Handshake";
    public static string UI_FLOWER = "Flower";
    public static string UI_KISS = "Kiss";
    public static string UI_WATER = "Water";
}
}
