/*
 * Declares the beacon data read by tracking code: lists of battery levels, positions and
 * BeaconData, a battery level check, an in-range test returning a bool, and separate clears for
 * the battery list and the beacon list.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IBeaconDataProvider
    {
        List<BeaconBatteryLevelDto> BeaconsBatteryLevel { get; }

        List<BeaconPosition> BeaconPositions { get; }

        List<BeaconData> Beacons { get; }

        void CheckBeaconsBatteryLevel();

        bool IsBeaconInRange();

        void ClearBeaconsBatteryLevel();

        void ClearBeacons();
    }
}
