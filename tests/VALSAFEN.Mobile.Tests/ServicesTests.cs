/*
 * Drives the app's services end to end with a registered user. Tests go through the state
 * machine's managers and the observers and proxies resolved from Ioc. They check what reached
 * stubs/Server through IAlarmProxy, Config flags and _app.Answered, the list of the stub server's
 * replies. Some tests change dependencies in place: a Recorder object is registered as the status
 * proxy with Ioc.Update, and private fields of TelegramLogger and EventService are reached by
 * reflection. Tests that cut the server off with serverUnreachable put the resolver URL and the
 * registered country back before the step that must get through. Asynchronous effects are awaited
 * with Global.Until.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Autofac;
using Autofac.Core;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The services behind the jobs, in the app's container against stubs/Server, with a registered user.
    /// </summary>
    [Collection("Global")]
    public class ServicesTests : IAsyncLifetime
    {
        private Global _app;
        /// <summary>
        /// The country returned by registration. serverUnreachable copies it with a closed URL, and
        /// tests write it back to Config.Account.SelectedCountry once the server should be
        /// reachable again.
        /// </summary>
        private CountryDto _country;

        public async Task InitializeAsync()
        {
            _app = await Global.StartApp();
            _country = await _app.RegisterUser();
        }

        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        [Fact]
        public void Every_service_ConfigCommon_ConfigCommonUi_and_ConfigDroid_register_resolves()
        {
            var failed = new List<string>();
            // Every typed service of every registration is resolved once, since Distinct drops
            // services shared by several registrations. Failures are collected rather than thrown,
            // so one run lists every broken registration.
            foreach (var service in _app.Container.ComponentRegistry.Registrations.SelectMany(r => r.Services).OfType<TypedService>().Distinct())
            {
                try
                {
                    // A null result counts as a failure too, and for an exception GetBaseException
                    // reports the innermost one in the chain.
                    if (_app.Container.ResolveService(service) == null)
                    {
                        failed.Add(service.Description);
                    }
                }
                catch (Exception e)
                {
                    failed.Add(service.Description + ": " + e.GetBaseException().Message);
                }
            }

            Assert.True(failed.Count == 0, string.Join("\n", failed));
            // The listener interface must resolve to the static Instance, so code that uses the
            // singleton directly and code that uses the container see the same object.
            Assert.Same(VALSAFEN.Mobile.Common.Service.NetworkStateListener.Instance, Ioc.Resolve<INetworkStateListener>());
        }

        [Fact]
        public void Battery_below_ten_percent_sends_the_low_battery_status_again_only_once_charged_above_fifteen()
        {
            var battery = (BatteryManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.BatteryService);
            // The recorder replaces the status proxy, keeping every status the event observer
            // sends along with its arguments.
            var statuses = Recorder.Create<IStatusProxy>();
            Ioc.Update(c => c.Register<IStatusProxy>(statuses));
            var observer = Ioc.Resolve<IEventObserver>();
            try
            {
                // The levels trace the rule in the test's name. 50 sends nothing. 8 drops below
                // ten and sends. 9 and 12 send nothing because the level has not risen above
                // fifteen. 20 re-arms the check, and 7 sends again. The LowBattery statuses are
                // therefore [8, 7].
                foreach (var level in new[] { 50, 8, 9, 12, 20, 7 })
                {
                    battery.SetState(level, BatteryPlugged.None);
                    observer.CheckEvents();
                }
            }
            finally
            {
                // A full battery is restored in finally so later tests do not start at 7 percent.
                battery.SetState(100, BatteryPlugged.None);
            }

            // Only LowBattery statuses are compared, by their Battery values.
            Assert.Equal(new byte[] { 8, 7 }, Recorder.Calls(statuses).Select(c => (StatusDto)c.Args[0]).Where(s => s.EventType == EventKind.LowBattery).Select(s => s.Battery));
        }

        [Fact]
        public async Task Emergency_reaches_the_server_as_an_alarm_and_is_canceled()
        {
            // Reaching Alarm means the event went out. The server's single alarm is described by
            // the event kind's name.
            Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
            var alarm = (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single();
            Assert.Equal(nameof(EventKind.Emergency), alarm.Description);

            // After cancelling, the fired flag is cleared, and the server keeps the alarm in the
            // Canceled state instead of dropping it.
            Assert.True(await StateMachine.Manager.ChangeEmergencyState().CancelEvent());

            Assert.False(EventHelper.IsEmergencyFired);
            Assert.Equal((int)AlarmState.Canceled, (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().StateCode);
        }

        [Fact]
        public async Task Lifecheck_confirmed_in_time_raises_no_alarm_and_unconfirmed_raises_one()
        {
            var lifecheck = StateMachine.Manager.ChangeLifecheckState();
            // The 6 s lifecheck is confirmed after 2 s, which must restart the full 6 s countdown
            // instead of keeping the old deadline.
            Assert.True(await lifecheck.RunLifecheck(TimeSpan.FromSeconds(6)));
            await Task.Delay(TimeSpan.FromSeconds(2));
            var confirmedAt = DateTime.UtcNow;
            Assert.True(await lifecheck.ResetLifecheckCountdown());

            // Confirmed 4 s before its deadline: the alarm waits for the whole new countdown.
            await Global.Until(() => EventHelper.IsLifecheckFired);
            // 5 s is more than the 4 s left on the first countdown, and it still allows timer
            // slack below the full 6 s.
            Assert.True(DateTime.UtcNow - confirmedAt > TimeSpan.FromSeconds(5));
            Assert.Equal(nameof(EventKind.Lifecheck), (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().Description);
            // Cancelling leaves no running lifecheck for the next test.
            Assert.True(await lifecheck.CancelEvent());
        }

        [Fact]
        public async Task Alarm_raised_again_within_a_second_of_the_last_one_ending_keeps_the_gps_on()
        {
            // Run, cancel and run again back to back, so the second alarm starts well inside the
            // second after the first ended.
            Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
            Assert.True(await StateMachine.Manager.ChangeEmergencyState().CancelEvent());
            Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
            try
            {
                // The GPS of the ended alarm stops a second after its end, unless an alarm runs again.
                await Task.Delay(TimeSpan.FromSeconds(1.5));
                // Waiting 1.5 s lets the ended alarm's one second run out before the tracking
                // state is read.
                Assert.Equal(LocationTracking.On, StateMachine.StateHolder.CurrentLocationTracking);
            }
            finally
            {
                // The cancel sits in finally so a failed assert does not leave an emergency
                // running into later tests.
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public void Function_test_reminder_ends_when_the_application_mode_observer_stops()
        {
            const int reminderNotificationId = 78;
            var shade = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
            var observer = Ioc.Resolve<IApplicationModeObserver>();
            observer.Run();
            // The reminder is expected as soon as the mode becomes FTPending while the observer
            // runs.
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.FTPending);
            Assert.Contains(shade.GetActiveNotifications(), n => n.Id == reminderNotificationId);

            // Stopping the observer must also take down the reminder it posted, not only stop
            // posting new ones.
            observer.Stop();

            Assert.DoesNotContain(shade.GetActiveNotifications(), n => n.Id == reminderNotificationId);
        }

        [Fact]
        public async Task Telegram_chat_list_takes_supergroups_and_skips_updates_without_a_message()
        {
            // The logger's private _client is replaced by reflection with an HttpClient whose
            // handler always answers the JSON below. The original is put back in finally because
            // TelegramLogger.Instance is shared by every test.
            var client = typeof(TelegramLogger).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance);
            var original = client.GetValue(TelegramLogger.Instance);
            // The bot's updates: an edited message, then a message of a supergroup.
            client.SetValue(TelegramLogger.Instance, new HttpClient(new Answer("{\"ok\":true,\"result\":[{\"update_id\":1,\"edited_message\":{}}," +
                "{\"update_id\":2,\"message\":{\"message_id\":3,\"from\":{\"id\":6123456789},\"chat\":{\"id\":-1001234567890,\"title\":\"Night shift\",\"type\":\"supergroup\"}}}]}"))
            {
                BaseAddress = new Uri("http://bot.invalid/")
            });
            try
            {
                // Only the supergroup update adds an entry. Its title becomes the key and its chat
                // id, as a string, the only value. The edited-message update has no message and is
                // skipped.
                Assert.True(await TelegramLogger.Instance.UpdateChatList());
                Assert.Equal(new[] { "-1001234567890" }, Config.Application.ChatLoggers["Night shift"]);
            }
            finally
            {
                client.SetValue(TelegramLogger.Instance, original);
            }
        }

        /// <summary>
        /// Answers every request, whatever its method or URL, with the same JSON and the default
        /// 200 status.
        /// </summary>
        private class Answer : HttpMessageHandler
        {
            private readonly string _json;

            public Answer(string json) => _json = json;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(new HttpResponseMessage { Content = new StringContent(_json) });
        }

        [Fact]
        public async Task Status_observer_sends_its_check_to_the_server_once_the_package_is_connected()
        {
            // A one-second interval keeps the wait for the first status check short.
            Config.Application.PackageModeUpdateIntervalSeconds = 1;
            var statusObserver = Ioc.Resolve<IStatusObserver>();

            // Connecting the package is what should start the observer's status checks.
            StateMachine.Manager.ChangePackageModeState().To(PackageMode.Connected);

            try
            {
                // Answered holds replies as "METHOD path status", so this waits until a status
                // POST was accepted.
                await Global.Until(() => _app.Answered.Contains("POST /portal/api/status 200"));
            }
            finally
            {
                // The observer is stopped in finally so its periodic check does not run on into
                // later tests.
                statusObserver.Stop();
            }
        }

        [Fact]
        public async Task Event_sent_while_the_server_is_down_is_sent_again_when_it_is_back()
        {
            // Both the resolver and the selected country's region point at a port nothing listens
            // on, so every send fails.
            serverUnreachable();
            var toolbar = new List<ToolbarItem>();
            Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(toolbar);

            // The emergency still reaches Alarm locally, while the failed send sets the resend
            // flag and shows the not-sent item.
            Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
            Assert.True(Config.Events.IsNeedResendEvent);
            Assert.Contains(toolbar, i => i.Text == Resources.AlarmNotSentProblem);

            // With the reachable URLs and the registered country back, the cancel below is the
            // first send that can get through.
            _app.ResolverBaseUrl = _app.ServerUrl;
            Config.Account.SelectedCountry = _country;
            await StateMachine.Manager.ChangeEmergencyState().CancelEvent();

            // The emergency goes first, then its cancel.
            var alarm = (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single();
            Assert.Equal(nameof(EventKind.Emergency), alarm.Description);
            // After the resend the single alarm ends Canceled, the flag is cleared and the toolbar
            // item is gone.
            Assert.Equal((int)AlarmState.Canceled, alarm.StateCode);
            Assert.False(Config.Events.IsNeedResendEvent);
            Assert.Empty(toolbar);
        }

        [Fact]
        public async Task Alarm_not_sent_before_a_restart_is_sent_when_it_is_restored()
        {
            serverUnreachable();
            Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());

            // A restart loses the events held in memory; the running emergency and the resend flag are kept on the phone.
            ((IList)typeof(EventService).GetField("_unsentEvents", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            _app.ResolverBaseUrl = _app.ServerUrl;
            Config.Account.SelectedCountry = _country;
            // A new ApplicationStateManager, not the running one, restores the emergency the way a
            // restart would. It must both return Alarm and get the event to the server.
            Assert.Equal(EmergencyState.Alarm, await new ApplicationStateManager().ChangeEmergencyState().RestoreEmergency());

            Assert.Equal(nameof(EventKind.Emergency), (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().Description);
            Assert.False(Config.Events.IsNeedResendEvent);
        }

        /// <summary>
        /// The country's id, name and region are kept and only its URL is swapped, so the address
        /// is the only difference from the registered country.
        /// </summary>
        private void serverUnreachable()
        {
            var closedUrl = $"http://127.0.0.1:{closedPort()}/";
            _app.ResolverBaseUrl = closedUrl;
            Config.Account.SelectedCountry = new CountryDto { ID = _country.ID, Name = _country.Name, RegionId = _country.RegionId, RegionUrl = closedUrl };
        }

        private static int closedPort()
        {
            // Port 0 lets the system pick a free loopback port. Stopping the listener at once
            // leaves a port with nothing listening on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
