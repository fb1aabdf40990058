using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    /// <summary>
    /// Scans for Dräger devices while the device settings are open.
    /// </summary>
    public interface IDragerSettingObserver : IObserver
    {
        event EventHandler<DragerDevice> OnDeviceFound;
    }
}
