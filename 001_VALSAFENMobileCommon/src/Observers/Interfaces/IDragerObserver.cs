/*
 * An IObserver that raises signal lost and signal resumed events and refreshes the connected
 * device.
 */
using System;

namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IDragerObserver : IObserver
    {
        event EventHandler OnSignalLost;
        event EventHandler OnSignalResume;
        void UpdateConnectedDevice();
    }
}
