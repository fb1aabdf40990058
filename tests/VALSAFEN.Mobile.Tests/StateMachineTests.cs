/*
 * Runs xUnit tests that drive ApplicationStateManager through its emergency, lifecheck, man down,
 * GPS tracking, GPS behaviour and configuration transitions. The constructor builds a container
 * through Global.Init and registers small doubles there, so the state machine's services resolve
 * to objects the tests can read and steer. The doubles record the arguments they receive and keep
 * the callbacks handed to their timers, so a test can fire a countdown by hand instead of waiting.
 * Listeners add each state kind's name to one shared list, which lets tests assert which
 * notifications arrived and in what order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The state machine's transitions, with small doubles of the services behind them.
    /// </summary>
    [Collection("Global")]
    public class StateMachineTests : IDisposable
    {
        /// <summary>
        /// One instance stands behind four service interfaces, so the emergency, lifecheck,
        /// tracking and man down paths all record into the same fields.
        /// </summary>
        private readonly FakeEvents _events = new FakeEvents();
        private readonly FakeLifecheckTimer _timer = new FakeLifecheckTimer();
        private readonly FakeTimer _countdown = new FakeTimer();
        private readonly FakeGpsTracker _gps = new FakeGpsTracker();
        /// <summary>
        /// Names of the state kinds heard by listeners added through listen, in arrival order.
        /// </summary>
        private readonly List<string> _heard = new List<string>();
        private readonly Global _global;

        public StateMachineTests()
        {
            _global = Global.Init(b =>
            {
                b.RegisterType<ApplicationSettings>().As<IApplicationSettings>().SingleInstance();
                b.RegisterType<ServiceContainer>().As<IServiceContainer>().SingleInstance();
                // One registration serves all four interfaces, so every service the state machine
                // resolves shares this object's state.
                b.RegisterInstance(_events).As<IEmergencyService>().As<ILifecheckService>().As<ITrackingService>().As<IManDownService>();
                b.RegisterInstance<ILifecheckTimerService2>(_timer);
                b.RegisterInstance<ITimerService>(_countdown);
                b.RegisterInstance<IGpsTracker>(_gps);
            });
            // The man down test expects countdown ticks of 2 and then 1, which matches this value
            // of 2.
            Config.Application.PreMandownTimeoutIntervalSeconds = 2;
        }

        /// <summary>
        /// xUnit builds a new class instance for each test and disposes it afterwards, so each test
        /// runs against a freshly initialised Global.
        /// </summary>
        public void Dispose() => _global.Dispose();

        /// <summary>
        /// Adds a listener without a payload for each kind. Since C# 5, foreach gives each closure
        /// its own copy of the kind, so every listener records its own name.
        /// </summary>
        private void listen(ApplicationStateManager manager, params StateKind[] kinds)
        {
            foreach (var kind in kinds)
            {
                manager.AddListener(kind, () => _heard.Add(kind.ToString()));
            }
        }

        [Fact]
        public async Task Emergency_is_raised_by_the_service_and_canceled_again()
        {
            var manager = new ApplicationStateManager();
            listen(manager, StateKind.EmergencyFired, StateKind.EmergencyCanceled);

            // FakeEvents.Fires is true by default, so FireEmergency succeeds and the emergency
            // reaches Alarm.
            Assert.Equal(EmergencyState.Alarm, await manager.ChangeEmergencyState().RunEmergency());
            Assert.Equal(EmergencyState.Alarm, StateMachine.StateHolder.CurrentEmergencyState);
            // The timestamp handed to FireEmergency must be the same one the state holder keeps as
            // the emergency's start.
            Assert.Equal(StateMachine.StateHolder.EmergencyStartedTimeSpan, _events.EmergencyStartedAt);
            Assert.True(_events.IsTracking);

            // Cancelling has to end the initial tracking that raising the emergency began.
            Assert.True(await manager.ChangeEmergencyState().CancelEvent());
            Assert.Equal(EmergencyState.None, StateMachine.StateHolder.CurrentEmergencyState);
            Assert.False(_events.IsTracking);
            Assert.Equal(new[] { "EmergencyFired", "EmergencyCanceled" }, _heard);
        }

        [Fact]
        public async Task Emergency_the_service_does_not_raise_stays_off()
        {
            var manager = new ApplicationStateManager();
            listen(manager, StateKind.EmergencyFired, StateKind.AlarmNotStarted);
            // With Fires false, FireEmergency reports failure. The state stays None, and only
            // AlarmNotStarted is heard.
            _events.Fires = false;

            Assert.Equal(EmergencyState.None, await manager.ChangeEmergencyState().RunEmergency());
            Assert.Equal(new[] { "AlarmNotStarted" }, _heard);
        }

        [Fact]
        public async Task Lifecheck_countdown_is_reset_and_raises_the_alarm_when_it_runs_out()
        {
            var manager = new ApplicationStateManager();
            listen(manager, StateKind.LifecheckReset, StateKind.LifecheckFired);
            var triggerAt = DateTime.MinValue;
            // A typed listener that receives the moment the countdown will trigger.
            manager.AddListener<DateTime>(StateKind.LifecheckCountdownStart, t => triggerAt = t);

            Assert.True(await manager.ChangeLifecheckState().RunLifecheck(TimeSpan.FromMinutes(5)));
            Assert.Equal(TimeSpan.FromMinutes(5), _timer.AlarmInterval);
            // The trigger time should lie about five minutes ahead. The lower bound leaves 0.1
            // minutes of slack, and the upper bound holds because DateTime.Now is read after the
            // listener has run.
            Assert.InRange(triggerAt, DateTime.Now.AddMinutes(4.9), DateTime.Now.AddMinutes(5));

            // Clearing the captured interval means the next assertion can only pass if the reset
            // starts the timer again with the same five minutes.
            _timer.AlarmInterval = TimeSpan.Zero;
            Assert.True(await manager.ChangeLifecheckState().ResetLifecheckCountdown());
            Assert.Equal(TimeSpan.FromMinutes(5), _timer.AlarmInterval);

            // The delay puts time between the countdown's start and firedAt, so the strict bound
            // firedAt - 1 below can hold.
            await Task.Delay(50);
            var firedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // Calls the callback FakeLifecheckTimer captured in StartTimer, which acts as the
            // countdown running out.
            _timer.AlarmStart();
            Assert.True(EventHelper.IsLifecheckFired);
            // The service gets the countdown's start; from then on the alarm's start is kept.
            Assert.InRange(_events.LifecheckStartedAt, 1, firedAt - 1);
            Assert.InRange(StateMachine.StateHolder.LifecheckStartedTimeSpan, firedAt, long.MaxValue);
            Assert.Equal(new[] { "LifecheckReset", "LifecheckFired" }, _heard);
        }

        [Fact]
        public void Man_down_pre_alarm_counts_down_to_the_alarm()
        {
            var manager = new ApplicationStateManager();
            listen(manager, StateKind.PreAlarm, StateKind.MandownFired, StateKind.Alarming);
            var ticks = new List<int>();
            manager.AddListener<int>(StateKind.MandownCountdownTick, ticks.Add);

            // Starts the pre-alarm on the fake service and a countdown on FakeTimer. Each call to
            // Elapsed then stands for one tick of that timer.
            manager.ChangeMandownState().RunPreAlarm();
            Assert.True(_events.IsPreAlarmRunning);
            _countdown.Elapsed();
            _countdown.Elapsed();

            // Two ticks count 2 down to 1. After the second tick the timer is stopped and man down
            // fires, with Alarming heard before MandownFired.
            Assert.Equal(new[] { 2, 1 }, ticks);
            Assert.False(_countdown.IsRunning);
            Assert.True(EventHelper.IsMandownFired);
            Assert.Equal(new[] { "PreAlarm", "Alarming", "MandownFired" }, _heard);
        }

        [Fact]
        public void Gps_of_an_alarm_stays_on_until_the_alarm_stops_it()
        {
            var tracking = new ApplicationStateManager().ChangeLocationTrackingStatus();

            // GPS started with the flag true is left running by a stop with the flag false, and
            // only a stop with the flag true turns it off.
            tracking.StartTracking(true);
            tracking.StopTracking(false);
            Assert.True(_gps.IsTracking);

            tracking.StopTracking(true);
            Assert.False(_gps.IsTracking);
        }

        [Fact]
        public void Gps_behaviour_location_is_kept_beside_the_portal_setting_for_on()
        {
            // Location is stored in the state holder without changing the portal setting for On.
            new ApplicationStateManager().ChangeApplicationModeGpsBehaviorState().To(ApplicationModeGpsBehavior.Location);
            Assert.Equal(ApplicationModeGpsBehavior.Location, StateMachine.StateHolder.CurrentGpsBehavior);
            Assert.False(Config.Application.IsActiveDuringGpsOn);

            Config.Application.IsActiveDuringGpsOn = true;
            // Once the setting is true, the holder reports On, so the reported behaviour depends
            // on the setting and not only on the value stored.
            Assert.Equal(ApplicationModeGpsBehavior.On, StateMachine.StateHolder.CurrentGpsBehavior);
        }

        [Fact]
        public async Task Running_emergency_is_raised_again_after_a_restart()
        {
            // The first manager raises an emergency. The second manager stands for the application
            // after a restart.
            await new ApplicationStateManager().ChangeEmergencyState().RunEmergency();
            var startedAt = _events.EmergencyStartedAt;

            var restarted = new ApplicationStateManager();
            // The restore reaches FireEmergency with isRestore set and the first emergency's start
            // timestamp, so that state outlives the manager instance that created it.
            Assert.Equal(EmergencyState.Alarm, await restarted.ChangeEmergencyState().RestoreEmergency());
            Assert.True(_events.IsRestore);
            Assert.Equal(startedAt, _events.EmergencyStartedAt);
        }

        [Fact]
        public void Master_configuration_counts_only_in_restricted_mode()
        {
            // Uses the shared StateMachine.Manager instead of a new instance. Master counts only
            // while restricted mode is On.
            StateMachine.Manager.ChangeConfigurationModeState().To(ConfigurationMode.Master);
            StateMachine.Manager.ChangeRestrictedModeState().To(RestrictedMode.Off);
            Assert.False(StateMachineHelper.IsMasterConfigMode);

            StateMachine.Manager.ChangeRestrictedModeState().To(RestrictedMode.On);
            Assert.True(StateMachineHelper.IsMasterConfigMode);
        }

        /// <summary>
        /// Records the arguments it receives and answers according to Fires. Members the tests do
        /// not expect throw NotSupportedException, so an unexpected call fails the test. Events
        /// have empty accessors, so subscriptions are dropped.
        /// </summary>
        private class FakeEvents : IEmergencyService, ILifecheckService, ITrackingService, IManDownService
        {
            /// <summary>
            /// Controls the outcome of FireEmergency, FireLifecheck and FireManDown. Tests set it
            /// to false to simulate a service that does not raise.
            /// </summary>
            public bool Fires = true;
            public long EmergencyStartedAt;
            /// <summary>
            /// Holds the start time passed to the last FireLifecheck, in the same unit the test
            /// compares against Unix milliseconds.
            /// </summary>
            public long LifecheckStartedAt;
            public bool IsRestore;
            public bool IsTracking;

            public Task<bool> FireEmergency(bool isTest, long startTimestamp, bool isRestore = false)
            {
                EmergencyStartedAt = startTimestamp;
                IsRestore = isRestore;
                return Task.FromResult(Fires);
            }

            public Task<LifecheckResult> FireLifecheck(long lifecheckTimeStarted, bool isRestore = false)
            {
                LifecheckStartedAt = lifecheckTimeStarted;
                // Fires maps true to Fired and false to NotFired.
                return Task.FromResult(Fires ? LifecheckResult.Fired : LifecheckResult.NotFired);
            }

            public Task<bool> CancelEvent() => Task.FromResult(true);

            public void StartInitialTracking() => IsTracking = true;

            public void StopInitialTracking() => IsTracking = false;

            public Task RepeatEmergency() => Task.CompletedTask;

            public Task<LifecheckResult> FireRemoteLifecheck(long lifecheckTimeStarted, TimeSpan countdown, bool isRestore = false) => throw new NotSupportedException();

            public Task<bool> FireTestLifecheck() => throw new NotSupportedException();

            public Task CancelRemoteLifecheck() => Task.CompletedTask;

            public Task<bool> SendTrackingData(bool isPermamentTracking = false) => Task.FromResult(true);

            public Task RepeatEvent(EventKind eventType) => Task.CompletedTask;

            public void StartAlarmtSound()
            {
            }

            public bool IsPreAlarmRunning { get; private set; }

            public void StartPreAlarm() => IsPreAlarmRunning = true;

            public void StopPreAlarm() => IsPreAlarmRunning = false;

            public Task<bool> FireManDown(bool isRestore = false) => Task.FromResult(Fires);

            public event Action OnManDownEventCancel { add { } remove { } }

            public event Action OnManDownEventResetTimer { add { } remove { } }

            public Task<bool> FireTestManDown() => throw new NotSupportedException();

            public void PreventManDownWithNotifier() => throw new NotSupportedException();

            public Task RepeatManDown() => Task.CompletedTask;

            public void ResetMandownEvent() => throw new NotSupportedException();

            public void ResetTimerForManDown() => throw new NotSupportedException();
        }

        /// <summary>
        /// Ignores the interval and keeps the elapsed callback, so a test runs each tick itself by
        /// calling Elapsed.
        /// </summary>
        private class FakeTimer : ITimerService
        {
            public Action Elapsed;

            public void StartTimer(long intervalMs, Action elapsedAction)
            {
                Elapsed = elapsedAction;
                // IsRunning stays true until the state machine calls StopTimer. Restart leaves it
                // unchanged.
                IsRunning = true;
            }

            public void StopTimer() => IsRunning = false;

            public void Restart()
            {
            }

            public bool IsRunning { get; private set; }
        }

        /// <summary>
        /// Only follows Start and Stop through IsTracking. Events ignore subscribers, and the
        /// function test methods do nothing.
        /// </summary>
        private class FakeGpsTracker : IGpsTracker
        {
            public void Start() => IsTracking = true;

            public void Stop() => IsTracking = false;

            public bool IsTracking { get; private set; }

            public event EventHandler<GpsLocation> TrackingUpdated { add { } remove { } }

            public event EventHandler<bool> LocationAccuracyChanged { add { } remove { } }

            public event EventHandler<GpsLocation> PermamentLocationUpdated { add { } remove { } }

            public event EventHandler<GpsLocation> LocationUpdated { add { } remove { } }

            public event EventHandler<GpsLocation> SingleLocationUpdated { add { } remove { } }

            public event Action FailedToStartTracking { add { } remove { } }

            public void StartFunctionTest()
            {
            }

            public void StopFunctionTest()
            {
            }
        }

        /// <summary>
        /// Keeps the alarm interval and the alarm callback from the last StartTimer. The vibration
        /// schedule and the tick action are ignored.
        /// </summary>
        private class FakeLifecheckTimer : ILifecheckTimerService2
        {
            public TimeSpan AlarmInterval;
            /// <summary>
            /// Invoking this field simulates the lifecheck countdown running out.
            /// </summary>
            public Action AlarmStart;

            public void StartTimer(List<int> vibrationIntervalSec, Action vibration, TimeSpan alarmInterval, Action alarmStart, Action<TimeSpan> timerTickAction)
            {
                AlarmInterval = alarmInterval;
                AlarmStart = alarmStart;
                IsRunning = true;
            }

            public void StopTimer() => IsRunning = false;

            public bool IsRunning { get; private set; }
        }
    }
}
