using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MivoVex.Game.Chinese_Chess.Controller;
using Us.Mobile.Engine;
using Us.Mobile.Engine.Controller;
using Us.Mobile.Mocay;
using Us.Mobile.Mocay.Adapter;
namespace Us.Mobile.CoreBase
{
    /// <summary>
    /// Subclass of BaseGameScript that adds nothing to the idle and reconnect handling.
    /// </summary>
    public class BaseChessGameScript:BaseGameScript
    {
        public BaseChessGameScript()
        {

        }
    }
}
