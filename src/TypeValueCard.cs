/// <summary>
/// What a set of cards makes in Tien Len / Sam: single, pair, triple, straight, three or four
/// consecutive pairs, four of a kind; None when the cards make nothing playable.
/// </summary>
public enum TypeValueCard
{
	None,
	Le,
	Doi,
	Xam,
	Sanh,
	BaDoiThong,
	TuQuy,
	BonDoiThong
}
