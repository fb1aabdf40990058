/*
 * Runs the app's sensor-driven features against Android hooks for the accelerometer, the location
 * provider and the Bluetooth adapter, with a registered user in a fresh Global per test. Each fact
 * sets readings, devices and Config.Application values. It then polls with Global.Until for a
 * state machine state or for what the stub server stored, which alarm() reads. The state machines,
 * Config and the adapter are shared static state. So every fact undoes its changes in finally,
 * turning features off, removing devices and cancelling the event it raised, so the next fact
 * starts idle.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Handlers;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Observers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Droid.Services;
using Xunit;
using Application = Android.App.Application;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// Jobs the phone's sensors drive (accelerometer, GPS, Bluetooth LE), set through the Android
    /// stand-in's hooks, in the app's container against stubs/Server with a registered user.
    /// </summary>
    [Collection("Global")]
    public class SensorsTests : IAsyncLifetime
    {
        private readonly Context _context = Application.Context;
        private Global _app;

        public async Task InitializeAsync()
        {
            _app = await Global.StartApp();
            await _app.RegisterUser();
        }

        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        /// <summary>
        /// Single throws when the server holds no alarm or more than one, so this is only called
        /// once exactly one alarm is expected.
        /// </summary>
        private static async Task<AlarmDto> alarm() => (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single();

        [Fact]
        public async Task Phone_lying_still_outside_its_rest_position_raises_the_man_down_pre_alarm_which_a_movement_stops_and_else_the_alarm()
        {
            var sensors = (SensorManager)_context.GetSystemService(Context.SensorService);
            var samples = 0;
            // Counting MovementChanged events shows the accelerometer has delivered readings
            // before the first state is asserted.
            Ioc.Resolve<DevicePositionHandler>().MovementChanged += (s, isMoving) => samples++;
            Config.Application.MandownTimeoutIntervalSeconds = 1;
            // Timeouts of one and three seconds let the pre-alarm and the alarm follow within the
            // test's polling time.
            Config.Application.PreMandownTimeoutIntervalSeconds = 3;
            // Calibrated in its cradle, tilted back by 45°, where it lies.
            Config.Application.IsRestPositionEnabled = true;
            Config.Application.IsCalibrated = true;
            // Both components 6.94 give a length of √(2 × 6.94²) ≈ 9.81, about standard gravity,
            // so the reading (0, 6.9, 7) set next lies close to this rest position.
            Config.Application.RestPosition = new AccelerometerData { Y = 6.94f, Z = 6.94f };
            sensors.SetAcceleration(0, 6.9f, 7);
            Config.Application.IsMandownEnabled = true;
            try
            {
                // More than three samples in the rest position with still no man-down state show
                // that lying still there does not count.
                await Global.Until(() => samples > 3);
                Assert.Equal(MandownState.None, StateMachine.StateHolder.CurrentMandownState);

                // Flat on its back (0, 0, g) is away from the rest position, so lying still now
                // leads to the pre-alarm.
                sensors.SetAcceleration(0, 0, SensorManager.StandardGravity);
                await Global.Until(() => StateMachine.StateHolder.CurrentMandownState == MandownState.PreAlarm);
                // (4, 3, 12) has length 13 against about 9.81 when still, a reading that ends the
                // pre-alarm and returns the state to None.
                sensors.SetAcceleration(4, 3, 12);
                await Global.Until(() => StateMachine.StateHolder.CurrentMandownState == MandownState.None);
                // Still again with no further movement, the pre-alarm runs through to the man-down
                // alarm.
                sensors.SetAcceleration(0, 0, SensorManager.StandardGravity);

                await Global.Until(() => EventHelper.IsMandownFired);
                Assert.Equal(nameof(EventKind.ManDown), (await alarm()).Description);
            }
            finally
            {
                Config.Application.IsMandownEnabled = false;
                sensors.SetAcceleration(0, 0, SensorManager.StandardGravity);
                // Cancels whatever man-down event was raised, so the state machine is idle for the
                // next test.
                await StateMachine.Manager.ChangeMandownState().CancelEvent();
            }
        }

        [Fact]
        public async Task Man_down_on_at_the_start_counts_lying_still_from_the_start()
        {
            ((SensorManager)_context.GetSystemService(Context.SensorService)).SetAcceleration(0, 0, SensorManager.StandardGravity);
            // Man-down is enabled before the service below is built and run, so its first check
            // already finds it on.
            Config.Application.IsMandownEnabled = true;
            // The reader an app start makes finds man-down on at its first check, the phone lying still.
            var timer = Ioc.Resolve<ITimerService>();
            // A new handler rather than the container's, so only this service's readings feed the
            // counted events.
            var handler = new DevicePositionHandler();
            var samples = 0;
            handler.MovementChanged += (s, isMoving) => samples++;
            // Run reads through the shared ITimerService, which is why finally stops that timer.
            new DroidAccelerometerService(timer, handler, Ioc.Resolve<FunctionTestDevicePositionHandler>(), Config.Application).Run();
            try
            {
                // Two samples from a phone lying still since the start must not yet have raised a
                // pre-alarm.
                await Global.Until(() => samples > 1);
                Assert.Equal(MandownState.None, StateMachine.StateHolder.CurrentMandownState);
            }
            finally
            {
                timer.StopTimer();
                Config.Application.IsMandownEnabled = false;
                await StateMachine.Manager.ChangeMandownState().CancelEvent();
            }
        }

        [Fact]
        public async Task Gps_position_of_the_phone_reaches_the_server_with_the_running_emergency()
        {
            // A one-second interval lets a later position update reach the alarm within the
            // polling time.
            Config.Application.LocationUpdateIntervalSeconds = 1;
            var locationManager = (LocationManager)_context.GetSystemService(Context.LocationService);
            // The alarm stores latitude and longitude joined by a comma, so this fix is expected
            // as "53.55,9.99".
            locationManager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 53.55, Longitude = 9.99, Accuracy = 5 });
            try
            {
                // RunEmergency returns the state it reached; Alarm means the server alarm that
                // alarm() reads now exists.
                Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());

                await Global.Until(async () => (await alarm()).Position == "53.55,9.99");
                // The position's source is recorded as the name of the PositionType member.
                Assert.Equal(nameof(PositionType.GPS), (await alarm()).PositionType);
            }
            finally
            {
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public async Task Alarm_first_event_carries_the_last_known_position_of_the_phone()
        {
            var locationManager = (LocationManager)_context.GetSystemService(Context.LocationService);
            // Set before the emergency starts, so it is the last known position when the first
            // event is built.
            locationManager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 52.52, Longitude = 13.405, Accuracy = 5 });
            try
            {
                Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());

                // Sent before the alarm's GPS runs; the next position comes a location interval later.
                Assert.Equal("52.52,13.405", (await alarm()).Position);
            }
            finally
            {
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public async Task Good_fix_after_the_window_of_the_position_sent_while_inactive_sends_nothing_before_the_interval()
        {
            var locationManager = (LocationManager)_context.GetSystemService(Context.LocationService);
            // A fix with accuracy 200: no better fix arrives within the window, and the position
            // sent at its end is the single post counted below.
            locationManager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 52.52, Longitude = 13.405, Accuracy = 200 });
            var observer = Ioc.Resolve<IPermamentLocationTrackingObserver>();
            // The 30-second window for a good fix, shortened for the test.
            typeof(PermamentLocationTrackingObserver).GetField("_timeoutSec", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(observer, TimeSpan.FromSeconds(1));
            var tracking = StateMachine.Manager.ChangeLocationTrackingStatus();
            tracking.IsTrackingEnabled = true;
            tracking.StartTracking();
            StateMachine.Manager.ChangePermamentLocationTrackingState().To(PermamentLocationTracking.On);
            StateMachine.Manager.ChangePackageModeState().To(PackageMode.Normal);
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Inactive);
            // Counts only successful posts of events as listed in Answered.
            int sent() => _app.Answered.Count(r => r == "POST /portal/api/events 200");
            try
            {
                await Global.Until(() => sent() == 1);

                locationManager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 52.52, Longitude = 13.405, Accuracy = 5 });
                // Two seconds, twice the shortened window; the count staying at 1 shows the good
                // fix is not sent before the interval.
                await Task.Delay(TimeSpan.FromSeconds(2));
                Assert.Equal(1, sent());
            }
            finally
            {
                observer.Stop();
                tracking.IsTrackingEnabled = false;
                tracking.StopTracking();
            }
        }

        /// <summary>
        /// iBeacon f7826da6-4fa2-4e98-8024-bc5b71e0893e, major 1, minor 2, with 87 % in its battery service data.
        /// </summary>
        internal static readonly byte[] Beacon = new byte[] { 0x1A, 0xFF, 0x4C, 0x00, 0x02, 0x15 }.Concat(Convert.FromHexString("f7826da64fa24e988024bc5b71e0893e"))
            .Concat(new byte[] { 0x00, 0x01, 0x00, 0x02, 0xC5, 0x04, 0x16, 0x0F, 0x18, 87 }).ToArray();

        [Fact]
        public async Task Beacon_in_range_reaches_the_server_with_the_running_emergency()
        {
            Config.Application.LocationUpdateIntervalSeconds = 1;
            // Puts the Beacon advertisement in range under this address; null data in finally
            // takes it out again.
            BluetoothAdapter.DefaultAdapter.SetDeviceInRange("C3:00:00:00:00:01", Beacon, -60);
            try
            {
                Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());

                // Polled until a later update of the alarm, due after the one-second interval,
                // carries the beacon.
                await Global.Until(async () => (await alarm()).LocationDetail == "f7826da6-4fa2-4e98-8024-bc5b71e0893e 1/2");
            }
            finally
            {
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange("C3:00:00:00:00:01", null, 0);
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public async Task Beacon_gone_out_of_range_for_its_in_range_time_is_not_sent_with_an_alarm()
        {
            var beacons = Ioc.Resolve<IBeaconManager>();
            BluetoothAdapter.DefaultAdapter.SetDeviceInRange("C3:00:00:00:00:01", Beacon, -60);
            // Beacon tracking is started on its own, without an emergency, so the beacon is in the
            // manager's list before the alarm.
            StateMachine.Manager.ChangeBeaconTrackingStatus().StartTracking();
            try
            {
                // A count of 1 confirms a scan heard the beacon; only then is it removed and its
                // last hearing moved back.
                await Global.Until(() => beacons.Beacons.Count == 1);
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange("C3:00:00:00:00:01", null, 0);
                // Heard last 30 seconds ago (once a scan that may be running has ended).
                await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => beacons.Beacons.Single().UtcTime -= TimeSpan.FromSeconds(30));

                Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
                // Last heard 30 seconds ago, the beacon no longer counts as in range, so the alarm
                // carries no LocationDetail.
                Assert.Null((await alarm()).LocationDetail);
            }
            finally
            {
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public async Task Feature_bar_shows_the_detector_lost_while_no_data_comes_and_not_once_it_sends_again()
        {
            // Each detector test uses its own address, so a device left in range by one test
            // cannot answer for another.
            const string detector = "D8:00:00:00:00:02";
            Config.Application.DragerAddress = detector;
            var observer = Ioc.Resolve<IDragerObserver>();
            // The signal check of 30 seconds, shortened for the test.
            typeof(DragerObserver).GetField("_signalCheckInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(observer, TimeSpan.FromSeconds(1));
            var featureBar = Ioc.Resolve<FeatureBarViewModel>();
            StateMachine.Manager.ChangeScanMode().EnableScanMode(BleScanMode.Drager);
            observer.Run();
            StateMachine.Manager.ChangeDragerState().To(DragerState.On);
            try
            {
                // Right after the switch to On the connection counts as present; with no data
                // coming it turns lost after the shortened check.
                Assert.False(featureBar.IsDragerConnectionLost);
                await Global.Until(() => featureBar.IsDragerConnectionLost);

                // Any advertisement from the detector's address, here with the same status byte as
                // the OK case below, makes the connection present again.
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, new byte[] { 0x05, 0xFF, 0x57, 0x01, 0x00, 90 }, -55);
                await Global.Until(() => !featureBar.IsDragerConnectionLost);
            }
            finally
            {
                observer.Stop();
                StateMachine.Manager.ChangeDragerState().To(DragerState.Off);
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, null, 0);
            }
        }

        [Fact]
        public async Task Gas_alarm_the_server_did_not_take_is_sent_again_with_the_next_alarm_packet()
        {
            const string detector = "D8:00:00:00:00:03";
            var gasAlarm = new byte[] { 0x05, 0xFF, 0x57, 0x01, 0x02, 90 };
            Config.Application.DragerAddress = detector;
            // A recorder for IDragerService whose Answer starts as false, so the first send of the
            // gas alarm is refused; Calls lists what it received.
            var dragerService = Recorder.Create<IDragerService>(false);
            // Registered before the observer is resolved, so the observer takes the recorder.
            Ioc.Update(c => c.Register<IDragerService>(dragerService));
            var observer = Ioc.Resolve<IDragerObserver>();
            observer.Run();
            try
            {
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, gasAlarm, -55);
                // A first call shows the gas alarm was passed on and refused.
                await Global.Until(() => Recorder.Calls(dragerService).Any());

                ((Recorder)(object)dragerService).Answer = true;
                // Changing the last value from -55 to -56 makes this the next packet carrying the
                // same alarm data.
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, gasAlarm, -56);
                // IsAlarmDetected turning true shows the alarm was sent again and taken this time.
                await Global.Until(() => StateMachine.Manager.ChangeDragerEventState().IsAlarmDetected);
            }
            finally
            {
                observer.Stop();
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, null, 0);
                // Stops the detector event for this address so its alarm state does not carry over
                // into the next test.
                await StateMachine.Manager.ChangeDragerEventState().Stop(new DragerDevice { Address = detector });
            }
        }

        [Fact]
        public async Task Gas_alarm_of_the_detector_ends_on_the_server_when_it_reports_ok()
        {
            const string detector = "D8:00:00:00:00:01";
            Config.Application.DragerAddress = detector;
            var observer = Ioc.Resolve<IDragerObserver>();
            observer.Run();
            try
            {
                // Manufacturer data of the detector: status byte (gas alarm, then OK) and battery.
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, new byte[] { 0x05, 0xFF, 0x57, 0x01, 0x02, 90 }, -55);
                await Global.Until(async () => (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Any());
                // The description is the detector status name as the server stores it.
                Assert.Equal("DragerSTATUS_ALARM_GAS", (await alarm()).Description);

                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, new byte[] { 0x05, 0xFF, 0x57, 0x01, 0x00, 90 }, -55);

                // An OK status from the same detector cancels the alarm it raised on the server.
                await Global.Until(async () => (await alarm()).StateCode == (int)AlarmState.Canceled);
            }
            finally
            {
                observer.Stop();
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange(detector, null, 0);
            }
        }
    }
}
