/*
 * Popup controller that adds nothing to UIController beyond passing its view to the base
 * constructor.
 */
using UnityEngine.SceneManagement;
using DG.Tweening;
using Broadcast;
namespace Us.Mobile.CoreBase.Controller
{
    public class PopupController : UIController
    {
        public PopupController(Interface.IView view)
            : base(view)
        {
            
        }
    }
}
