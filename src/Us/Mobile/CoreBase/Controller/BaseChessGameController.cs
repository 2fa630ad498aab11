/*
 * Chess table controller that adds only a TableState enum with explicit values, so integer states
 * map directly, e.g. 1 to PLAY.
 */
using Broadcast;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Us.Mobile.CoreBase.Controller
{
    public class BaseChessGameController : BaseGameController
    {

        public BaseChessGameController(Interface.IView view)
            : base(view)
        {

        }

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
