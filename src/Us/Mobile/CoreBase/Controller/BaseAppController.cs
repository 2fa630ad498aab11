/*
 * Routes each broadcast to one of two overridable handlers by its message code. Registration
 * follows the base start, and removal precedes the base stop, in reverse order.
 */
using Broadcast;
using Interface;

namespace Us.Mobile.CoreBase.Controller
{
    /// <summary>
    /// Controller that receives the APP and NETWORK broadcasts from StartController until
    /// StopController.
    /// </summary>
    public class BaseAppController : UIController, Messenger
    {
        public BaseAppController(IView view)
            : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            BroadcastReceiver.Instance.AddMessenger(MessageCode.APP, this);
            BroadcastReceiver.Instance.AddMessenger(MessageCode.NETWORK, this);
        }

        public override void StopController()
        {
            BroadcastReceiver.Instance.RemoveMessenger(MessageCode.APP, this);
            BroadcastReceiver.Instance.RemoveMessenger(MessageCode.NETWORK, this);
            base.StopController();
        }

        /// <summary>
        /// A code other than APP or NETWORK matches neither branch, so the message is dropped.
        /// </summary>
        public void HandleMessage(MessageCode Code, MessageType Type, object Msg)
        {
            if (Code == MessageCode.APP)
                HandleAppMessage(Type, Msg);
            else if (Code == MessageCode.NETWORK)
                HandleNetworkMessage(Type, Msg);
        }

        /// <summary>
        /// Empty here, so a controller that does not override this or HandleNetworkMessage ignores
        /// that channel's messages.
        /// </summary>
        protected virtual void HandleAppMessage(MessageType Type, object Msg)
        {
        }

        protected virtual void HandleNetworkMessage(MessageType Type, object Msg)
        {
        }
    }
}
