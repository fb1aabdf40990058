/*
 * Owns the single ApplicationStateHolder and one updater or manager object per state, each built
 * with this instance so it can reach Holder and the internal helpers. Listeners register per
 * StateKind, optionally asking to run on the main thread. Notify forwards to a paired screen kind
 * first, snapshots the list under the lock and calls each matching delegate with its exceptions
 * contained. Changes that cross states, such as rechecking mode observers or starting and stopping
 * event tracking, are gathered here as internal helpers. Services are looked up through the
 * container at the moment of use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Hands out one updater per state and calls the listeners registered for each StateKind.
    /// The services behind the transitions are reached through the registered IServiceContainer.
    /// </summary>
    public class ApplicationStateManager : IApplicationStateManager
    {
        private const string _Tag = nameof(ApplicationStateManager);

        /// <summary>
        /// One registration: the delegate as given, either Action or Action&lt;T&gt;, and whether
        /// it must run on the main thread.
        /// </summary>
        private class Listener
        {
            public Delegate Callback;
            public bool IsUIThread;
        }

        /// <summary>
        /// Also used as the lock object for registration, removal and the snapshot taken in Notify.
        /// </summary>
        private readonly Dictionary<StateKind, List<Listener>> _listeners = new Dictionary<StateKind, List<Listener>>();

        /// <summary>
        /// Kinds the screens listen to, told together with the state machine's own kinds.
        /// </summary>
        private static readonly Dictionary<StateKind, StateKind> _alsoNotified = new Dictionary<StateKind, StateKind>
        {
            [StateKind.PackageMode] = StateKind.Package,
            [StateKind.EmergencyFired] = StateKind.Alarming,
            [StateKind.MandownFired] = StateKind.Alarming,
            [StateKind.LifecheckFired] = StateKind.Lifecheck,
        };

        private readonly StateUpdater<EventState> _eventState;
        private readonly ApplicationModeManager _applicationMode;
        private readonly StateUpdater<PackageMode> _packageMode;
        private readonly StateUpdater<ChargingState> _chargingState;
        private readonly StateUpdater<DemoMode> _demoMode;
        private readonly StateUpdater<LimitedMode> _limitedMode;
        private readonly StateUpdater<RestrictedMode> _restrictedMode;
        private readonly StateUpdater<ConfigurationMode> _configurationMode;
        private readonly StateUpdater<CallingState> _callingState;
        private readonly EmergencyManager _emergency;
        private readonly LifecheckManager _lifecheck;
        private readonly MandownManager _mandown;
        private readonly StateUpdater<ApplicationStatus> _applicationStatus;
        private readonly LocationTrackingManager _locationTracking;
        private readonly BeaconTrackingManager _beaconTracking;
        private readonly StateUpdater<ForbiddenState> _forbiddenState;
        private readonly StateUpdater<ApplicationModeBehavior> _applicationModeBehavior;
        private readonly PermamentLocationTrackingManager _permamentLocationTracking;
        private readonly LifecheckDisconnectModeManager _lifecheckDisconnectMode;
        private readonly NetworkStateManager _networkState;
        private readonly InactiveIntervalManager _inactiveInterval;
        private readonly BleScanManager _bleScan;
        private readonly StateUpdater<ApplicationModeGpsBehavior> _gpsBehavior;
        private readonly DragerManager _drager;
        private readonly StateUpdater<DragerState> _dragerState;
        private readonly SoundModeManager _soundMode;
        private readonly StateUpdater<NetworkDeviceMode> _networkDeviceMode;
        private readonly StateUpdater<DragerMode> _dragerMode;
        private readonly StateUpdater<DragerPacState> _dragerPacState;

        public ApplicationStateManager()
        {
            // Holder is set before anything below is built, and each updater and manager is given
            // this instance.
            Holder = new ApplicationStateHolder();

            _eventState = new StateUpdater<EventState>(this, StateKind.Event);
            _applicationMode = new ApplicationModeManager(this);
            _packageMode = new StateUpdater<PackageMode>(this, StateKind.PackageMode, s => Services.PermamentLocationTrackingObserver.Run());
            _chargingState = new StateUpdater<ChargingState>(this, StateKind.Charge);
            _demoMode = new StateUpdater<DemoMode>(this, StateKind.DemoMode);
            _limitedMode = new StateUpdater<LimitedMode>(this, StateKind.LimitedMode);
            _restrictedMode = new StateUpdater<RestrictedMode>(this, StateKind.RestrictedMode);
            _configurationMode = new StateUpdater<ConfigurationMode>(this, StateKind.ConfigurationMode);
            // Built with a function from the new value to a kind, so one state feeds two kinds:
            // None and NotCalling map to CallEnded, and every other value maps to CallStarted.
            _callingState = new StateUpdater<CallingState>(this,
                s => s == CallingState.None || s == CallingState.NotCalling ? StateKind.CallEnded : StateKind.CallStarted);
            _emergency = new EmergencyManager(this);
            _lifecheck = new LifecheckManager(this);
            _mandown = new MandownManager(this);
            // Same pattern: Paused maps to ApplicationPause, and every other status maps to
            // ApplicationResume.
            _applicationStatus = new StateUpdater<ApplicationStatus>(this, s => s == ApplicationStatus.Paused ? StateKind.ApplicationPause : StateKind.ApplicationResume);
            _locationTracking = new LocationTrackingManager(this);
            _beaconTracking = new BeaconTrackingManager(this);
            _forbiddenState = new StateUpdater<ForbiddenState>(this, StateKind.ForbiddenStateChanged);
            _applicationModeBehavior = new StateUpdater<ApplicationModeBehavior>(this, StateKind.ApplicationModeBehaviorChanged, s => Services.BeaconControlObserver.CheckObserverState());
            _permamentLocationTracking = new PermamentLocationTrackingManager(this);
            _lifecheckDisconnectMode = new LifecheckDisconnectModeManager(this);
            _networkState = new NetworkStateManager(this);
            _inactiveInterval = new InactiveIntervalManager(this);
            _bleScan = new BleScanManager(this);
            _gpsBehavior = new StateUpdater<ApplicationModeGpsBehavior>(this, StateKind.ActiveDuringGpsChanged);
            _drager = new DragerManager(this);
            _dragerState = new StateUpdater<DragerState>(this, StateKind.DragerStateChanged);
            _soundMode = new SoundModeManager(this);
            _networkDeviceMode = new StateUpdater<NetworkDeviceMode>(this, StateKind.NetworkDeviceModeChanged);
            _dragerMode = new StateUpdater<DragerMode>(this, StateKind.DragerMode);
            _dragerPacState = new StateUpdater<DragerPacState>(this, StateKind.DragerPacStateChanged);
        }

        internal ApplicationStateHolder Holder { get; }

        /// <summary>
        /// Resolved on each use, so the state machine always talks to the services of the current
        /// container.
        /// </summary>
        internal static IServiceContainer Services => Ioc.Resolve<IServiceContainer>();

        /// <summary>
        /// Taken from the current container each time it is read.
        /// </summary>
        public IEventObserver EventObserver => Services.EventObserver;

        /// <summary>
        /// Duplicates are allowed: adding the same callback twice makes it run twice per
        /// notification.
        /// </summary>
        public void AddListener<T>(StateKind stateKind, Action<T> stateChangedCallback, bool isUIThread = false)
        {
            add(stateKind, stateChangedCallback, isUIThread);
        }

        public void AddListener(StateKind stateKind, Action stateChangedCallback, bool isUIThread = false)
        {
            add(stateKind, stateChangedCallback, isUIThread);
        }

        public void RemoveListener<T>(StateKind stateKind, Action<T> stateChangedCallback, bool isUIThread = false)
        {
            remove(stateKind, stateChangedCallback, isUIThread);
        }

        public void RemoveListener(StateKind stateKind, Action stateChangedCallback, bool isUIThread = false)
        {
            remove(stateKind, stateChangedCallback, isUIThread);
        }

        private void add(StateKind stateKind, Delegate callback, bool isUIThread)
        {
            lock (_listeners)
            {
                if (!_listeners.TryGetValue(stateKind, out var list))
                {
                    // A kind's list is created on its first registration and is never removed,
                    // even when it becomes empty.
                    _listeners[stateKind] = list = new List<Listener>();
                }

                list.Add(new Listener { Callback = callback, IsUIThread = isUIThread });
            }
        }

        private void remove(StateKind stateKind, Delegate callback, bool isUIThread)
        {
            lock (_listeners)
            {
                if (_listeners.TryGetValue(stateKind, out var list))
                {
                    // Matches on both delegate equality and the thread flag, and removes only the
                    // first match. A callback added with isUIThread true is not removed by a call
                    // passing false, and a callback added twice needs two removals.
                    var listener = list.FirstOrDefault(l => l.IsUIThread == isUIThread && Equals(l.Callback, callback));
                    if (listener != null)
                    {
                        list.Remove(listener);
                    }
                }
            }
        }

        /// <summary>
        /// Passes null typed as object, so only plain Action listeners and those whose delegate is
        /// also an Action&lt;object&gt; run.
        /// </summary>
        internal void Notify(StateKind stateKind) => Notify<object>(stateKind, null);

        /// <summary>
        /// Calls the plain listeners of the kind and those taking a T; a failing listener is logged
        /// and does not stop the others.
        /// </summary>
        internal void Notify<T>(StateKind stateKind, T value)
        {
            if (_alsoNotified.TryGetValue(stateKind, out var alsoNotified))
            {
                // The paired kind is notified first with the same value; for example MandownFired
                // reaches Alarming listeners before its own. The pairing goes one step only,
                // because Alarming, Package and Lifecheck have no pair of their own.
                Notify(alsoNotified, value);
            }

            Listener[] listeners;
            lock (_listeners)
            {
                if (!_listeners.TryGetValue(stateKind, out var list))
                {
                    return;
                }

                // The snapshot lets callbacks add or remove listeners, even for this kind, without
                // changing the round in progress.
                listeners = list.ToArray();
            }

            foreach (var listener in listeners)
            {
                // A listener whose delegate is neither Action nor usable as Action<T> is skipped
                // without error; for example an Action<bool> listener on a kind notified with an
                // int never runs.
                Action call = listener.Callback is Action action ? action
                    : listener.Callback is Action<T> typed ? () => typed(value)
                    : (Action)null;
                if (call == null)
                {
                    continue;
                }

                // Each call is wrapped separately, so one throwing listener cannot keep the rest
                // from running, including listeners run later on the main thread.
                Action safeCall = () =>
                {
                    try
                    {
                        call();
                    }
                    catch (Exception ex)
                    {
                        Lo.Error(_Tag, ex, "Listener of {0} failed", stateKind);
                    }
                };

                if (listener.IsUIThread)
                {
                    // Queued to the main thread; Notify does not wait for it, so its order
                    // relative to the other listeners is not fixed.
                    Device.BeginInvokeOnMainThread(safeCall);
                }
                else
                {
                    safeCall();
                }
            }
        }

        /// <summary>
        /// Each Change method returns the object built in the constructor, so every caller shares
        /// one instance per state.
        /// </summary>
        public IStateUpdater<EventState> ChangeEventState() => _eventState;

        public IApplicationModeManager ChangeApplicationModeState() => _applicationMode;

        public IStateUpdater<PackageMode> ChangePackageModeState() => _packageMode;

        public IStateUpdater<ChargingState> ChangeChargingState() => _chargingState;

        public IStateUpdater<DemoMode> ChangeDemoModeState() => _demoMode;

        public IStateUpdater<LimitedMode> ChangeLimitedModeState() => _limitedMode;

        public IStateUpdater<RestrictedMode> ChangeRestrictedModeState() => _restrictedMode;

        public IStateUpdater<ConfigurationMode> ChangeConfigurationModeState() => _configurationMode;

        public IStateUpdater<CallingState> ChangeCallingState() => _callingState;

        public IEmergencyManager ChangeEmergencyState() => _emergency;

        public ILifecheckManager ChangeLifecheckState() => _lifecheck;

        public IMandownManager ChangeMandownState() => _mandown;

        public IStateUpdater<ApplicationStatus> ChangeApplicationStatus() => _applicationStatus;

        public ILocationTrackingManager ChangeLocationTrackingStatus() => _locationTracking;

        public IBeaconTrackingManager ChangeBeaconTrackingStatus() => _beaconTracking;

        public IStateUpdater<ForbiddenState> ChangeForbiddenState() => _forbiddenState;

        public IStateUpdater<ApplicationModeBehavior> ChangeApplicationModeBehaviorState() => _applicationModeBehavior;

        public IPermamentLocationTrackingManager ChangePermamentLocationTrackingState() => _permamentLocationTracking;

        public ILifecheckDisconnectModeManager ChangeLifecheckDisconnectMode() => _lifecheckDisconnectMode;

        public INetworkStateManager ChangeNetworkState() => _networkState;

        public IInactiveIntervalManager ChangeInactiveIntervalMode() => _inactiveInterval;

        public IBleScanManager ChangeScanMode() => _bleScan;

        public IStateUpdater<ApplicationModeGpsBehavior> ChangeApplicationModeGpsBehaviorState() => _gpsBehavior;

        public IDragerManager ChangeDragerEventState() => _drager;

        public IStateUpdater<DragerState> ChangeDragerState() => _dragerState;

        public ISoundModeManager SoundModeManager() => _soundMode;

        public IStateUpdater<NetworkDeviceMode> ChangeNetworkDeviceMode() => _networkDeviceMode;

        public IStateUpdater<DragerMode> ChangeDragerMode() => _dragerMode;

        public IStateUpdater<DragerPacState> ChangeDragerPacState() => _dragerPacState;

        /// <summary>
        /// Runs after the application mode, the network or a mode setting changed: the observers
        /// that depend on them check their own conditions again.
        /// </summary>
        internal void CheckModeObservers()
        {
            // All three checks run on every call, whichever setting changed.
            _inactiveInterval.Check();
            _lifecheckDisconnectMode.Check();
            Services.PermamentLocationTrackingObserver.Run();
        }

        /// <summary>
        /// Event tracking (GPS and beacons) runs from the first fired alarm until the last one is
        /// over.
        /// </summary>
        internal void EventFired()
        {
            // Called for each fired alarm, including when tracking already runs from an earlier
            // one.
            Services.TrackingService.StartInitialTracking();
        }

        internal void EventEnded()
        {
            // Tracking stops only when EventHelper reports no alarm still fired, so ending one of
            // two overlapping alarms leaves tracking running.
            if (!Helpers.EventHelper.IsFired)
            {
                Services.TrackingService.StopInitialTracking();
            }
        }

        /// <summary>
        /// Unix milliseconds in UTC, the unit of the start times the holder keeps.
        /// </summary>
        internal static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
