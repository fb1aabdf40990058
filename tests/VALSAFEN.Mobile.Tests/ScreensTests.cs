/*
 * Exercises the emergency, lifecheck and tracking screens through their view models and the real
 * controls bound to them. Each test has a registered user and the application mode set to Active.
 * The test's own Gps is registered as IGps, so a fact can read whether tracking started it and
 * push a fix through Fix. Fix raises OnLocationUpdated synchronously on the test thread.
 * Server-side effects are read back through IAlarmProxy or the Answered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Core.App;
using Autofac;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Tracking;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The main screens' jobs through their view models (resolved from the app's container, as the views
    /// get them) and the controls their views bind them to, against stubs/Server with a registered user;
    /// the phone's GPS gives the fixes the test hands it.
    /// </summary>
    [Collection("Global")]
    public class ScreensTests : IAsyncLifetime
    {
        private readonly Gps _gps = new Gps();
        private Global _app;

        public async Task InitializeAsync()
        {
            // Registering the instance makes every component that resolves IGps use this same
            // _gps, whose IsRunning the tracking test reads.
            _app = await Global.StartApp(b => b.RegisterInstance<IGps>(_gps));
            await _app.RegisterUser();
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Active, false);
        }

        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        [Fact]
        public async Task Emergency_button_held_down_raises_an_emergency_on_the_server_and_cancel_ends_it()
        {
            var emergency = Ioc.Resolve<EmergencyViewModel>();
            var button = new TapButton { BindingContext = emergency };
            // The emergency is bound to LongTapCommand, so only a held press fires it and a plain
            // tap does not.
            button.SetBinding(TapButton.LongTapCommandProperty, nameof(EmergencyViewModel.FireEmergencyCommand));

            // The long press completes by itself on the third timer tick, while the button is held.
            ((IButtonController)button).SendPressed();
            await Global.Until(() => EventHelper.IsEmergencyFired);
            ((IButtonController)button).SendReleased();
            // Single requires exactly one alarm on the server, and its description is the
            // EventKind member name.
            Assert.Equal(nameof(EventKind.Emergency), (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().Description);
            Assert.Equal(ButtonVisibility.Canceling, emergency.ButtonVisibility);
            Assert.Equal(Color.FromHex("#ED0D0D"), Ioc.Resolve<FeatureBarViewModel>().TrafficLightColor);

            emergency.CancelEmergencyCommand.Execute(null);
            // The emergency ends on the phone before its cancel is sent.
            await Global.Until(async () => (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().StateCode == (int)AlarmState.Canceled);
            Assert.False(EventHelper.IsFired);
            Assert.Equal(ButtonVisibility.Shown, emergency.ButtonVisibility);
        }

        [Fact]
        public async Task Lifecheck_commands_start_confirm_and_cancel_the_countdown()
        {
            var lifecheck = Ioc.Resolve<LifecheckViewModel>();
            // Index 0 picks the first countdown option; its Value is the whole countdown that the
            // later waits compare against.
            lifecheck.CountdownTimeIndex = 0;
            var countdown = lifecheck.CountdownOptions[0].Value;
            var hint = new Label { BindingContext = lifecheck };
            hint.SetBinding(Label.TextProperty, nameof(LifecheckViewModel.HintText));

            lifecheck.FireLifecheckCommand.Execute(null);
            // Waits until at least two seconds have run off, so a reset can later be recognised by
            // a time left above countdown minus one second.
            await Global.Until(() => lifecheck.LifecheckTimeLeft > TimeSpan.Zero && lifecheck.LifecheckTimeLeft <= countdown - TimeSpan.FromSeconds(2));
            Assert.True(lifecheck.IsResetTimerEnabled);
            Assert.True(Ioc.Resolve<FeatureBarViewModel>().IsLifecheckCoundownStarted);

            // Confirmed: the countdown starts again from the whole time, and the hint names its new end.
            lifecheck.ResetLifecheckTimerCommand.Execute(null);
            await Global.Until(() => lifecheck.LifecheckTimeLeft > countdown - TimeSpan.FromSeconds(1));
            // The expected text is rebuilt on every poll from the current time plus the time left,
            // formatted with the "T" pattern, since the time left keeps falling.
            await Global.Until(() => hint.Text == string.Format(Resources.LifecheckIsRunning, DateTime.Now.Add(lifecheck.LifecheckTimeLeft).ToString("T")));

            lifecheck.CancelLifecheckCommand.Execute(null);
            await Global.Until(() => !lifecheck.LifecheckRunning);
            Assert.False(EventHelper.IsFired);
        }

        [Fact]
        public async Task Tracking_commands_start_and_stop_the_gps_and_each_fix_is_drawn_and_sent()
        {
            var tracking = Ioc.Resolve<TrackingViewModel>();
            var paths = new List<IList<Position>>();
            tracking.PathUpdated = path => paths.Add(path);
            Assert.True(tracking.IsTrackingEnabled);

            tracking.RunTrackingCommand.Execute(null);
            Assert.True(_gps.IsRunning);
            _gps.Fix(53.55, 9.99);
            // A single fix must yield both a drawn path and a posted event, and it also becomes
            // the map's last location.
            await Global.Until(() => paths.Count == 1 && _app.Answered.Contains("POST /portal/api/events 200"));
            Assert.Equal(53.55, paths[0].Single().Latitude);
            Assert.Equal(9.99, Config.Application.LastMapLocation.Longitude);

            tracking.StopTrackingCommand.Execute(null);
            Assert.False(_gps.IsRunning);
            // Tracking stays enabled after a stop, so the run command can be used again.
            Assert.True(tracking.IsTrackingEnabled);
        }

        [Fact]
        public void Location_the_phone_granted_before_is_known_without_asking_again()
        {
            // A grant already recorded for fine location is enough for the hint to stay hidden
            // without a new request.
            ActivityCompat.RequestPermissions(new Android.App.Activity(), new[] { Android.Manifest.Permission.AccessFineLocation }, 1);

            Assert.False(Ioc.Resolve<TrackingViewModel>().IsMapPermissionHintVisible);
        }

        /// <summary>
        /// IGps whose state the test controls: Start always succeeds, LastLocation is null, and
        /// fixes arrive only when Fix is called.
        /// </summary>
        private class Gps : IGps
        {
            public event EventHandler<GpsLocationEventArgs> OnLocationUpdated;

            public bool IsRunning { get; private set; }

            public bool IsAvailable => true;

            public GpsLocation LastLocation => null;

            public bool Start() => IsRunning = true;

            public void Stop() => IsRunning = false;

            public void Dispose()
            {
            }

            /// <summary>
            /// Reports the fix with accuracy 5 on the caller's thread; with no subscriber it does
            /// nothing.
            /// </summary>
            public void Fix(double latitude, double longitude) => OnLocationUpdated?.Invoke(this, new GpsLocationEventArgs(new GpsLocation(latitude, longitude, 5)));
        }
    }
}
