namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// BackgroundMessage is pinned to zero.
    /// </summary>
    public enum PageMessage
    {
        BackgroundMessage = 0,
        QuitMessage,
    }
}
