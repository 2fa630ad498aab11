namespace Interface
{
    /// <summary>
    /// A screen's controller; the view sends it UI events by handler name.
    /// </summary>
    public interface IController
    {
        void StartController();
        void StopController();
        void OnHandleUIEvent(string name, params object[] args);
    }
}
