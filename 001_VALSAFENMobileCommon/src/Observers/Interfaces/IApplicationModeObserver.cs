namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    /// <summary>
    /// Follows the application mode and shows its notification.
    /// </summary>
    public interface IApplicationModeObserver : IObserver
    {
    }
}
