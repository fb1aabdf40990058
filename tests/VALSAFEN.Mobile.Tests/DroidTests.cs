/*
 * Exercises the Android side directly: a test registers a receiver or builds a listener, changes
 * the system state through the Android classes (battery, GPS provider, phone and call state,
 * notifications, key presses), and waits for the app's answer. Tests that need only part of the
 * app build a container with Global.Init into _global, which Dispose releases; the others start
 * the whole app with Global.StartApp in an await using. Xamarin.Forms is initialised in the
 * constructor, which xUnit runs afresh for each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Telephony;
using Android.Views;
using Autofac;
using Plugin.Settings;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Droid;
using VALSAFEN.Mobile.Droid.Alert;
using VALSAFEN.Mobile.Droid.Helpers;
using VALSAFEN.Mobile.Droid.Receivers;
using VALSAFEN.Mobile.Droid.Services;
using Xunit;
using Application = Android.App.Application;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The Android part on the Android stand-in: broadcasts, receivers, timers and the confirmation answer.
    /// </summary>
    [Collection("Global")]
    public class DroidTests : IDisposable
    {
        private readonly Context _context = Application.Context;
        private Global _global;

        public DroidTests()
        {
            Xamarin.Forms.Forms.Init(_context, null);
        }

        /// <summary>
        /// Only set by tests that call Global.Init; the StartApp tests dispose their own app.
        /// </summary>
        public void Dispose() => _global?.Dispose();

        [Fact]
        public async Task Power_connected_broadcast_reaches_the_charging_receiver()
        {
            var connected = new TaskCompletionSource<bool>();
            // The handler is kept in a variable so finally can detach it, along with the receiver
            // registration.
            EventHandler onConnected = (s, e) => connected.TrySetResult(true);
            DroidChargingReceiver.OnPowerConnected += onConnected;
            _context.RegisterReceiver(DroidChargingReceiver.Instance, new IntentFilter(Intent.ActionPowerConnected));
            var battery = (BatteryManager)_context.GetSystemService(Context.BatteryService);
            try
            {
                // Plugging in AC at level 80 sends the power-connected broadcast; finally restores
                // level 100, unplugged.
                battery.SetState(80, BatteryPlugged.Ac);

                Assert.True(await connected.Task.WaitAsync(Global.Wait));
            }
            finally
            {
                DroidChargingReceiver.OnPowerConnected -= onConnected;
                _context.UnregisterReceiver(DroidChargingReceiver.Instance);
                battery.SetState(100, BatteryPlugged.None);
            }
        }

        [Fact]
        public async Task Gps_switched_off_while_idle_moves_the_application_mode_to_alert()
        {
            _global = Global.Init(Global.StateMachineWithoutObservers);
            // GPS behaviour Location and mode Idle are set before the listener is added, so the
            // first mode change it sees comes from the GPS switch.
            StateMachine.Manager.ChangeApplicationModeGpsBehaviorState().To(ApplicationModeGpsBehavior.Location, false);
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Idle, false);
            var mode = new TaskCompletionSource<ApplicationMode>();
            Action<ApplicationMode> onMode = m => mode.TrySetResult(m);
            StateMachine.Manager.AddListener(StateKind.ApplicationMode, onMode);
            _context.RegisterReceiver(DroidGpsStateReceiver.Instance, new IntentFilter(LocationManager.ProvidersChangedAction));
            var locationManager = (LocationManager)_context.GetSystemService(Context.LocationService);
            try
            {
                // Switching the GPS provider off sends ProvidersChangedAction to the registered
                // receiver.
                locationManager.SetTestProviderEnabled(LocationManager.GpsProvider, false);

                Assert.Equal(ApplicationMode.Alert, await mode.Task.WaitAsync(Global.Wait));
                Assert.False(DroidGpsStateReceiver.Instance.IsSystemGpsProviderEnabled);
            }
            finally
            {
                StateMachine.Manager.RemoveListener(StateKind.ApplicationMode, onMode);
                locationManager.SetTestProviderEnabled(LocationManager.GpsProvider, true);
                await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => _context.UnregisterReceiver(DroidGpsStateReceiver.Instance));
            }
        }

        [Fact]
        public async Task Timer_service_fires_on_the_main_thread_until_stopped()
        {
            var timer = new DroidTimerService();
            var fired = 0;
            var offMain = false;
            var twice = new TaskCompletionSource<bool>();
            // Each tick records whether it ran off the main thread; the second tick stops the
            // timer from inside its own callback.
            timer.StartTimer(20, () =>
            {
                offMain |= Xamarin.Forms.Device.IsInvokeRequired;
                if (++fired == 2)
                {
                    timer.StopTimer();
                    twice.TrySetResult(true);
                }
            });

            Assert.True(await twice.Task.WaitAsync(Global.Wait));
            // A pause after stopping, so a third tick would show in fired.
            await Task.Delay(100);
            Assert.Equal(2, fired);
            Assert.False(offMain);
            // Stopped from within the callback, the timer reports not running.
            Assert.False(timer.IsRunning);
        }

        [Fact]
        public async Task Dialog_asked_for_before_the_last_one_showed_replaces_it()
        {
            var alerts = new DroidAlertTask();
            // Both requests run in one main-thread action, so the second comes before the first
            // has shown; the empty call after it lets the shown dialog reach the front.
            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
            {
                alerts.ShowAlertDialog("First", "OK");
                alerts.ShowAlertDialog("Second", "OK");
            });
            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => { });
            Assert.Equal("Second", ((AlertDialog)Dialog.Front).Message);

            alerts.CloseDialog();

            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => { });
            Assert.False(alerts.IsVisible);
            // After closing, the first dialog is not left behind.
            Assert.NotEqual("First", (Dialog.Front as AlertDialog)?.Message);
        }

        [Fact]
        public void Cellular_service_lost_and_regained_while_calling_is_on_tells_lost_then_reconnect()
        {
            _global = Global.Init(b =>
            {
                Global.StateMachineWithoutObservers(b);
                b.RegisterType<ApplicationSettings>().As<IApplicationSettings>().SingleInstance();
                b.RegisterInstance<INetworkStateListener>(NetworkStateListener.Instance);
            });
            // With calling enabled, OutOfService gives Lost, and InService afterwards gives
            // Reconnect rather than Online.
            Config.Application.IsCallingEnabled = true;
            var listener = new DroidPhoneStateListener();

            listener.OnServiceStateChanged(new ServiceState { State = PhoneState.OutOfService });
            Assert.Equal(NetworkState.Lost, StateMachine.StateHolder.CurrentNetworkState);
            listener.OnServiceStateChanged(new ServiceState { State = PhoneState.InService });
            Assert.Equal(NetworkState.Reconnect, StateMachine.StateHolder.CurrentNetworkState);
        }

        [Fact]
        public void Incoming_call_answered_and_hung_up_ends_no_outgoing_call()
        {
            _global = Global.Init(Global.StateMachineWithoutObservers);
            var listener = new DroidPhoneStateListener();
            var ended = 0;
            // The phone is idle: a call an earlier listener heard is over.
            listener.OnCallStateChanged(CallState.Idle, string.Empty);
            // Attached after the reset, so only the call below is counted.
            listener.OutcomingCallEnded += (s, e) => ended++;

            // Ringing, Offhook, Idle is an incoming call taken and ended; OutcomingCallEnded stays
            // silent for it.
            listener.OnCallStateChanged(CallState.Ringing, "+49 40 555 333");
            listener.OnCallStateChanged(CallState.Offhook, "+49 40 555 333");
            listener.OnCallStateChanged(CallState.Idle, "+49 40 555 333");

            Assert.Equal(0, ended);
        }

        [Fact]
        public async Task Accepting_the_confirmation_notification_sends_the_answer()
        {
            // Recorder as the auth service, so the Confirm call and its arguments can be read
            // back.
            var auth = Recorder.Create<IAuthService>();
            _global = Global.Init(b =>
            {
                b.RegisterType<ApplicationSettings>().As<IApplicationSettings>().SingleInstance();
                b.RegisterInstance(auth);
                b.RegisterType<DroidNotificationService>().As<INotificationService>().SingleInstance();
            });
            var notifications = (NotificationManager)_context.GetSystemService(Context.NotificationService);
            Ioc.Resolve<INotificationService>().ShowConfirmationNotification(new DialogData
            {
                Title = "Check", Message = "All right?", AcceptBtnCaption = "Yes", DeclineBtnCaption = "No", ConfirmationId = "confirmation-7"
            });
            // The notification is found by its fixed id, and its accept action by the caption
            // given as AcceptBtnCaption.
            var accept = notifications.GetActiveNotifications().Single(n => n.Id == DroidNotificationService.ConfirmationNotificationId)
                .Notification.Actions.Single(a => a.Title == "Yes");

            // Sending the action's intent is the user tapping Yes.
            accept.ActionIntent.Send();

            // The stored id is cleared once the answer is handled; Confirm is then expected
            // exactly once, with the ConfirmationId and Yes.
            await Global.Until(() => Config.Application.ConfirmationNotificationId == null);
            Assert.Equal(("Confirm", "confirmation-7", ConfirmationOption.Yes), Recorder.Calls(auth).Select(c => (c.Method, (string)c.Args[0], (ConfirmationOption)c.Args[1])).Single());
            Assert.Null(Config.Application.ConfirmationNotificationId);
            Assert.DoesNotContain(notifications.GetActiveNotifications(), n => n.Id == DroidNotificationService.ConfirmationNotificationId);
        }

        [Fact]
        public async Task Connection_check_finds_the_app_online_while_the_server_runs_and_offline_once_it_stopped()
        {
            await using var app = await Global.StartApp();
            var check = Ioc.Resolve<VALSAFEN.Mobile.Droid.Observers.IConnectionCheckObserver>();
            try
            {
                // Run starts the checks; after the server stops, Next triggers one more, which
                // finds the app offline.
                check.Run();
                await Global.Until(() => StateMachine.StateHolder.CurrentNetworkState == NetworkState.Online);

                await app.StopServer();
                check.Next();
                await Global.Until(() => StateMachine.StateHolder.CurrentNetworkState == NetworkState.Offline);
            }
            finally
            {
                // Stop in finally, so no checks keep running into later tests.
                check.Stop();
            }
        }

        [Fact]
        public async Task Connection_check_of_a_server_that_takes_the_connection_and_never_answers_finds_it_unreachable()
        {
            // Port 0 picks a free port; the started listener takes connections into its backlog,
            // but nothing reads or answers them.
            var stalled = new TcpListener(IPAddress.Loopback, 0);
            stalled.Start();
            var hosts = Path.GetTempFileName();
            File.WriteAllText(hosts, $"http://127.0.0.1:{((IPEndPoint)stalled.LocalEndpoint).Port} www.google.com");
            var before = Environment.GetEnvironmentVariable("ANDROID_HOSTS");
            Environment.SetEnvironmentVariable("ANDROID_HOSTS", hosts);
            try
            {
                // WaitAsync bounds the wait: a check that hangs fails with TimeoutException
                // instead of blocking, so IsReachable must return false by itself.
                Assert.False(await new ConnectionChecker().IsReachable(false).WaitAsync(Global.Wait));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ANDROID_HOSTS", before);
                stalled.Stop();
                File.Delete(hosts);
            }
        }

        [Fact]
        public async Task Tapped_confirmation_notification_opens_the_app_which_asks_its_question()
        {
            var dialogs = Recorder.Create<IDialogService>();
            await using var app = await Global.StartApp(b => b.RegisterInstance(dialogs));
            var question = new DialogData { Title = "Check", Message = "All right?", AcceptBtnCaption = "Yes", DeclineBtnCaption = "No" };

            // Sending the tap intent opens the app, which passes the same data to
            // ShowConformationNotificationDialog.
            ConfirmationIntentHelper.GetTapIntent(_context, question).Send();

            await Global.Until(() => Recorder.Calls(dialogs).Any(c => c.Method == nameof(IDialogService.ShowConformationNotificationDialog)));
            var asked = (DialogData)Recorder.Calls(dialogs).Single(c => c.Method == nameof(IDialogService.ShowConformationNotificationDialog)).Args[0];
            Assert.Equal(("Check", "All right?", "Yes", "No"), (asked.Title, asked.Message, asked.AcceptBtnCaption, asked.DeclineBtnCaption));
        }

        [Fact]
        public async Task Red_key_held_down_on_the_main_screen_raises_an_emergency()
        {
            await using var app = await Global.StartApp();
            await app.RegisterUser();
            try
            {
                // Active mode and a running MainActivity are set up before the key; only Down is
                // sent here.
                StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Active, false);
                _context.StartActivity(new Intent(_context, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask));

                new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Down, MainActivity.RedKey));

                // The long press completes by itself on the third timer tick, while the key is held.
                await Global.Until(() => EventHelper.IsEmergencyFired);
                new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Up, MainActivity.RedKey));
                Assert.Equal(nameof(EventKind.Emergency), (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().Description);
                // Releasing the key clears the red-key flag kept in the settings.
                Assert.False(new EventSettings(CrossSettings.Current).IsRedKeyPressed);
            }
            finally
            {
                // The emergency is cancelled in finally, so it does not stay open in the shared
                // state machine.
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public async Task Red_key_pressed_on_the_main_screen_stops_a_fired_man_down_alarm()
        {
            await using var app = await Global.StartApp();
            await app.RegisterUser();
            try
            {
                // RunMandown gives true once the man down alarm is fired.
                Assert.True(await StateMachine.Manager.ChangeMandownState().RunMandown());
                _context.StartActivity(new Intent(_context, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask));

                // Down then Up: a short press.
                new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Down, MainActivity.RedKey));
                new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Up, MainActivity.RedKey));

                // The alarm ends on the phone before its cancel is sent.
                await Global.Until(async () => (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().State == "Canceled");
                // No event is left fired on the phone.
                Assert.False(EventHelper.IsFired);
            }
            finally
            {
                await StateMachine.Manager.ChangeMandownState().CancelEvent();
            }
        }
    }
}
