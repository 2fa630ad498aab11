/// <summary>
/// Kinds of entry in GameControl.historyChat; a plain chat line is KHONG_THANG (no win).
/// </summary>
public class GameData {
	public enum WIN_TYPE {
		KHONG_THANG,
	}
}
