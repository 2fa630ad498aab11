/*
 * Chess-game screen script that adds nothing to BaseGameScript's inherited connection watching.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Us.Mobile.CoreBase
{
    public class BaseChessGameScript:BaseGameScript
    {
        public BaseChessGameScript()
        {

        }
    }
}
