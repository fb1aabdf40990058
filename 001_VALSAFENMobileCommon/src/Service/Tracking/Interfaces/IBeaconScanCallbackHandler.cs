/*
 * Declares one event that passes a found beacon as a single BeaconData.
 */
using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IBeaconScanCallbackHandler
    {
        event EventHandler<BeaconData> BeaconFound;
    }
}
