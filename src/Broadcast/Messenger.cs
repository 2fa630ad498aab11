namespace Broadcast
{
    /// <summary>
    /// Receives the broadcasts of the codes it is added to in BroadcastReceiver.
    /// </summary>
    public interface Messenger
    {
        void HandleMessage(MessageCode Code, MessageType Type, object Msg);
    }
}
