/// <summary>
/// The events passed through EventDispatcher.
/// </summary>
public enum EventID
{
	ON_CHAT,
	RESET_BET_PANEL,
	HIDE_BET_PANEL,
	HIDE_STATUS,
	CREATE_BET_PANEL,
	DELETE_ALL_CHIP,
	CREATE_CHIP,
	REMOVE_CHIP_FROM_HAND,
	DISPLAY_BORDER_CARD
}
