/*
 * An IObserver with enabled and running flags, a Restart call and a state check.
 */
using System;

namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IBeaconControlObserver : IObserver
    {
        bool IsEnabled { get; }
        bool IsRunning { get; }

        void Restart();
        void CheckObserverState();
    }
}
