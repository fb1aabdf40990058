namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// An item a view model asks the status bar to show.
    /// </summary>
    public class StatusBarItem
    {
    }
}
