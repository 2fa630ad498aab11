/// <summary>
/// The message box for the game's own messages.
/// </summary>
public class MessageSystem : MessageBox
{
}
