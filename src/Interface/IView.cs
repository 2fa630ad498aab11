namespace Interface
{
    /// <summary>
    /// A screen that its controller updates by handler name.
    /// </summary>
    public interface IView
    {
        void OnUpdateView(string name, params object[] args);
    }
}
