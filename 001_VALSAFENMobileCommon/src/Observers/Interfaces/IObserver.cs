/*
 * Base of the observers here: each one is driven by Run and Stop.
 */
namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IObserver
    {
        void Run();
        void Stop();
    }
}
