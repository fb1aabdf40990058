/*
 * Hooks into the GPS tracker's location events for the length of a test run, and the base class
 * turns the first reported position into a pass.
 */
using System;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Common.FunctionTests
{
    /// <summary>
    /// Passes when the GPS delivers a fix within two minutes.
    /// </summary>
    public class LocationFunctionTest : DeviceFunctionTest
    {
        private readonly IGpsTracker _gpsTracker;

        public LocationFunctionTest(IGpsTracker gpsTracker, ITimerService timeoutTimer)
            : base(timeoutTimer, TimeSpan.FromMinutes(2))
        {
            _gpsTracker = gpsTracker;
        }

        public override string Name => Resources.LocationTrackingTitle;

        public override string Text => Resources.LocationTrackingTitle;

        protected override void OnStart()
        {
            // Subscribed before StartFunctionTest, so a position reported as soon as tracking
            // starts is not missed.
            _gpsTracker.LocationUpdated += onLocationUpdated;
            _gpsTracker.StartFunctionTest();
        }

        protected override void OnStop()
        {
            _gpsTracker.LocationUpdated -= onLocationUpdated;
            _gpsTracker.StopFunctionTest();
        }

        private void onLocationUpdated(object sender, GpsLocation location)
        {
            // Any location counts; its content is not checked.
            Passed();
        }
    }
}
