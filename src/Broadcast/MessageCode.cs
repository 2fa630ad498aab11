namespace Broadcast
{
    /// <summary>
    /// The channel a broadcast goes on: app events (language change, updates) or network events.
    /// </summary>
    public enum MessageCode
    {
        APP,
        NETWORK
    }
}
