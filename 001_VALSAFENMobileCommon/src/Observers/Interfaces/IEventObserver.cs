/*
 * An IObserver that can also be asked to check events on demand.
 */
namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IEventObserver : IObserver
    {
        void CheckEvents();
    }
}
