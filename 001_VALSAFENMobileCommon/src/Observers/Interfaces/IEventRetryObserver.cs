/*
 * An IObserver that raises OnRetry for its subscribers.
 */
using System;

namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IEventRetryObserver : IObserver
    {
        event EventHandler OnRetry;
    }
}
