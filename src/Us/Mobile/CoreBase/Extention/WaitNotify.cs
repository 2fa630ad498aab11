namespace Us.Mobile.CoreBase.Extention
{
    /// <summary>
    /// A flag that WaitEx.WaitUntilNotify polls until it is set.
    /// </summary>
    public class WaitNotify
    {
        public bool FinishWait { get; set; }
    }
}
