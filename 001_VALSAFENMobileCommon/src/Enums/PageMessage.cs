namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// BackgroundExecution is pinned to zero.
    /// </summary>
    public enum PageMessage
    {
        BackgroundExecution = 0,
        Quit,
    }
}
