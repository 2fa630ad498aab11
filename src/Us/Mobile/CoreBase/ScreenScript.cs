using Interface;
using UnityEngine;

namespace Us.Mobile.CoreBase
{
    /// <summary>
    /// Base of every screen: makes its controller in Awake, starts it in Start, and runs the
    /// HandleUpdateEvent method that the controller names in OnUpdateView.
    /// </summary>
    public class ScreenScript : MonoBehaviour, IView
    {
        public IController Controller { get; private set; }

        protected void Awake()
        {
            Controller = CreateController();
            InitGameScriptInAwake();
        }

        protected void Start()
        {
            InitGameScriptInStart();
            if (Controller != null)
                Controller.StartController();
        }

        protected virtual IController CreateController()
        {
            return null;
        }

        protected virtual void InitGameScriptInAwake()
        {
        }

        protected virtual void InitGameScriptInStart()
        {
        }

        public void OnUpdateView(string name, params object[] args)
        {
            HandlerInvoker.Invoke(this, typeof(HandleUpdateEventAttribute), name, args);
        }
    }
}
