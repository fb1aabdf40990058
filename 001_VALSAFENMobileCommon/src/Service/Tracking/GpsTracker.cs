/*
 * Subscribes to one IGps for its whole life and turns each non-empty fix into a series of state
 * updates and events. Every fix updates LastKnownLocation and the permanent location. Only fixes
 * that pass the accuracy check also update the filtered and single locations, and while tracking
 * those fixes are throttled further into PositionForTracking. Tracking and the function test share
 * the same GPS, so each stop switches the GPS off only when the other is not using it.
 * LocationAccuracyChanged fires only when the accuracy verdict flips.
 */
using System;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Common.Service.Tracking
{
    /// <summary>
    /// Runs the platform GPS for tracking and for the function test, keeps the last locations and
    /// raises an event per use: every fix, fixes passing the accuracy filter, and tracking fixes at
    /// most once per LocationUpdateIntervalSeconds.
    /// </summary>
    public class GpsTracker : IGpsTracker, IGpsDataProvider, IGpsSettingManager
    {
        private readonly IGps _gps;
        /// <summary>
        /// True between StartFunctionTest and StopFunctionTest; it keeps Stop from turning off the
        /// GPS the test still needs.
        /// </summary>
        private bool _isFunctionTest;
        /// <summary>
        /// Null until the first check, so the first fix always raises LocationAccuracyChanged,
        /// whichever way the verdict goes.
        /// </summary>
        private bool? _isGoodAccuracy;

        public GpsTracker(IGps gps)
        {
            _gps = gps;
            // Subscribed here and never removed, so fixes are handled whenever the GPS runs,
            // including a function test with tracking off.
            _gps.OnLocationUpdated += onLocationUpdated;
        }

        public event EventHandler<GpsLocation> TrackingUpdated;

        public event EventHandler<bool> LocationAccuracyChanged;

        public event EventHandler<GpsLocation> PermamentLocationUpdated;

        public event EventHandler<GpsLocation> LocationUpdated;

        public event EventHandler<GpsLocation> SingleLocationUpdated;

        public event Action FailedToStartTracking;

        public bool IsTracking { get; private set; }

        public GpsLocation LastKnownLocation { get; private set; }

        public GpsLocation SingleLocation { get; private set; }

        public GpsLocation LastKnownPermamentLocation { get; private set; }

        public GpsLocation LastFilteredLocation { get; private set; }

        public GpsLocation PositionForTracking { get; private set; }

        public DateTime UtcTimeOfPositionForTracking { get; private set; }

        public DateTime UtcTimeOfLastKnownPermamentLocation { get; private set; }

        public bool IsCurrentLocationFound => LastKnownLocation != null;

        public DateTime UtcTimeOfLastLocationSending { get; private set; }

        public bool IsAvailable => _gps.IsAvailable;

        public void Start()
        {
            if (IsTracking)
            {
                return;
            }

            // When the GPS refuses to start, IsTracking stays false and FailedToStartTracking is
            // raised, so a later Start tries again.
            if (!_gps.Start())
            {
                FailedToStartTracking?.Invoke();
                return;
            }

            IsTracking = true;
        }

        public void Stop()
        {
            IsTracking = false;
            // Clearing it means the first filtered fix after the next Start is sent at once
            // instead of waiting out the interval.
            PositionForTracking = null;
            if (!_isFunctionTest)
            {
                _gps.Stop();
            }
        }

        public void StartFunctionTest()
        {
            _isFunctionTest = true;
            // The start result is ignored here and IsTracking is left unchanged.
            _gps.Start();
        }

        public void StopFunctionTest()
        {
            _isFunctionTest = false;
            if (!IsTracking)
            {
                _gps.Stop();
            }
        }

        public void AccuracySettingChanged()
        {
            // Re-checks the last fix against the new setting, so listeners hear of a verdict
            // change without waiting for the next fix; before the first fix it does nothing.
            if (LastKnownLocation != null)
            {
                checkAccuracy(LastKnownLocation);
            }
        }

        private bool checkAccuracy(GpsLocation location)
        {
            // With the filter off, every fix counts as good.
            var isGood = !Config.Application.IsGpsAccuracyFilterEnabled || location.IsGoodAccuracy(Config.Application.AccuracyFilter);
            if (_isGoodAccuracy != isGood)
            {
                _isGoodAccuracy = isGood;
                LocationAccuracyChanged?.Invoke(this, isGood);
            }

            return isGood;
        }

        private void onLocationUpdated(object sender, GpsLocationEventArgs e)
        {
            var location = e.NewLocation;
            // Null or empty fixes are dropped before any state or event changes.
            if (GpsLocation.IsNullOrEmpty(location))
            {
                return;
            }

            var utcNow = DateTime.UtcNow;
            LastKnownLocation = location;
            LocationUpdated?.Invoke(this, location);

            LastKnownPermamentLocation = location;
            // The permanent location is stamped with the device's receive time, not with a time
            // carried by the fix.
            UtcTimeOfLastKnownPermamentLocation = utcNow;
            PermamentLocationUpdated?.Invoke(this, location);

            // A rejected fix has still updated LastKnownLocation and the permanent location; only
            // the filtered outputs below are skipped.
            if (!checkAccuracy(location))
            {
                return;
            }

            LastFilteredLocation = location;
            SingleLocation = location;
            SingleLocationUpdated?.Invoke(this, location);

            // With LocationUpdateIntervalSeconds at 10, filtered fixes at 0 s, 4 s and 11 s raise
            // TrackingUpdated at 0 s and 11 s; the 4 s fix only updates LastFilteredLocation and
            // SingleLocation.
            if (IsTracking && (PositionForTracking == null ||
                (utcNow - UtcTimeOfPositionForTracking).TotalSeconds >= Config.Application.LocationUpdateIntervalSeconds))
            {
                PositionForTracking = location;
                UtcTimeOfPositionForTracking = utcNow;
                UtcTimeOfLastLocationSending = utcNow;
                TrackingUpdated?.Invoke(this, location);
            }
        }
    }
}
