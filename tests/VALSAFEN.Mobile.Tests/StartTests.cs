/*
 * Drives the whole app start the way the Android host does, then checks what the start leaves on
 * screen, in the state machine and in the services resolved through Ioc. xUnit builds a new
 * instance per test, so each test gets its own Global from InitializeAsync and releases it in
 * DisposeAsync; the "Global" collection keeps these tests from running at the same time. Most
 * tests first register a user or store settings, then call start(), and read App.MainPage and
 * StateMachine.StateHolder afterwards. Modes that outlive a test are reset in finally blocks so
 * the next start begins clean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Bluetooth;
using Android.Views;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Plugin.Settings.Abstractions;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.UI;
using VALSAFEN.Mobile.Common.UI.ViewsXaml;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.AlarmViews;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.ViewModels.Introductions;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using VALSAFEN.Mobile.Droid;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Platform.Services;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The app started as the host starts it: DroidApplication.OnCreate, the launcher activity, SplashScreen,
    /// MainActivity and new App(). Its container is the one <see cref="Global.StartApp"/> builds (the same
    /// registrations, against stubs/Server), so OnCreate finds the resolver set and does the rest.
    /// </summary>
    [Collection("Global")]
    public class StartTests : IAsyncLifetime
    {
        /// <summary>
        /// Set before each test; tests use it to register users, repoint the resolver and read the
        /// requests its server answered.
        /// </summary>
        private Global _app;

        public async Task InitializeAsync() => _app = await Global.StartApp();

        /// <summary>
        /// Runs after each test even when the test fails, so what StartApp set up is always
        /// released.
        /// </summary>
        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        /// <summary>
        /// Returns the App built by this start. The earlier App.Instance is kept first so the wait
        /// below can tell the new App from one a previous start left behind.
        /// </summary>
        private static async Task<App> start()
        {
            var before = App.Instance;
            // OnCreate is called directly, as the host calls it before any activity starts.
            new DroidApplication(IntPtr.Zero, default).OnCreate();
            var context = Android.App.Application.Context;
            // The package's launch intent goes through the launcher activity and SplashScreen to
            // MainActivity, which builds the new App.
            context.StartActivity(context.PackageManager.GetLaunchIntentForPackage(context.PackageName));
            // Waiting for both keeps later asserts from reading an App whose activity is not yet
            // up.
            await Global.Until(() => App.Instance != before && MainActivity.IsActive);
            // The connection check it started finds the server.
            await Global.Until(() => StateMachine.StateHolder.CurrentNetworkState == NetworkState.Online);
            return App.Instance;
        }

        [Fact]
        public async Task Without_a_server_url_the_introduction_shows_the_sign_up_form()
        {
            // The flag turns true only when the profile-updated event fires, which lets the test
            // see the start's profile check finish.
            var profileChecked = false;
            Config.Account.UserProfile.UserProfileUpdated += (s, e) => profileChecked = true;
            var app = await start();

            // With no registered user the root is a NavigationPage showing the introduction; the
            // cast and IsType throw if the start chose another root.
            var intro = Assert.IsType<StartupView>(((NavigationPage)app.MainPage).CurrentPage);
            var viewModel = Assert.IsType<StartupViewModel>(intro.BindingContext);
            // The form becomes visible only after the view model finishes loading, so it is
            // awaited rather than asserted at once.
            await Global.Until(() => viewModel.IsUserFormVisible);
            Assert.Equal(ApplicationMode.Inactive, StateMachine.StateHolder.CurrentApplicationMode);
            // The profile check at the start ends, over the introduction too.
            await Global.Until(() => profileChecked);
        }

        [Fact]
        public async Task Resolver_answered_by_a_wifi_login_page_leaves_the_start_on_the_introduction()
        {
            // A Wi-Fi's login page answers every address.
            await using var loginPage = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // The catch-all route answers every GET, whatever the path, with an HTML page instead
            // of resolver data.
            loginPage.MapGet("/{**path}", () => Results.Content("<html>Log in to the Wi-Fi</html>", "text/html"));
            await loginPage.StartAsync();
            // Port 0 lets the system pick a free port; Urls.First() holds the real one, and the
            // trailing slash makes it usable as a base url.
            _app.ResolverBaseUrl = loginPage.Urls.First() + "/";

            // The App is built on a pool thread so a start that blocks on the resolver is cut off
            // by the timed Wait instead of hanging the test.
            var app = Task.Run(() => new App());

            // Wait returns false once Global.Wait elapses, which fails with the message given.
            Assert.True(app.Wait(Global.Wait), "the start hangs");
            var intro = Assert.IsType<StartupView>(((NavigationPage)app.Result.MainPage).CurrentPage);
            // This App was built outside MainActivity, so the test raises Appearing on the view
            // itself before waiting for the form.
            intro.SendAppearing();
            await Global.Until(() => ((StartupViewModel)intro.BindingContext).IsUserFormVisible);
        }

        [Fact]
        public async Task Registered_lone_worker_gets_the_menu_and_the_home_tabs()
        {
            // Registering first makes the start take the registered path, whose root is a
            // FlyoutPage.
            await _app.RegisterUser();
            var app = await start();

            var root = Assert.IsType<FlyoutPage>(app.MainPage);
            Assert.IsType<MenuView>(root.Flyout);
            var detail = (NavigationPage)root.Detail;
            await Global.Until(() => detail.CurrentPage is HomeView);
            var home = (HomeView)detail.CurrentPage;
            // The types are compared as a sequence, so the tab order is checked as well as the set
            // of tabs.
            Assert.Equal(new[] { typeof(AlarmsView), typeof(EmergencyView), typeof(LifecheckView), typeof(TrackingView) }, home.Children.Select(c => c.GetType()));
            // The emergency tab is selected after the tabs exist, so it is awaited.
            await Global.Until(() => home.CurrentPage is EmergencyView);
        }

        [Fact]
        public async Task Screen_opened_from_the_menu_is_shown_and_the_back_key_leaves_it()
        {
            await _app.RegisterUser();
            var detail = (NavigationPage)((FlyoutPage)(await start()).MainPage).Detail;
            await Global.Until(() => detail.CurrentPage is HomeView);

            // Navigation pushes onto the Detail page and must run on the main thread.
            await Device.InvokeOnMainThreadAsync(() => Ioc.Resolve<INavigationService>().NavigateTo<MessageViewModel>(false));
            // The messages load when the screen appears.
            var messages = (MessageViewModel)detail.CurrentPage.BindingContext;
            // Right after navigation the view model exists but its loading may still run, so the
            // count is awaited.
            await Global.Until(() => messages.CurrentCount == 2);

            // SendKeySync delivers the Back key to the focused window, as a hardware press would.
            new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Up, Keycode.Back));
            await Global.Until(() => detail.CurrentPage is HomeView);
            // Back popped only the pushed screen; the activity is still active, so the app did not
            // close.
            Assert.True(MainActivity.IsActive);
        }

        [Fact]
        public async Task Restricted_member_gets_the_portals_master_configuration_at_the_start_which_turns_man_down_on()
        {
            // By the test's name, this user belongs to a portal whose master configuration turns
            // man-down on.
            await _app.RegisterUser(new UserDto { FirstName = "Lena", LastName = "Vogt", Organization = "Chemiepark West", PhoneNumber = "+4915100000012" });

            await start();
            try
            {
                // Both flags arrive with the configuration loaded after the start, so they are
                // awaited together.
                await Global.Until(() => Config.Application.IsMandownEnabled && Config.Application.IsRestPositionEnabled);
                Assert.Equal(ApplicationModeBehavior.BeaconControl, StateMachine.StateHolder.CurrentApplicationModeBehaviorState);
                // The beacons it brings now keep the app active.
                await Global.Until(() => Ioc.Resolve<IBeaconControlObserver>().IsRunning && StateMachine.Manager.ChangeScanMode().IsBeaconScanEnabled);
            }
            finally
            {
                // The man-down detection the app started stays with the phone lying still: it is switched off again.
                Config.Application.IsMandownEnabled = false;
                // Resetting the behavior to None ends beacon control so the next test does not
                // start in it.
                StateMachine.Manager.ChangeApplicationModeBehaviorState().To(ApplicationModeBehavior.None);
            }
        }

        [Fact]
        public async Task Beacon_control_stored_at_the_start_makes_the_app_inactive_while_no_beacon_is_heard_and_active_once_one_is()
        {
            await _app.RegisterUser();
            // What the last run stored: the beacon-controlled mode, which gives a beacon no time to be heard.
            Config.Application.ApplicationModeBehavior = ApplicationModeBehavior.BeaconControl;
            // Zero minutes lets the start switch to inactive at once when no beacon is heard.
            Config.Application.AppModeDetectionTimeoutMinutes = 0;
            await start();
            try
            {
                await Global.Until(() => StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.Inactive);
                Config.Application.AppModeDetectionTimeoutMinutes = 5;
                // The beacon is put in range at this address with SensorsTests.Beacon's data; the
                // mode turning active is the behavior under test.
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange("C3:00:00:00:00:01", SensorsTests.Beacon, -60);
                await Global.Until(() => StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.Active);
            }
            finally
            {
                // The finally runs even when a wait times out, so the beacon is always taken away
                // and the behavior reset.
                BluetoothAdapter.DefaultAdapter.SetDeviceInRange("C3:00:00:00:00:01", null, 0);
                StateMachine.Manager.ChangeApplicationModeBehaviorState().To(ApplicationModeBehavior.None);
            }
        }

        [Fact]
        public async Task Emergency_running_when_the_app_stopped_is_raised_again_at_the_start()
        {
            await _app.RegisterUser();
            // Running the emergency before start() leaves it stored as running, as if the app had
            // stopped during it.
            await StateMachine.Manager.ChangeEmergencyState().RunEmergency();
            var raised = new TaskCompletionSource<bool>();
            // TrySetResult tolerates the listener firing more than once.
            StateMachine.Manager.AddListener(StateKind.EmergencyFired, () => raised.TrySetResult(true), false);

            await start();

            // WaitAsync throws a TimeoutException after Global.Wait if the emergency is never
            // raised again.
            Assert.True(await raised.Task.WaitAsync(Global.Wait));
            // Canceling ends the emergency so later tests do not start with one running.
            await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
        }

        [Fact]
        public async Task Emergency_whose_time_ran_out_while_the_app_stopped_is_canceled_at_the_start_and_not_raised_again()
        {
            await _app.RegisterUser();
            await StateMachine.Manager.ChangeEmergencyState().RunEmergency();
            // The app stayed stopped for an hour after the emergency started.
            Ioc.Resolve<ISettings>().AddOrUpdateValue("StateMachine.EmergencyStartedTimeSpan", DateTimeOffset.UtcNow.AddMinutes(-61).ToUnixTimeMilliseconds());
            var raised = false;
            StateMachine.Manager.AddListener(StateKind.EmergencyFired, () => raised = true, false);

            await start();

            // Awaiting two answered event posts lets the cancel at the start reach the server
            // before the asserts run.
            await Global.Until(() => _app.Answered.Count(r => r == "POST /portal/api/events 200") == 2);
            // The listener never ran, so the expired emergency was not fired again.
            Assert.False(raised);
            Assert.Equal(EmergencyState.None, StateMachine.StateHolder.CurrentEmergencyState);
        }

        [Fact]
        public async Task Calling_switched_on_asks_for_its_permissions_so_that_an_alarm_calls_the_first_contact_and_once_ended_not_the_next()
        {
            await _app.RegisterUser();
            await start();
            var sound = Ioc.Resolve<SoundSettingsViewModel>();
            // The two indexes below need Contacts filled; OnViewAppearing is called as if the view
            // had appeared.
            sound.OnViewAppearing();
            sound.Contacts[0].PhoneNumber = "+49 40 555 123";
            sound.Contacts[1].PhoneNumber = "+49 40 555 456";

            // Turning calling on is what asks for the call and phone-state permissions; the wait
            // ends once both are granted.
            sound.IsCallingEnabled = true;
            await Global.Until(() => Ioc.Resolve<IPermissionService>().CheckPermissions(Android.Manifest.Permission.CallPhone, Android.Manifest.Permission.ReadPhoneState));

            await StateMachine.Manager.ChangeEmergencyState().RunEmergency();
            try
            {
                // The alarm starts the first call, to Contacts[0].
                await Global.Until(() => StateMachine.StateHolder.CurrentCallingState == CallingState.InCalling);

                // The first call ends; the alarm ends while the prompt before the next call shows (5 seconds).
                ((Android.Telephony.TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService)).EndCall();
                // The dialog with the CallingTitle title is the prompt before the next call;
                // canceling while it shows is the case under test.
                await Global.Until(() => (Dialog.Front as AlertDialog)?.Title == VALSAFEN.Mobile.Common.Properties.Resources.CallingTitle);
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
                // Six seconds outlast the five-second prompt, so a next call would already have
                // started.
                await Task.Delay(TimeSpan.FromSeconds(6));
                Assert.Equal(CallingState.NotCalling, StateMachine.StateHolder.CurrentCallingState);
            }
            finally
            {
                // The finally cancels again so a failed wait leaves no alarm running for later
                // tests.
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public async Task Scan_mode_follows_beacon_scanning_and_the_paired_detector_at_the_start_and_the_portal_settings_once_loaded()
        {
            await _app.RegisterUser();
            // What the last run stored: beacon scanning on and a paired detector.
            Config.Application.IsBeaconScanningEnabled = true;
            Config.Application.DragerAddress = "D8:00:00:00:00:03";
            // Stored state is read under "StateMachine." plus the state's type name, as a long;
            // this stores a connected detector.
            Ioc.Resolve<ISettings>().AddOrUpdateValue("StateMachine." + nameof(DragerPacState), (long)DragerPacState.Connected);
            await start();
            try
            {
                // The flags are combined, so both beacon and detector scanning must be on.
                await Global.Until(() => StateMachine.StateHolder.CurrentBleScanMode == (BleScanMode.Beacon | BleScanMode.Drager));
                // Beacons are heard before an alarm, and after it.
                Assert.Equal(BeaconTracking.On, StateMachine.StateHolder.CurrentBeaconTracking);
                await StateMachine.Manager.ChangeEmergencyState().RunEmergency();
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
                // Tracking must still be on after the cancel, not turned off by the alarm's end.
                Assert.Equal(BeaconTracking.On, StateMachine.StateHolder.CurrentBeaconTracking);

                Config.Application.IsValsafenButtonControlEnabled = true;
                // Sending then loading round-trips the button control flag through the portal; the
                // loaded value is what turns button scanning on.
                Assert.True(await Ioc.Resolve<ISettingsProxy>().SendSettings());
                Assert.True(await Ioc.Resolve<ISettingsProxy>().LoadSettings());
                Assert.True(StateMachine.Manager.ChangeScanMode().IsButtonScanEnabled);
            }
            finally
            {
                // Scanning and tracking are stopped so the stored modes do not carry into the next
                // test.
                StateMachine.Manager.ChangeScanMode().DisableScanMode();
                StateMachine.Manager.ChangeBeaconTrackingStatus().StopTracking();
            }
        }

        [Fact]
        public async Task The_portal_hears_that_the_app_has_started()
        {
            await _app.RegisterUser();
            var app = await start();

            await Global.Until(() => app.IsAppStartSent);
        }

        [Fact]
        public async Task Lifecheck_countdown_shows_in_the_status_notification()
        {
            await _app.RegisterUser();
            await start();
            // Active notifications are read from the NotificationManager to see what the status
            // bar shows.
            var shade = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);

            await StateMachine.Manager.ChangeLifecheckState().RunLifecheck(TimeSpan.FromMinutes(15));

            // Only the text before the first '{' placeholder is matched, since the rest is the
            // formatted countdown.
            await Global.Until(() => shade.GetActiveNotifications().Any(n => n.Notification.Text?.StartsWith(Common.Properties.Resources.LifecheckIsRunning.Split('{')[0]) == true));
            // Canceling ends the lifecheck so its notification does not remain for later tests.
            await StateMachine.Manager.ChangeLifecheckState().CancelEvent();
        }

        [Fact]
        public async Task Headset_plugged_in_or_saved_bluetooth_headset_connected_is_the_audio_device_in_use()
        {
            await _app.RegisterUser();
            await start();
            Config.Application.IsAudioDeviceHandlerEnabled = true;
            var audio = Ioc.Resolve<IAudioDeviceManager>();
            // Saving then disconnecting leaves the headset stored but not connected, so only the
            // broadcasts below can connect it.
            audio.SaveAndConnectDevice(new AudioDeviceData { Id = "00:11:22:33:44:55", Name = "Headset" }, Common.Enums.AudioDeviceType.Headset);
            audio.DisconnectDevice(audio.ConnectedDevice);
            var context = Android.App.Application.Context;

            // A state extra of 1 in the headset-plug broadcast means a headset was plugged in.
            context.SendBroadcast(new Intent(Intent.ActionHeadsetPlug).PutExtra("state", 1));
            await Global.Until(() => audio.IsWiredHeadset);

            // States 2 and 1 are the Bluetooth profile's connected and connecting; the device
            // address matches the saved headset.
            context.SendBroadcast(new Intent(BluetoothHeadset.ActionConnectionStateChanged).PutExtra(BluetoothHeadset.ExtraState, 2)
                .PutExtra(BluetoothHeadset.ExtraPreviousState, 1).PutExtra(BluetoothDevice.ExtraDevice, "00:11:22:33:44:55"));
            await Global.Until(() => audio.IsWirelessHeadset);
        }

        [Fact]
        public async Task Every_screen_ConfigCommonUi_pairs_builds_with_the_app_resources()
        {
            await _app.RegisterUser();
            await start();
            // Reflection reads ViewFactory's private static _viewTypes map from view model to view
            // type; it must remain a non-public static field with that name, or GetField returns
            // null.
            var pairs = (IDictionary<Type, Type>)typeof(ViewFactory).GetField("_viewTypes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var failed = new List<string>();

            // MenuView, which App builds, wants its navigation page at once.
            await Device.InvokeOnMainThreadAsync(() =>
            {
                // Each view model is built into its page on the main thread; a failure is recorded
                // and the loop goes on, so one assert lists every broken screen.
                foreach (var viewModel in pairs.Where(p => p.Value != typeof(MenuView)).Select(p => p.Key).ToList())
                {
                    try
                    {
                        ViewFactory.CreatePage(viewModel);
                    }
                    catch (Exception e)
                    {
                        // GetBaseException gives the innermost exception, whose message names the
                        // actual cause rather than a wrapping one.
                        failed.Add(pairs[viewModel].Name + ": " + e.GetBaseException().Message);
                    }
                }
            });
            Assert.True(failed.Count == 0, string.Join("\n", failed));
        }

        [Fact]
        public async Task Alarm_view_only_account_gets_the_alarm_menu_over_the_alarm_list_and_the_simple_settings()
        {
            // By the test's name, this account may only view alarms.
            await _app.RegisterUser(new UserDto { FirstName = "Eva", LastName = "Huber", Organization = "Leitstelle Süd", PhoneNumber = "+4366400000001" });
            var app = await start();

            var root = Assert.IsType<FlyoutPage>(app.MainPage);
            var menu = Assert.IsType<AlarmMenuView>(root.Flyout);
            await Global.Until(() => ((NavigationPage)root.Detail).CurrentPage is AlarmsView);

            // Its settings are those of the simple hub.
            menu.Descendants().OfType<Button>().Single(b => b.Text == Common.Properties.Resources.SettingsTitle).SendClicked();
            // The simple settings view, not the full one, must be the page pushed by that button.
            await Global.Until(() => ((NavigationPage)root.Detail).CurrentPage is SimpleSettingsView);
        }
    }
}
