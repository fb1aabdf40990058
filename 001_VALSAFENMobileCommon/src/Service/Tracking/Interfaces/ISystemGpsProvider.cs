/*
 * Declares the system GPS provider's enabled flag, a change event carrying a bool, a
 * RequestSystemGps call and a CheckSystemGpsState call.
 */
using System;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface ISystemGpsProvider
    {
        bool IsSystemGpsProviderEnabled { get; }

        event EventHandler<bool> OnSystemGpsProviderStateChanged;

        void RequestSystemGps();

        void CheckSystemGpsState();
    }
}
