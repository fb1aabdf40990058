/*
 * An IObserver that raises an event once the inactive timeout passes.
 */
using System;

namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IInactiveTimeoutObserver : IObserver
    {
        event EventHandler OnInactiveTimeoutPassed;
        bool IsRunning { get; }
    }
}
