/*
 * Game screen script with no members of its own; it inherits BaseAppScript's per-frame connection
 * watching and auto-exit timer.
 */
using Us.Mobile.CoreBase.Controller;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Us.Mobile.CoreBase;
using Broadcast;

namespace Us.Mobile.CoreBase
{
    public class BaseGameScript : BaseAppScript
    {
        public BaseGameScript ()
        {
            
        }
    }
}
