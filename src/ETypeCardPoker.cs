/// <summary>
/// Poker hand types, weakest first, so a larger value is a stronger hand.
/// </summary>
public enum ETypeCardPoker
{
	UNKNOW_TYPE,
	MAU_THAU,
	DOI,
	THU,
	XAM,
	SANH,
	THUNG,
	CU_LU,
	TU_QUY,
	SANH_DONG_CHAT,
	THUNG_PHA_SANH
}
