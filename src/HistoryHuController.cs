/*
 * Controller created by HistoryHuViewScript; it adds nothing to the base controller and declares
 * no event handlers, and the view sends it no events.
 */
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class HistoryHuController : BaseAppController
{
    #region Constructor
    public HistoryHuController(Interface.IView view) : base(view)
    {
    }
    #endregion Constructor

    #region Override method.
    /// <summary>
    /// Writer Componse controller ở đây.
	/// </summary>
    public override void StartController()
    {
        base.StartController();
    }
    #endregion Override method.
}
