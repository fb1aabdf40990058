/*
 * Declares a GPS tracker with Start and Stop, a tracking flag, and a separate start and stop for
 * function tests. Subscribers get distinct events for tracking, permament, plain and single
 * location updates, each carrying a GpsLocation. An accuracy change comes as a bool, and
 * FailedToStartTracking is a plain Action with no arguments.
 */
using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IGpsTracker
    {
        void Start();

        void Stop();

        bool IsTracking { get; }

        event EventHandler<GpsLocation> TrackingUpdated;

        event EventHandler<bool> LocationAccuracyChanged;

        event EventHandler<GpsLocation> PermamentLocationUpdated;

        event EventHandler<GpsLocation> LocationUpdated;

        event EventHandler<GpsLocation> SingleLocationUpdated;

        event Action FailedToStartTracking;

        void StartFunctionTest();

        void StopFunctionTest();
    }
}
