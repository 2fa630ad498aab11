namespace AppConfig
{
/// <summary>
/// The game ids LoginController switches on after joining a table; the numbers are those of
/// DefineGameID and GameControl's game lists (Phom opens the "sam" scene there).
/// </summary>
public enum GameID {
	Sicbo = 8000,
	Bacay = DefineGameID.BACAY,
	Xito = DefineGameID.XITO,
	MauBinh = DefineGameID.BINH,
	Tlmn = DefineGameID.TIENLEN,
	Ta = DefineGameID.TALA,
	Poker = DefineGameID.POKER,
	Lieng = DefineGameID.LIENG,
	Phom = DefineGameID.SAM,
	Xocdia = DefineGameID.XOCDIA,
	MiniDice = DefineGameID.MINIDICE,
	Binh = DefineGameID.POKER9K,
}
}
