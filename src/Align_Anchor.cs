/// <summary>
/// Which side of the table a seat's cards and menus line up to.
/// </summary>
public enum Align_Anchor
{
	LEFT,
	RIGHT,
	CENTER,
	BOT
}
