namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// One item a view model shows in the status bar.
    /// </summary>
    public class StatusBarItem
    {
    }
}
