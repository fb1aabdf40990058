namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    /// <summary>
    /// Calls the emergency contacts in turn while an event runs.
    /// </summary>
    public interface ICallingObserver : IObserver
    {
        bool IsRunning { get; }
    }
}
