/*
 * Stores every state as a long keyed by its enum type, and picks the store for that type on each
 * Get or Set. Types listed in _settingStates go through a getter/setter pair onto the application
 * settings while those are registered. Other types are kept under a prefixed key in ISettings
 * unless they are runtime states. Runtime states, and every type while no ISettings is registered,
 * fall back to an in-memory dictionary. Event start times always take the persistent path, and the
 * public properties only supply the default returned when nothing is stored.
 */
using System;
using System.Collections.Generic;
using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Current value of every state. States that are application settings (sent to and loaded from
    /// the server) are read from and written to Config.Application; the others that must survive a
    /// restart (modes, the running events with their start times) are kept in the registered
    /// ISettings; the rest live only in memory.
    /// </summary>
    public class ApplicationStateHolder : IApplicationStateHolder
    {
        /// <summary>
        /// Prefixed to every ISettings key this class writes; keys in the in-memory dictionary
        /// carry no prefix.
        /// </summary>
        private const string _KeyPrefix = "StateMachine.";

        /// <summary>
        /// States that describe what the device is doing right now; they start afresh with the app.
        /// </summary>
        private static readonly HashSet<Type> _runtimeStates = new HashSet<Type>
        {
            typeof(EventState), typeof(ChargingState), typeof(ApplicationStatus), typeof(CallingState),
            typeof(LocationTracking), typeof(BeaconTracking), typeof(NetworkState), typeof(BleScanMode),
            typeof(DragerEventType), typeof(NetworkDeviceMode)
        };

        /// <summary>
        /// Getter and setter pair that converts between one settings field and the long form that
        /// all states share.
        /// </summary>
        private class SettingState
        {
            public Func<IApplicationSettings, long> Get;
            public Action<IApplicationSettings, long> Set;
        }

        private static SettingState setting(Func<IApplicationSettings, long> get, Action<IApplicationSettings, long> set)
        {
            return new SettingState { Get = get, Set = set };
        }

        private static SettingState flag<T>(Func<IApplicationSettings, bool> get, Action<IApplicationSettings, bool> set, T on, T off) where T : struct, Enum
        {
            // Reading gives on or off; writing stores true only for a value equal to on, so any
            // other value, not only off, clears the setting.
            return setting(s => Convert.ToInt64(get(s) ? on : off), (s, v) => set(s, v == Convert.ToInt64(on)));
        }

        /// <summary>
        /// IsActiveDuringGpsOn, which the portal's settings carry, holds On; Location is kept beside it.
        /// </summary>
        private static SettingState gpsBehavior()
        {
            const string key = _KeyPrefix + nameof(ApplicationModeGpsBehavior);
            const long on = (long)ApplicationModeGpsBehavior.On, location = (long)ApplicationModeGpsBehavior.Location;
            // Reading gives On while IsActiveDuringGpsOn is set; otherwise it gives the stored
            // key, which holds Location or 0, and 0 when ISettings is missing.
            return setting(s => s.IsActiveDuringGpsOn ? on : settings?.GetValueOrDefault(key, 0L) ?? 0L,
                (s, v) =>
                {
                    // Writing On sets the flag and resets the key to 0. Writing Location clears
                    // the flag and stores Location. Any other value clears both, so it reads back
                    // as 0.
                    s.IsActiveDuringGpsOn = v == on;
                    settings?.AddOrUpdateValue(key, v == location ? v : 0L);
                });
        }

        /// <summary>
        /// For these types both Get and Set bypass the generic store while IApplicationSettings is
        /// registered, and the settings object holds the value.
        /// </summary>
        private static readonly Dictionary<Type, SettingState> _settingStates = new Dictionary<Type, SettingState>
        {
            [typeof(PackageMode)] = setting(s => Convert.ToInt64(Enum.TryParse(s.PackageModeOption, out PackageMode mode) ? mode : PackageMode.Connected),
                (s, v) => s.PackageModeOption = ((PackageMode)v).ToString()),
            [typeof(ApplicationModeBehavior)] = setting(s => (long)s.ApplicationModeBehavior, (s, v) => s.ApplicationModeBehavior = (ApplicationModeBehavior)v),
            [typeof(NetworkDeviceMode)] = setting(s => (long)s.NetworkDeviceMode, (s, v) => s.NetworkDeviceMode = (NetworkDeviceMode)v),
            [typeof(InactiveIntervalMode)] = flag(s => s.InactiveIntervalMode, (s, on) => s.InactiveIntervalMode = on, InactiveIntervalMode.On, InactiveIntervalMode.Off),
            [typeof(PermamentLocationTracking)] = flag(s => s.PermamentLocationTracking, (s, on) => s.PermamentLocationTracking = on, PermamentLocationTracking.On, PermamentLocationTracking.Off),
            [typeof(LifecheckDisconnectMode)] = flag(s => s.IsLifecheckOnDisconnection, (s, on) => s.IsLifecheckOnDisconnection = on, LifecheckDisconnectMode.On, LifecheckDisconnectMode.Off),
            [typeof(ApplicationModeGpsBehavior)] = gpsBehavior(),
            [typeof(DragerState)] = flag(s => s.IsDragerEnabled, (s, on) => s.IsDragerEnabled = on, DragerState.On, DragerState.Off),
        };

        /// <summary>
        /// Holds runtime states, and persistent ones while no ISettings is registered, keyed by
        /// type or time name without the prefix.
        /// </summary>
        private readonly Dictionary<string, long> _values = new Dictionary<string, long>();
        private readonly object _lock = new object();

        /// <summary>
        /// Looked up on every access, so values written before ISettings is registered stay in
        /// _values and are not read back once it is.
        /// </summary>
        private static ISettings settings => Ioc.IsSet && Ioc.CanResolve<ISettings>() ? Ioc.Resolve<ISettings>() : null;

        /// <summary>
        /// Only a presence check: when the container can resolve IApplicationSettings, the values
        /// come from Config.Application.
        /// </summary>
        private static IApplicationSettings applicationSettings => Ioc.IsSet && Ioc.CanResolve<IApplicationSettings>() ? Config.Application : null;

        internal T Get<T>(T defaultValue) where T : struct, Enum
        {
            var application = applicationSettings;
            if (application != null && _settingStates.TryGetValue(typeof(T), out var state))
            {
                // Enum.ToObject turns the stored long back into T, so a stored number that matches
                // no named value still comes back as that raw value.
                return (T)Enum.ToObject(typeof(T), state.Get(application));
            }

            // Non-runtime types are read persistently; for example DemoMode lives in ISettings
            // under StateMachine.DemoMode, while ChargingState stays in memory and starts at Off
            // after a restart.
            return (T)Enum.ToObject(typeof(T), read(typeof(T).Name, Convert.ToInt64(defaultValue), !_runtimeStates.Contains(typeof(T))));
        }

        internal void Set<T>(T value) where T : struct, Enum
        {
            var application = applicationSettings;
            if (application != null && _settingStates.TryGetValue(typeof(T), out var state))
            {
                state.Set(application, Convert.ToInt64(value));
                return;
            }

            write(typeof(T).Name, Convert.ToInt64(value), !_runtimeStates.Contains(typeof(T)));
        }

        /// <summary>
        /// Times always take the persistent path, so when ISettings is available a running event's
        /// start survives a restart; 0 is returned when none is stored.
        /// </summary>
        internal long GetTime(string name) => read(name, 0, true);

        internal void SetTime(string name, long value) => write(name, value, true);

        private long read(string name, long defaultValue, bool persistent)
        {
            // Runtime reads skip ISettings even when it exists, so they never see values left from
            // an earlier run.
            var store = persistent ? settings : null;
            if (store != null)
            {
                return store.GetValueOrDefault(_KeyPrefix + name, defaultValue);
            }

            // Only the in-memory dictionary is guarded by _lock.
            lock (_lock)
            {
                return _values.TryGetValue(name, out var value) ? value : defaultValue;
            }
        }

        private void write(string name, long value, bool persistent)
        {
            var store = persistent ? settings : null;
            if (store != null)
            {
                store.AddOrUpdateValue(_KeyPrefix + name, value);
                return;
            }

            lock (_lock)
            {
                _values[name] = value;
            }
        }

        /// <summary>
        /// Each property returns its default when nothing is stored; for example
        /// CurrentApplicationMode is Active on a fresh install.
        /// </summary>
        public EventState CurrentEventState => Get(EventState.Unknown);

        public ApplicationMode CurrentApplicationMode => Get(ApplicationMode.Active);

        public PackageMode CurrentPackageMode => Get(PackageMode.Connected);

        public ChargingState CurrentChargingState => Get(ChargingState.Off);

        public DemoMode CurrentDemoModeState => Get(DemoMode.Off);

        public LimitedMode CurrentLimitedModeState => Get(LimitedMode.Off);

        public RestrictedMode CurrentRestrictedModeState => Get(RestrictedMode.Off);

        public ConfigurationMode CurrentConfigurationModeState => Get(ConfigurationMode.User);

        public EmergencyState CurrentEmergencyState => Get(EmergencyState.None);

        public LifecheckState CurrentLifecheckState => Get(LifecheckState.None);

        public MandownState CurrentMandownState => Get(MandownState.None);

        public ApplicationStatus CurrentApplicationStatus => Get(ApplicationStatus.Resumed);

        public CallingState CurrentCallingState => Get(CallingState.None);

        public LocationTracking CurrentLocationTracking => Get(LocationTracking.Off);

        public BeaconTracking CurrentBeaconTracking => Get(BeaconTracking.Off);

        /// <summary>
        /// Unix milliseconds (UTC); 0 while the event is not running.
        /// </summary>
        public long LifecheckStartedTimeSpan => GetTime(nameof(LifecheckStartedTimeSpan));

        public long EmergencyStartedTimeSpan => GetTime(nameof(EmergencyStartedTimeSpan));

        public long MandownStartedTimeSpan => GetTime(nameof(MandownStartedTimeSpan));

        public ForbiddenState CurrentForbiddenState => Get(ForbiddenState.Off);

        public ApplicationModeBehavior CurrentApplicationModeBehaviorState => Get(ApplicationModeBehavior.None);

        public PermamentLocationTracking CurrentPermamentLocationTracking => Get(PermamentLocationTracking.Off);

        public LifecheckDisconnectMode CurrentLifecheckDisconnectMode => Get(LifecheckDisconnectMode.Off);

        public NetworkState CurrentNetworkState => Get(NetworkState.None);

        public InactiveIntervalMode CurrentInactiveIntervalMode => Get(InactiveIntervalMode.Off);

        public BleScanMode CurrentBleScanMode => Get(BleScanMode.Off);

        /// <summary>
        /// The Off default is not used while IApplicationSettings is registered, because
        /// gpsBehavior then supplies the value.
        /// </summary>
        public ApplicationModeGpsBehavior CurrentGpsBehavior => Get(ApplicationModeGpsBehavior.Off);

        public DragerEventType CurrentDragerEventState => Get(DragerEventType.OK);

        public DragerState CurrentDragerState => Get(DragerState.Off);

        public SoundMode CurrentSoundModeState => Get(SoundMode.None);

        /// <summary>
        /// NetworkDeviceMode is both a setting and a runtime state: it comes from the application
        /// settings while those are registered and otherwise lives only in memory.
        /// </summary>
        public NetworkDeviceMode CurrentNetworkDeviceMode => Get(NetworkDeviceMode.Off);

        public DragerMode CurrentDragerMode => Get(DragerMode.Standard);

        public DragerPacState CurrentDragerPacState => Get(DragerPacState.None);
    }
}
