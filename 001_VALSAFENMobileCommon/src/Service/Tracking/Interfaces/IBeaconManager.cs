/*
 * Declares beacon tracking with start and stop, a tracking flag, the current Beacons list, a
 * clear, and a BeaconsFound event that hands subscribers a whole List<BeaconData> at once.
 */
using System;
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IBeaconManager
    {
        event Action<List<BeaconData>> BeaconsFound;

        void BeaconTrakingStart();

        void BeaconTrakingStop();

        void ClearBeacons();

        bool IsTracking { get; }

        List<BeaconData> Beacons { get; }
    }
}
