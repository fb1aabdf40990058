/*
 * Subscribes to the scan callback handler while tracking and keeps Beacons as a rolling list of
 * recent sightings, one entry per beacon, behind a single lock that every method here takes. Each
 * accepted sighting replaces the earlier entry for the same beacon, prunes stale entries and
 * raises BeaconsFound with a copy of the list. BeaconPositions and IsBeaconInRange work out their
 * answers from that same list each time they are called. CheckBeaconsBatteryLevel copies battery
 * readings from it into BeaconsBatteryLevel, where they stay until ClearBeaconsBatteryLevel runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Common.Service.Tracking
{
    /// <summary>
    /// Collects the beacons the platform scan reports while tracking: the current list (one entry
    /// per beacon, weaker than MinBeaconRssi left out), the positions of those still in range for
    /// events, and battery levels for the server.
    /// </summary>
    public class BeaconManager : IBeaconManager, IBeaconDataProvider
    {
        /// <summary>
        /// A beacon not seen for this long is no longer in range.
        /// </summary>
        private static readonly TimeSpan _InRangeTime = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Guards both Beacons and BeaconsBatteryLevel; the scan callback and the readers of the
        /// members below all take it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Resolved on the first start and kept, so a stop followed by a start unsubscribes from
        /// and resubscribes to the same handler.
        /// </summary>
        private IBeaconScanCallbackHandler _scanCallbackHandler;

        /// <summary>
        /// Raised outside the lock with a snapshot copy, so handlers can keep or enumerate the list
        /// while later sightings change Beacons.
        /// </summary>
        public event Action<List<BeaconData>> BeaconsFound;

        public bool IsTracking { get; private set; }

        /// <summary>
        /// Entries older than _InRangeTime are not removed on a timer; they stay until the next
        /// accepted sighting prunes them or ClearBeacons runs.
        /// </summary>
        public List<BeaconData> Beacons { get; } = new List<BeaconData>();

        public List<BeaconBatteryLevelDto> BeaconsBatteryLevel { get; } = new List<BeaconBatteryLevelDto>();

        public List<BeaconPosition> BeaconPositions
        {
            get
            {
                lock (_lock)
                {
                    // Rebuilt on every read from entries seen within the last 30 seconds; a beacon
                    // last seen 40 s ago is left out here even though it may still be in Beacons.
                    return Beacons.Where(isInRange).Select(b => new BeaconPosition
                    {
                        BeaconId = b.Uuid,
                        Address = b.Address,
                        Timestamp = b.UtcTime.ToUnixTimeMilliseconds(),
                        Strength = b.Rssi,
                        Major = b.Major,
                        Minor = b.Minor,
                        Type = BeaconType.Bluetooth,
                        BeaconMode = Config.Application.BeaconModeOption,
                        DateTime = b.UtcTime
                    }).ToList();
                }
            }
        }

        public void BeaconTrakingStart()
        {
            // A second start while tracking returns early, so onBeaconFound is never subscribed
            // twice.
            if (IsTracking)
            {
                return;
            }

            _scanCallbackHandler = _scanCallbackHandler ?? Ioc.Resolve<IBeaconScanCallbackHandler>();
            // If no handler can be resolved, IsTracking still becomes true but no sightings will
            // arrive.
            if (_scanCallbackHandler != null)
            {
                _scanCallbackHandler.BeaconFound += onBeaconFound;
            }

            IsTracking = true;
        }

        public void BeaconTrakingStop()
        {
            // Without a prior start there is nothing to unsubscribe, and only IsTracking is
            // cleared; Beacons is left as it is in every case.
            if (_scanCallbackHandler != null)
            {
                _scanCallbackHandler.BeaconFound -= onBeaconFound;
            }

            IsTracking = false;
        }

        public void CheckBeaconsBatteryLevel()
        {
            lock (_lock)
            {
                // Only beacons reporting a positive battery level are copied; the earlier reading
                // for the same beacon is removed first, so the list holds at most one reading per
                // beacon.
                foreach (var beacon in Beacons.Where(b => b.BatteryLevel > 0))
                {
                    BeaconsBatteryLevel.RemoveAll(l => l.IsEqualTo(beacon));
                    BeaconsBatteryLevel.Add(new BeaconBatteryLevelDto
                    {
                        Uuid = beacon.Uuid,
                        Major = beacon.Major,
                        Minor = beacon.Minor,
                        BatteryLevel = beacon.BatteryLevel,
                        UtcTime = beacon.UtcTime.ToUnixTimeMilliseconds()
                    });
                }
            }
        }

        public bool IsBeaconInRange()
        {
            lock (_lock)
            {
                return Beacons.Any(isInRange);
            }
        }

        /// <summary>
        /// Strict comparison: a beacon seen exactly 30 s ago already counts as out of range.
        /// </summary>
        private static bool isInRange(BeaconData beacon) => DateTime.UtcNow - beacon.UtcTime < _InRangeTime;

        public void ClearBeaconsBatteryLevel()
        {
            lock (_lock)
            {
                BeaconsBatteryLevel.Clear();
            }
        }

        public void ClearBeacons()
        {
            lock (_lock)
            {
                Beacons.Clear();
            }
        }

        private void onBeaconFound(object sender, BeaconData beacon)
        {
            // The filter applies only when enabled; with MinBeaconRssi at -90, a reading of -95 is
            // dropped and one of -80 is kept.
            if (Config.Application.IsRssiFilterEnabled && beacon.Rssi < Config.Application.MinBeaconRssi)
            {
                return;
            }

            List<BeaconData> beacons;
            lock (_lock)
            {
                // One pass drops the older entry for the same beacon and every stale entry, so the
                // list is trimmed only as new sightings arrive.
                Beacons.RemoveAll(b => b.IsEqualTo(beacon) || !isInRange(b));
                Beacons.Add(beacon);
                // The copy taken inside the lock is what listeners receive.
                beacons = Beacons.ToList();
            }

            BeaconsFound?.Invoke(beacons);
        }
    }
}
