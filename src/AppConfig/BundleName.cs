/*
 * Constant asset bundle names, grouped as prefabs and UI, then chip, dice and emotions.
 */
namespace AppConfig
{
public class BundleName {
	public const string PREFAPS = "prefabs";
	public const string UI = "ui";

	public const string CHIP = "chip";
	public const string DICE = "dice";
	public const string EMOTIONS = "emotions";
}
}
