namespace Us.Mobile.CoreBase
{
    /// <summary>
    /// EVN_VIEW_HANDLER tags controller methods run by OnHandleUIEvent; EVN_UPDATEUI_HANDLER tags
    /// view methods run by OnUpdateView.
    /// </summary>
    public enum HandlerType
    {
        EVN_VIEW_HANDLER,
        EVN_UPDATEUI_HANDLER
    }
}
