/*
 * Observer contract that adds a parameterless `Next` notification for connection checks.
 */
namespace VALSAFEN.Mobile.Droid.Observers
{
    public interface IConnectionCheckObserver : VALSAFEN.Mobile.Common.Observers.Interfaces.IObserver
    {
        void Next();
    }
}
