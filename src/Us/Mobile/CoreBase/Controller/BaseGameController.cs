/*
 * Game-level controller that intercepts Ping network messages and passes every other network
 * message type to BaseAppController.
 */
using Broadcast;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Us.Mobile.CoreBase.Controller
{
    public class BaseGameController : BaseAppController
    {

        public BaseGameController(Interface.IView view)
            : base(view)
        {

        }
        #region HandleNetworkMessage
        protected override void HandleNetworkMessage(MessageType Type, object Msg)
        {
            if (Type == MessageType.Ping)
            {
                // A Ping payload must be a boxed float; the view gets it as the single element of
                // the UpdatePing arguments.
                float ping = ((float)Msg);
                View.OnUpdateView("UpdatePing", new object[] { ping });
            }
            else
                base.HandleNetworkMessage(Type, Msg);
        }

        #endregion

        #region EventMessage for GameScreenController
        public enum TableMode
        {
            GAME_PLAY,
            PLAY_VIDEO

        }
        #endregion
    }
}
