/// <summary>
/// One SMS choice of a news popup button: the number to send to, the message syntax and its button image.
/// </summary>
public class NotiViewButtonSomoso
{
    public string add;
    public string syntax;
    public string urlBtnSomoso;
}
