using Broadcast;
using com.ootii.Messages;
using MivoVex.Game.Chinese_Chess.Controller;
using MivoVex.Game.Chinese_Chess.View;
using UnityEngine;
using Us.Mobile.Engine;
using Us.Mobile.Engine.Controller;
using Us.Mobile.Engine.View;
using Us.Mobile.Mocay;
using Us.Mobile.Mocay.View;
using UnityEngine.SceneManagement;
namespace Us.Mobile.CoreBase.Controller
{
    public class BaseChessGameController : BaseGameController
    {

        public BaseChessGameController(Interface.IView view)
            : base(view)
        {

        }

        /// <summary>
        /// Values are explicit, so reordering members keeps them. Any code that casts from an int
        /// relies on these numbers.
        /// </summary>
        public enum TableState
        {
            NONE = -2,
            EMPTY = -1,
            INIT = 0,
            PLAY = 1,
            END = 2,
        }
    }
}
