/*
 * Kinds of broadcast, passed with a MessageCode through BroadcastReceiver to each Messenger.
 */
namespace Broadcast
{
    public enum MessageType
    {
        LangChanged,
        CheckUpdate,
        UpdateChange,
        Ping
    }
}
