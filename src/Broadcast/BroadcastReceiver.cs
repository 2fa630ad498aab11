using System.Collections.Generic;

namespace Broadcast
{
    /// <summary>
    /// Delivers each broadcast at once to every messenger added for its code.
    /// </summary>
    public class BroadcastReceiver
    {
        public static BroadcastReceiver Instance { get; } = new BroadcastReceiver();

        private readonly Dictionary<MessageCode, List<Messenger>> messengers = new Dictionary<MessageCode, List<Messenger>>();

        public void AddMessenger(MessageCode Code, Messenger messenger)
        {
            List<Messenger> list;
            if (!messengers.TryGetValue(Code, out list))
                messengers[Code] = list = new List<Messenger>();
            // By reference: a destroyed component equals null, and so any other destroyed one.
            if (!list.Exists(m => ReferenceEquals(m, messenger)))
                list.Add(messenger);
        }

        public void RemoveMessenger(MessageCode Code, Messenger messenger)
        {
            List<Messenger> list;
            if (messengers.TryGetValue(Code, out list))
                list.RemoveAll(m => ReferenceEquals(m, messenger));
        }

        public void BroadcastMessage(MessageCode Code, MessageType Type, object Msg)
        {
            List<Messenger> list;
            if (!messengers.TryGetValue(Code, out list))
                return;
            // A copy, so messengers may add or remove themselves while handling.
            foreach (Messenger messenger in list.ToArray())
                messenger.HandleMessage(Code, Type, Msg);
        }
    }
}
