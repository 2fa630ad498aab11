/// <summary>
/// One opponent a Mau Binh player beat in all three hands (sap ham), with the score won.
/// </summary>
public class PlayerWinMauBinh
{
	public string NamePlayer;
	public int Score;
}
