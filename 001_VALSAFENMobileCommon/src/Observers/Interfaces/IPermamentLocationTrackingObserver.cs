/*
 * An IObserver that raises an event when tracking data is sent.
 */
using System;

namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IPermamentLocationTrackingObserver : IObserver
    {
        event EventHandler OnPermamentTrackingDataSend;
    }
}
