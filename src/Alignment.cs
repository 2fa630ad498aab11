/// <summary>
/// The corner of a seat that its chips are laid out from.
/// </summary>
public enum Alignment
{
	TOP_LEFT,
	TOP_RIGHT,
	BOT_LEFT,
	BOT_RIGHT
}
