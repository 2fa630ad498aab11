using Interface;

namespace Us.Mobile.CoreBase.Controller
{
    /// <summary>
    /// Holds the view and runs the HandleUIEvent method that the view names in OnHandleUIEvent.
    /// </summary>
    public class UIController : IController
    {
        public UIController(IView view)
        {
            View = view;
        }

        public IView View { get; private set; }

        public virtual void StartController()
        {
        }

        public virtual void StopController()
        {
        }

        public void OnHandleUIEvent(string name, params object[] args)
        {
            HandlerInvoker.Invoke(this, typeof(HandleUIEventAttribute), name, args);
        }
    }
}
