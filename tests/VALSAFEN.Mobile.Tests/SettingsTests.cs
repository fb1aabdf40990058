/*
 * Checks the settings screens' view models end to end. InitializeAsync adds the view model types,
 * a NavigationService over a NavigationPage and two recorder observers to the app's builder, then
 * starts the app and registers a user. Tests set a view model's index, flag or command, then
 * inspect Config.Application, the state machine, the recorded observer calls or the navigation
 * stack. For values meant for the portal, a test waits until the stub server has answered a
 * settings PUT. It then changes the value locally and reloads through serverCopy, so a match
 * proves the portal kept it. Page tests set Xamarin.Forms Application.Current before ViewFactory
 * builds a page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Autofac;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.UI;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.UI.ViewsXaml;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using VALSAFEN.Mobile.Droid;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Forms.Services;
using XLabs.Platform.Services;
using Xunit;
using Application = Android.App.Application;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The settings screens' view models in the app's container against stubs/Server, with a
    /// registered user: what a setting changes and how it reaches the server.
    /// </summary>
    [Collection("Global")]
    public class SettingsTests : IAsyncLifetime
    {
        /// <summary>
        /// The stub server's answer line for an accepted settings upload, which tests look for in
        /// _app.Answered.
        /// </summary>
        private const string _SettingsSent = "PUT /portal/api/settings 200";
        /// <summary>
        /// Resolving these observer interfaces yields recorders, so tests can read which methods
        /// the view models called on them.
        /// </summary>
        private readonly IStatusObserver _statusObserver = Recorder.Create<IStatusObserver>();
        private readonly ILifecheckDisconnectObserver _disconnectObserver = Recorder.Create<ILifecheckDisconnectObserver>();
        /// <summary>
        /// Every navigation the view models do lands on this page's stack, which starts with an
        /// empty ContentPage. Tests read CurrentPage and NavigationStack from it.
        /// </summary>
        private readonly NavigationPage _navigation = new NavigationPage(new ContentPage());
        private Global _app;

        public async Task InitializeAsync()
        {
            // The callback adds registrations to the app's builder, so resolving a view model
            // supplies the recorders and the navigation service defined above.
            _app = await Global.StartApp(b =>
            {
                foreach (var viewModel in new[] { typeof(SettingsViewModel), typeof(LifecheckSettingsViewModel), typeof(MandownSettingsViewModel),
                    typeof(MandownRestPositionViewModel), typeof(LocationSettingsViewModel), typeof(SoundPickerViewModel), typeof(SoundSettingsViewModel),
                    typeof(AlarmSettingsViewModel), typeof(DeviceSettingsViewModel), typeof(ConnectivityViewModel), typeof(XCoverSettingsViewModel),
                    typeof(ConfigurationViewModel), typeof(AudioDeviceViewModel), typeof(DragerPacSettingsViewModel) })
                {
                    b.RegisterType(viewModel);
                }

                b.RegisterInstance(_statusObserver);
                b.RegisterInstance<INavigationService>(new NavigationService(_navigation.Navigation));
                b.RegisterInstance(_disconnectObserver);
            });
            await _app.RegisterUser();
        }

        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        /// <summary>
        /// The portal's copy of the settings, loaded over the local ones.
        /// </summary>
        private static async Task<IApplicationSettings> serverCopy()
        {
            // LoadSettings writes the portal's values over the local ones, and the object returned
            // is the shared Config.Application itself, now holding the server copy.
            Assert.True(await Ioc.Resolve<ISettingsProxy>().LoadSettings());
            return Config.Application;
        }

        /// <summary>
        /// The position of the option with the given value in a picker's list, or -1 if there is
        /// none, as FindIndex returns. Tests set index properties with it instead of hard-coding
        /// positions.
        /// </summary>
        private static int indexOf<T>(List<KeyValuePair<string, T>> options, T value) => options.FindIndex(o => Equals(o.Value, value));

        [Fact]
        public async Task Hub_opens_each_settings_screen_and_the_sound_screen_the_emergency_sound_picker()
        {
            // Each hub command is paired with the view model of the screen it must open.
            var screens = new Dictionary<Func<SettingsViewModel, System.Windows.Input.ICommand>, Type>
            {
                [h => h.ProfileCommand] = typeof(ProfileViewModel), [h => h.LocationTrackingCommand] = typeof(LocationSettingsViewModel),
                [h => h.MandownCommand] = typeof(MandownSettingsViewModel), [h => h.LifecheckCommand] = typeof(LifecheckSettingsViewModel),
                [h => h.SoundsCommand] = typeof(SoundSettingsViewModel), [h => h.ConnectivityCommand] = typeof(ConnectivityViewModel),
                [h => h.DragerCommand] = typeof(DragerPacSettingsViewModel), [h => h.AlarmSettingsCommand] = typeof(AlarmSettingsViewModel),
                [h => h.AudioDeviceCommand] = typeof(AudioDeviceViewModel), [h => h.DeviceSettingsCommand] = typeof(DeviceSettingsViewModel),
                [h => h.RemoteButtonScanCommand] = typeof(RemoteButtonScanViewModel), [h => h.FunctionTestCommand] = typeof(FunctionTestViewModel),
            };
            // ViewFactory.Register is generic, so reflection builds Register<ContentPage, T> for
            // each view model, giving every screen a plain page. The sound picker is added because
            // the sound screen opens it.
            foreach (var viewModel in screens.Values.Append(typeof(SoundPickerViewModel)))
            {
                typeof(ViewFactory).GetMethod(nameof(ViewFactory.Register)).MakeGenericMethod(typeof(ContentPage), viewModel).Invoke(null, null);
            }

            var hub = Ioc.Resolve<SettingsViewModel>();
            foreach (var screen in screens)
            {
                // The commands run one after another on the same hub, and each waits for its
                // screen to be on top. The pages stay stacked, which is why the sound screen can
                // be found afterwards.
                screen.Key(hub).Execute(null);
                await Global.Until(() => screen.Value.IsInstanceOfType(_navigation.CurrentPage.BindingContext));
            }

            ((SoundSettingsViewModel)_navigation.Navigation.NavigationStack.Single(p => p.BindingContext is SoundSettingsViewModel).BindingContext).EmergencySoundCommand.Execute(null);
            // The picker opened from the sound screen must offer the ringtone service's emergency
            // sounds.
            await Global.Until(() => _navigation.CurrentPage.BindingContext is SoundPickerViewModel);
            Assert.Equal(Ioc.Resolve<IRingtoneService>().EmergencySounds, ((SoundPickerViewModel)_navigation.CurrentPage.BindingContext).Sounds);
        }

        [Fact]
        public async Task Lifecheck_duration_is_what_the_next_disconnect_lifecheck_runs_and_is_sent_at_once()
        {
            var viewModel = Ioc.Resolve<LifecheckSettingsViewModel>();

            // Choosing the 60 option must reach the state machine's disconnect lifecheck at once,
            // without leaving the screen, and trigger an upload.
            viewModel.LifecheckDurationIndex = indexOf(viewModel.LifecheckDurationOptions, 60);

            Assert.Equal(60, StateMachine.Manager.ChangeLifecheckDisconnectMode().LifecheckOnDisconnectionInterval);
            await Global.Until(() => _app.Answered.Contains(_SettingsSent));
            // The local value is changed to 15 before reloading, so reading 60 back proves it came
            // from the portal.
            Config.Application.LifecheckOnDisconnectionInterval = 15;
            Assert.Equal(60, (await serverCopy()).LifecheckOnDisconnectionInterval);
        }

        [Fact]
        public async Task Lifecheck_duration_picker_shows_its_title_and_is_enabled_only_while_the_disconnect_lifecheck_is_on()
        {
            StateMachine.Manager.ChangePackageModeState().To(PackageMode.Connected, false);
            // Application.Current gets a fresh App before ViewFactory builds the page from the
            // view model and view types.
            Xamarin.Forms.Application.Current = new App();
            var page = ViewFactory.CreatePage<LifecheckSettingsViewModel, VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings.LifecheckSettingsView>();
            // The picker is found by the name it has in the view.
            var picker = page.FindByName<LabelPickerEx>("_labelPickerEx").PickerControl;

            Assert.Equal(VALSAFEN.Mobile.Common.Properties.Resources.LifecheckDuration, picker.Title);
            // With the disconnect lifecheck off the picker starts disabled. Switching the view
            // model flag must enable it, and Until allows for the change arriving later.
            Assert.False(picker.IsEnabled);
            ((LifecheckSettingsViewModel)page.BindingContext).IsLifecheckOnDisconnection = true;
            await Global.Until(() => picker.IsEnabled);
        }

        [Fact]
        public void Disconnect_lifecheck_waits_for_a_lost_network_while_charging_only_if_chosen()
        {
            var viewModel = Ioc.Resolve<LifecheckSettingsViewModel>();
            // A lost network, an inactive app and a charger are set up, so whether the observer
            // runs depends only on the in-charger choice.
            StateMachine.Manager.ChangeNetworkState().To(NetworkState.Disconnected, false);
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Inactive, false);
            StateMachine.Manager.ChangeChargingState().To(ChargingState.On, false);

            viewModel.IsLifecheckOnDisconnection = true;
            // Right after switching on, the observer's last recorded call must be Run. Turning the
            // in-charger choice off must then end with Stop.
            var whileChosen = Recorder.Calls(_disconnectObserver).Last().Method;
            viewModel.IsLifecheckOnDisconnectionActiveInCharger = false;

            Assert.Equal(nameof(IObserver.Run), whileChosen);
            Assert.Equal(nameof(IObserver.Stop), Recorder.Calls(_disconnectObserver).Last().Method);
            // Only the in-charger choice was turned off, so the disconnect lifecheck itself stays
            // on.
            Assert.True(Config.Application.IsLifecheckOnDisconnection);
        }

        [Fact]
        public async Task Man_down_timeouts_set_the_pre_alarm_countdown_and_reach_the_server_when_the_screen_is_left()
        {
            var viewModel = Ioc.Resolve<MandownSettingsViewModel>();
            var ticks = new List<int>();
            Action<int> onTick = ticks.Add;
            // The listener records each countdown tick, and the first tick must equal the chosen
            // 30 s pre-alarm.
            StateMachine.Manager.AddListener(StateKind.MandownCountdownTick, onTick);

            viewModel.MandownTimeoutIndex = indexOf(viewModel.MandownTimeoutOptions, 120);
            viewModel.PreMandownTimeoutIndex = indexOf(viewModel.PreMandownTimeoutOptions, 30);
            // The pre-alarm is started only to read its first tick and is cancelled right away.
            StateMachine.Manager.ChangeMandownState().RunPreAlarm();
            await StateMachine.Manager.ChangeMandownState().CancelEvent();
            // Leaving the screen is what sends the timeouts.
            viewModel.OnViewDisappearing();

            Assert.Equal(30, ticks.First());
            await Global.Until(() => _app.Answered.Contains(_SettingsSent));
            // The local 15 is overwritten by the reload, so reading 120 proves the portal kept the
            // value.
            Config.Application.MandownTimeoutIntervalSeconds = 15;
            Assert.Equal(120, (await serverCopy()).MandownTimeoutIntervalSeconds);
        }

        [Fact]
        public void Movement_slider_sets_how_much_movement_still_counts_as_lying_still_also_from_the_portals_zero()
        {
            // The stored value starts at 0, as the portal may send it, and the slider must still
            // set a value from its own position.
            Config.Application.MaxNoiseValue = 0;
            Xamarin.Forms.Application.Current = new App();
            var slider = ViewFactory.CreatePage<MandownSettingsViewModel, MandownSettingsView>().FindByName<NoiseSlider>("noiseSliderEx");

            // Slider position 4 must be stored as a noise value of 7.
            slider.Value = 4;

            Assert.Equal(7, Config.Application.MaxNoiseValue);
        }

        [Fact]
        public async Task Rest_position_screen_shows_where_the_phone_lies_and_calibrates_it_there_only_while_it_lies_still()
        {
            // Accelerometer readings are fed through the sensor manager. The finally puts back a
            // flat phone at standard gravity so no later test sees a tilt.
            var sensors = (SensorManager)Application.Context.GetSystemService(Context.SensorService);
            Config.Application.IsRestPositionEnabled = true;
            Xamarin.Forms.Application.Current = new App();
            var page = ViewFactory.CreatePage<MandownRestPositionViewModel, MandownRestPositionView>();
            var viewModel = (MandownRestPositionViewModel)page.BindingContext;
            // The position view is the only DevicePositionView in the grid inside the page's
            // scroll view.
            var view = ((Grid)((ScrollView)page.Content).Content).Children.OfType<DevicePositionView>().Single();
            // The page is sent Appearing as if it were shown, and the finally sends Disappearing
            // to end that.
            page.SendAppearing();
            try
            {
                // The vector (4, 3, 12) has magnitude √(16 + 9 + 144) = 13, well above gravity's
                // 9.81. The phone is not lying still, so calibrating here must not take.
                sensors.SetAcceleration(4, 3, 12);
                await Global.Until(() => view.Position.AccelerometerZ == 12);
                viewModel.CalibrateAccelerometerCommand.Execute(null);
                Assert.False(Config.Application.IsCalibrated);

                // Laid in its cradle, tilted back by 45°.
                sensors.SetAcceleration(0, 6.94f, 6.94f);
                // The vector (0, 6.94, 6.94) has magnitude √(2 × 48.2) ≈ 9.81, which is gravity
                // alone split evenly between y and z. It is not yet the rest position, but after
                // calibrating here it becomes one.
                await Global.Until(() => view.Position.AccelerometerZ == 6.94f);
                Assert.False(view.IsRestPosition);
                viewModel.CalibrateAccelerometerCommand.Execute(null);
                await Global.Until(() => view.IsRestPosition);
                // The flag holds the calibrated reading, and the rest tilt's roll is 45 to one
                // decimal place.
                Assert.Equal((0d, 6.94f, 6.94f), (view.FlagX, (float)view.FlagY, (float)view.FlagZ));
                Assert.Equal(45, view.RestTilt.Roll, 1);

                // Lying flat at standard gravity leaves the rest position. Resetting then clears
                // RestPosition and brings the flag back to zero.
                sensors.SetAcceleration(0, 0, SensorManager.StandardGravity);
                await Global.Until(() => !view.IsRestPosition && view.Position.AccelerometerZ == SensorManager.StandardGravity);
                viewModel.ResetAccelerometerCalibrationCommand.Execute(null);
                Assert.Null(Config.Application.RestPosition);
                await Global.Until(() => view.FlagZ == 0);
            }
            finally
            {
                sensors.SetAcceleration(0, 0, SensorManager.StandardGravity);
                page.SendDisappearing();
            }
        }

        [Fact]
        public async Task Location_interval_and_beacon_mode_are_stored_and_sent_when_the_screen_is_left()
        {
            var viewModel = Ioc.Resolve<LocationSettingsViewModel>();

            // 300 s and room mode are chosen, and leaving the screen sends both.
            viewModel.LocationUpdateTimeIndex = indexOf(viewModel.LocationUpdateOptions, 300);
            viewModel.BeaconModeOptionIndex = indexOf(viewModel.BeaconModeOptions, BeaconMode.Room);
            viewModel.OnViewDisappearing();

            // The interval is stored locally as well as sent.
            Assert.Equal(300, Config.Application.LocationUpdateIntervalSeconds);
            await Global.Until(() => _app.Answered.Contains(_SettingsSent));
            // The local value is set to 10 before the reload, so reading 300 back comes from the
            // portal copy.
            Config.Application.LocationUpdateIntervalSeconds = 10;
            var server = await serverCopy();
            Assert.Equal(300, server.LocationUpdateIntervalSeconds);
            Assert.Equal(BeaconMode.Room, server.BeaconModeOption);
        }

        [Fact]
        public async Task Index_off_the_picker_and_a_sound_that_is_none_of_the_list_are_refused()
        {
            var location = Ioc.Resolve<LocationSettingsViewModel>();
            var picker = Ioc.Resolve<SoundPickerViewModel>();
            picker.Init(Ioc.Resolve<IEmergencyRingtoneSettingsService>());

            // Both indexes just off the list, -1 and Count, must be refused, leaving the interval
            // at 60.
            location.LocationUpdateTimeIndex = -1;
            location.LocationUpdateTimeIndex = location.LocationUpdateOptions.Count;
            // A name that is not in the list must leave the emergency sound id at 0.
            picker.SelectedSound = "no such sound";
            location.OnViewDisappearing();
            picker.OnViewDisappearing();

            Assert.Equal(60, Config.Application.LocationUpdateIntervalSeconds);
            Assert.Equal(0, Config.Application.EmergencySoundId);
            // A listed sound is taken. The last one stores id Count - 1, its position in the list,
            // and becomes the ringtone service's emergency sound.
            picker.SelectedSound = picker.Sounds.Last();
            Assert.Equal(picker.Sounds.Count() - 1, Config.Application.EmergencySoundId);
            Assert.Equal(picker.Sounds.Last(), Ioc.Resolve<IRingtoneService>().EmergencySound);
            // Nothing valid was chosen before either screen was left, so no settings upload may
            // appear.
            Assert.DoesNotContain(_SettingsSent, _app.Answered);
        }

        [Fact]
        public async Task Contacts_keep_only_their_chosen_kind_for_the_alarm_calls()
        {
            var viewModel = Ioc.Resolve<SoundSettingsViewModel>();
            // Appearing loads the contacts. The first contact feeds Skype1 and PhoneNumber1.
            viewModel.OnViewAppearing();
            var first = viewModel.Contacts[0];

            // With Skype chosen, the trimmed Skype name is stored, and the phone number is not
            // stored even though it was typed.
            first.ContactType = ContactType.Skype;
            first.Skype = " anna.berg ";
            first.PhoneNumber = "+4915100000009";
            Assert.Equal("anna.berg", Config.Application.Skype1);
            Assert.Null(Config.Application.PhoneNumber1);
            // Switching the kind to GSM stores the number and clears Skype. Enabling calls and
            // leaving the screen sends the change.
            first.ContactType = ContactType.GSMNumber;
            viewModel.IsCallingEnabled = true;
            viewModel.OnViewDisappearing();

            Assert.Equal("+4915100000009", Config.Application.PhoneNumber1);
            Assert.Null(Config.Application.Skype1);
            await Global.Until(() => _app.Answered.Contains(_SettingsSent));
            // The number is cleared locally, so the reload must bring it back from the portal.
            Config.Application.PhoneNumber1 = null;
            Assert.Equal("+4915100000009", (await serverCopy()).PhoneNumber1);
        }

        [Fact]
        public async Task Autostart_switched_off_keeps_the_app_from_starting_at_boot()
        {
            var viewModel = Ioc.Resolve<DeviceSettingsViewModel>();
            var started = new List<Activity>();
            ((Application)Application.Context).RegisterActivityLifecycleCallbacks(new Started(started));

            viewModel.IsAutostartEnabled = false;
            // The boot broadcast is sent once with autostart off and once with it on, and only the
            // second may start the app.
            Application.Context.SendBroadcast(new Intent("android.intent.action.BOOT_COMPLETED"));
            viewModel.IsAutostartEnabled = true;
            Application.Context.SendBroadcast(new Intent("android.intent.action.BOOT_COMPLETED"));

            await Global.Until(() => started.OfType<MainActivity>().Any());
            // A single SplashScreen shows that only one of the two broadcasts led to a start.
            Assert.Single(started.OfType<SplashScreen>());
            // Started at boot, the app stays in the background.
            new Instrumentation().WaitForIdleSync();
            Assert.False(MainActivity.IsActive);
        }

        [Fact]
        public async Task Package_mode_and_heartbeat_interval_go_to_the_status_job_but_the_test_package_stays()
        {
            var viewModel = Ioc.Resolve<ConnectivityViewModel>();

            // A 600 s interval, the first inactivity timeout option and Normal mode are chosen,
            // and Normal must reach the state machine.
            viewModel.PackageModeIntervalIndex = indexOf(viewModel.PackageModeIntervalOptions, 600);
            viewModel.SelectedActiveTimeoutIndex = 0;
            viewModel.PackageModeOptionIndex = indexOf(viewModel.PackageModeOptions, PackageMode.Normal);
            Assert.Equal(PackageMode.Normal, StateMachine.StateHolder.CurrentPackageMode);
            // Once the package is in Test mode, choosing Connected must leave it in Test.
            StateMachine.Manager.ChangePackageModeState().To(PackageMode.Test);
            viewModel.PackageModeOptionIndex = indexOf(viewModel.PackageModeOptions, PackageMode.Connected);

            Assert.Equal(PackageMode.Test, StateMachine.StateHolder.CurrentPackageMode);
            Assert.Equal(600, Config.Application.PackageModeUpdateIntervalSeconds);
            // The new interval restarts the status job, which shows up as a Restart call on the
            // recorder.
            Assert.Contains(Recorder.Calls(_statusObserver), c => c.Method == nameof(IStatusObserver.Restart));
            // The first timeout option is expected to switch the inactive interval mode off.
            Assert.Equal(InactiveIntervalMode.Off, StateMachine.StateHolder.CurrentInactiveIntervalMode);
            viewModel.OnViewDisappearing();
            await Global.Until(() => _app.Answered.Contains(_SettingsSent));
        }

        [Fact]
        public async Task Alarm_tones_picked_and_switched_off_are_what_the_ringtones_use_and_reach_the_server()
        {
            var viewModel = Ioc.Resolve<AlarmSettingsViewModel>();
            var picker = Ioc.Resolve<SoundPickerViewModel>();
            // The picker is set up for the new-alarm tone. Picking the last sound and leaving the
            // picker sends the first upload.
            picker.Init(Ioc.Resolve<INewAlarmRingtoneSettingsService>());

            picker.SelectedSound = picker.Sounds.Last();
            picker.OnViewDisappearing();
            await Global.Until(() => _app.Answered.Contains(_SettingsSent));
            // The alarm screen, opened afterwards, must show that tone. Switching the
            // changed-alarm tone off and leaving sends a second upload.
            viewModel.OnViewAppearing();
            viewModel.IsAlarmChangedToneEnabled = false;
            viewModel.OnViewDisappearing();

            Assert.Equal(picker.Sounds.Last(), viewModel.NewAlarmTone);
            Assert.Equal(picker.Sounds.Last(), Ioc.Resolve<IRingtoneService>().NewAlarmChangeSound);
            // Two accepted uploads show that each screen sent on its own.
            await Global.Until(() => _app.Answered.Count(a => a == _SettingsSent) == 2);
            // The tone is switched back on locally, so the reload must restore the portal's off.
            Config.Application.IsAlarmChangedToneEnabled = true;
            var server = await serverCopy();
            Assert.False(server.IsAlarmChangedToneEnabled);
            Assert.Equal(picker.Sounds.Count() - 1, server.NewAlarmNotificationSoundId);
        }

        [Fact]
        public void Forgotten_headset_is_no_longer_saved()
        {
            var viewModel = Ioc.Resolve<AudioDeviceViewModel>();
            // A headset is saved first so that forgetting it has something to remove.
            Ioc.Resolve<IAudioDeviceManager>().SaveAndConnectDevice(new AudioDeviceData { Id = "00:11", Name = "Headset" }, AudioDeviceType.Headset);
            Assert.True(viewModel.IsHeadsetSaved);

            // Forgetting must clear the saved flag, the stored headset names and the wireless
            // headset state.
            viewModel.ForgetCommand.Execute(AudioDeviceType.Headset);

            Assert.False(viewModel.IsHeadsetSaved);
            Assert.Empty(Config.Application.HeadsetNames);
            Assert.False(Ioc.Resolve<IAudioDeviceManager>().IsWirelessHeadset);
        }

        [Fact]
        public async Task Side_key_test_sends_a_test_emergency_only_for_a_key_switched_on()
        {
            var viewModel = Ioc.Resolve<XCoverSettingsViewModel>();
            // Only the emergency key is switched on. Both key tests run, yet exactly one event
            // POST may reach the server.
            viewModel.IsEmergencyButtonEnabled = true;

            viewModel.TestPttCommand.Execute(null);
            viewModel.TestEmergencyCommand.Execute(null);

            await Global.Until(() => _app.Answered.Contains("POST /portal/api/events 200"));
            Assert.Single(_app.Answered, a => a.StartsWith("POST /portal/api/events"));
            // The test emergency is sent as an event but must raise no alarm.
            Assert.Empty(await Ioc.Resolve<IAlarmProxy>().GetAlarms());
        }

        [Fact]
        public async Task Refresh_loads_the_configuration_the_portal_keeps()
        {
            // The portal gets 120, then the local value is set to 30. Reaching 120 again can only
            // come from the refresh loading the portal's copy.
            Config.Application.InactiveTimeout = 120;
            Assert.True(await Ioc.Resolve<ISettingsProxy>().SendSettings());
            Config.Application.InactiveTimeout = 30;

            Ioc.Resolve<ConfigurationViewModel>().RefreshCommand.Execute(null);

            await Global.Until(() => Config.Application.InactiveTimeout == 120);
        }

        [Fact]
        public async Task Drager_devices_are_on_for_the_members_of_an_organisation_that_has_them()
        {
            var hub = Ioc.Resolve<SettingsViewModel>();
            // Before the new user registers, the hub shows no Drager support.
            Assert.False(hub.IsDragerSupported);

            // This member's organisation is the one the test expects to have Drager devices.
            // Registering must switch support and the Drager state on.
            await _app.RegisterUser(new UserDto { FirstName = "Mia", LastName = "Lang", Organization = "Chemiepark West", PhoneNumber = "+4915100000011" });

            Assert.True(hub.IsDragerSupported);
            Assert.Equal(DragerState.On, StateMachine.StateHolder.CurrentDragerState);
        }

        [Fact]
        public async Task Tapped_Drager_PAC_is_paired_as_the_detector_the_app_watches()
        {
            var viewModel = Ioc.Resolve<DragerPacSettingsViewModel>();
            // A device view model is built by hand for one address, and selecting it is what
            // starts pairing.
            var device = new DragerDeviceViewModel { DragerDevice = new DragerDevice { Address = "C4:00:00:00:00:01" } };
            var pairing = new List<string>();
            // The handlers record the pairing events in the order they arrive.
            device.PairingStart += (s, e) => pairing.Add("start");
            device.PairingStop += (s, e) => pairing.Add("stop");
            device.IsSelected = true;

            await Global.Until(() => device.IsConnected);

            // Pairing starts and stops once, the address is stored, the detector is Connected and
            // the device cannot be paired again.
            Assert.Equal(new[] { "start", "stop" }, pairing);
            Assert.Equal("C4:00:00:00:00:01", Config.Application.DragerAddress);
            Assert.Equal(DragerPacState.Connected, StateMachine.StateHolder.CurrentDragerPacState);
            Assert.False(device.CanPair);
            // Appearing rebuilds the device list, which must show the paired device as connected.
            viewModel.OnViewAppearing();
            Assert.True(viewModel.Devices.Single().IsConnected);
            viewModel.OnViewDisappearing();
        }

        [Fact]
        public async Task Drager_screen_once_left_is_no_longer_refreshed_by_a_detector_alarm()
        {
            var viewModel = Ioc.Resolve<DragerPacSettingsViewModel>();
            var refreshed = 0;
            // Only IsViewEnabled changes are counted, since those are the refreshes a detector
            // alarm could cause.
            viewModel.PropertyChanged += (s, e) => refreshed += e.PropertyName == nameof(DragerViewModel.IsViewEnabled) ? 1 : 0;
            // The screen is opened and left before the alarm, so any refresh afterwards would come
            // from the screen still listening.
            viewModel.OnViewAppearing();
            viewModel.OnViewDisappearing();

            var detector = new DragerDevice { Address = "D8:00:00:00:00:04", State = DragerEventType.STATUS_ALARM_GAS };
            // A detector reporting a gas alarm starts a Drager event, which is then stopped.
            Assert.True(await StateMachine.Manager.ChangeDragerEventState().Start(detector));
            await StateMachine.Manager.ChangeDragerEventState().Stop(detector);

            // The left screen must not have been refreshed even once.
            Assert.Equal(0, refreshed);
        }

        /// <summary>
        /// Notes the activities the phone creates.
        /// </summary>
        private class Started : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            private readonly List<Activity> _started;

            public Started(List<Activity> started) => _started = started;

            /// <summary>
            /// Each created activity is added under a lock on the list.
            /// </summary>
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
            {
                lock (_started)
                {
                    _started.Add(activity);
                }
            }

            /// <summary>
            /// The other lifecycle events are ignored, since the autostart test counts only created
            /// activities.
            /// </summary>
            public void OnActivityDestroyed(Activity activity) { }
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityResumed(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
            public void OnActivityStarted(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
        }
    }
}
