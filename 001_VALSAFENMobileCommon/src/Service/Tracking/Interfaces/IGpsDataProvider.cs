/*
 * Declares read-only location state for other services. It holds several GpsLocation values: last
 * known, single, last known permament, last filtered, and the position for tracking. It also gives
 * UTC times for the tracking position, the permament location and the last sending, and flags for
 * a found current location and for availability.
 */
using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IGpsDataProvider
    {
        GpsLocation LastKnownLocation { get; }

        GpsLocation SingleLocation { get; }

        GpsLocation LastKnownPermamentLocation { get; }

        GpsLocation LastFilteredLocation { get; }

        GpsLocation PositionForTracking { get; }

        DateTime UtcTimeOfPositionForTracking { get; }

        DateTime UtcTimeOfLastKnownPermamentLocation { get; }

        bool IsCurrentLocationFound { get; }

        DateTime UtcTimeOfLastLocationSending { get; }

        bool IsAvailable { get; }
    }
}
