/*
 * Gives the state machine one place to reach its services, observers, proxies and managers without
 * receiving them through constructors. Each property checks its own private field. While that
 * field is null, the property asks the XLabs Ioc container for the type and stores the answer, so
 * resolution happens on first use and later reads return the stored reference. No field is set
 * anywhere else and none is ever cleared. A reference once stored therefore stays for the life of
 * the container instance.
 */
using VALSAFEN.Mobile.Common.Service.Interfaces;
using XLabs.Ioc;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Service.Bluetooth.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Configuration.Intf;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Implements IServiceContainer purely as a lazy cache. Creating an instance resolves nothing,
    /// so each Ioc registration only has to exist by the time its property is first read, not when
    /// this object is built.
    /// </summary>
    public class ServiceContainer : IServiceContainer
    {
        /// <summary>
        /// Backing caches, one per property; each starts null and is written only by its own
        /// property getter.
        /// </summary>
        private IManDownService _manDownService;
        private ILifecheckService _lifecheckService;
        private IEmergencyService _emergencyService;
        /// <summary>
        /// The demo-mode, single-location and mandown-countdown timers share the ITimerService type
        /// but keep separate fields, so each property caches its own resolved reference and reading
        /// one never fills the others.
        /// </summary>
        private ITimerService _demoModeTimerService;
        private ITimerService _singleLocationTimerService;
        private IEventObserver _eventObserver;
        private ILifecheckTimerService _lifecheckTimerService;
        private ILifecheckTimerService2 _lifecheckTimerService2;
        private IRingtoneService _ringtoneService;
        private IApplicationStatusService _applicationStatusService;
        private ITrackingService _trackingService;
        private IGpsTracker _gpsTracker;
        private IDialogService _dialogService;
        private IBeaconDataProvider _beaconDataProvider;
        private IStatusBarService _statusBarService;
        private IInactiveTimeoutObserver _inactiveTimeoutObserver;
        private IPermamentLocationTrackingObserver _permamentLocationTrackingObserver;
        private ILifecheckDisconnectObserver _lifecheckDisconnectObserver;
        private ISettingsProxy _settingsProxy;
        private UserProxy _userProxy;
        private IStatusObserver _statusObserver;
        private IDateTimeService _dateTimeService;
        private IDeviceStatusService _deviceStatusService;
        private IBeaconManager _beaconManager;
        private IBeaconControlObserver _beaconControlObserver;
        private IBluetoothManager _bluetoothManager;
        private IBeaconSettings _beaconSettings;
        private IPermissionService _permissionService;
        private IGpsDataProvider _gpsDataProvider;
        private IApplicationService _applicationService;
        private IDragerService _dragerService;
        private IDragerObserver _dragerObserver;
        private ISystemGpsProvider _systemGpsProvider;
        private ITimerService _mandownCountdownTimerService;
        private IDeviceProxy _deviceProxy;
        private ISoundPlayerBuilder _soundPlayerBuilder;
        private IWifiManager _wifiManager;

        /// <summary>
        /// The null-coalescing assignment used here and in every property below works the same way:
        /// the first read resolves and stores, and later reads return the field. If Ioc.Resolve
        /// returns null, nothing is cached and the next read resolves again.
        /// </summary>
        public ILifecheckTimerService2 LifecheckTimerService2 => this._lifecheckTimerService2 ?? (this._lifecheckTimerService2 = Ioc.Resolve<ILifecheckTimerService2>());

        public IManDownService ManDownService => _manDownService ?? (_manDownService = Ioc.Resolve<IManDownService>());

        public ILifecheckService LifecheckService => _lifecheckService ?? (_lifecheckService = Ioc.Resolve<ILifecheckService>());

        public ILifecheckTimerService LifecheckTimerService => _lifecheckTimerService ?? (_lifecheckTimerService = Ioc.Resolve<ILifecheckTimerService>());

        public IEmergencyService EmergencyService => _emergencyService ?? (_emergencyService = Ioc.Resolve<IEmergencyService>());

        /// <summary>
        /// Each of these three properties calls Resolve&lt;ITimerService&gt;() on its own; whether
        /// they end up holding distinct timer objects depends on how ITimerService is registered in
        /// Ioc, not on this class.
        /// </summary>
        public ITimerService DemoModeTimerService => _demoModeTimerService ?? (_demoModeTimerService = Ioc.Resolve<ITimerService>());

        public ITimerService SingleLocationTimerService => _singleLocationTimerService ?? (_singleLocationTimerService = Ioc.Resolve<ITimerService>());

        public ITimerService MandownCountdownTimerService => _mandownCountdownTimerService ?? (_mandownCountdownTimerService = Ioc.Resolve<ITimerService>());

        public IBeaconDataProvider BeaconDataProvider => _beaconDataProvider ?? (_beaconDataProvider = Ioc.Resolve<IBeaconDataProvider>());

        public IRingtoneService RingtoneService => _ringtoneService ?? (_ringtoneService = Ioc.Resolve<IRingtoneService>());

        public IEventObserver EventObserver => _eventObserver ?? (_eventObserver = Ioc.Resolve<IEventObserver>());

        public IApplicationStatusService ApplicationStatusService => _applicationStatusService ?? (_applicationStatusService = Ioc.Resolve<IApplicationStatusService>());

        public ITrackingService TrackingService => _trackingService ?? (_trackingService = Ioc.Resolve<ITrackingService>());

        public IWifiManager WifiManager => _wifiManager ?? (_wifiManager = Ioc.Resolve<IWifiManager>());

        public IGpsTracker GpsTracker => this._gpsTracker ?? (this._gpsTracker = Ioc.Resolve<IGpsTracker>());

        public IDialogService DialogService => _dialogService ?? (_dialogService = Ioc.Resolve<IDialogService>());

        public IStatusBarService StatusBarService => _statusBarService ?? (_statusBarService = Ioc.Resolve<IStatusBarService>());

        public IInactiveTimeoutObserver InactiveTimeoutObserver => _inactiveTimeoutObserver ?? (_inactiveTimeoutObserver = Ioc.Resolve<IInactiveTimeoutObserver>());

        public IPermamentLocationTrackingObserver PermamentLocationTrackingObserver =>  _permamentLocationTrackingObserver ?? (_permamentLocationTrackingObserver = Ioc.Resolve<IPermamentLocationTrackingObserver>());

        public ILifecheckDisconnectObserver LifecheckDisconnectObserver => _lifecheckDisconnectObserver ?? (_lifecheckDisconnectObserver = Ioc.Resolve<ILifecheckDisconnectObserver>());

        public ISettingsProxy SettingsProxy => _settingsProxy ?? (_settingsProxy = Ioc.Resolve<ISettingsProxy>());

        /// <summary>
        /// Resolved by the concrete UserProxy class rather than an interface, so the Ioc
        /// registration must be keyed on that class for this lookup to find it.
        /// </summary>
        public UserProxy UserProxy => _userProxy ?? (_userProxy = Ioc.Resolve<UserProxy>());

        /// <summary>
        /// Exposed as DataTimeService while backed by _dateTimeService; callers reach
        /// IDateTimeService through this property name as spelled.
        /// </summary>
        public IDateTimeService DataTimeService => _dateTimeService ?? (_dateTimeService = Ioc.Resolve<IDateTimeService>());

        public IDeviceStatusService DeviceStatusService => _deviceStatusService ?? (_deviceStatusService = Ioc.Resolve<IDeviceStatusService>());

        public IStatusObserver StatusObserver => _statusObserver ?? (_statusObserver = Ioc.Resolve<IStatusObserver>());

        /// <summary>
        /// The beacon members BeaconDataProvider, BeaconManager, BeaconControlObserver and
        /// BeaconSettings are each resolved independently; reading one does not resolve or cache
        /// any of the others.
        /// </summary>
        public IBeaconManager BeaconManager => _beaconManager ?? (_beaconManager = Ioc.Resolve<IBeaconManager>());

        public IBeaconControlObserver BeaconControlObserver => _beaconControlObserver ?? (_beaconControlObserver = Ioc.Resolve<IBeaconControlObserver>());

        public IBluetoothManager BluetoothManager => _bluetoothManager ?? (_bluetoothManager = Ioc.Resolve<IBluetoothManager>());

        public IBeaconSettings BeaconSettings => _beaconSettings ?? (_beaconSettings = Ioc.Resolve<IBeaconSettings>());

        public IPermissionService PermissionService => _permissionService ?? (_permissionService = Ioc.Resolve<IPermissionService>());

        public IGpsDataProvider GpsDataProvider => _gpsDataProvider ?? (_gpsDataProvider = Ioc.Resolve<IGpsDataProvider>());

        public IApplicationService ApplicationService => _applicationService ?? (_applicationService = Ioc.Resolve<IApplicationService>());

        public IDragerService DragerService => _dragerService ?? (_dragerService = Ioc.Resolve<IDragerService>());

        public IDragerObserver DragerObserver => _dragerObserver ?? (_dragerObserver = Ioc.Resolve<IDragerObserver>());

        public ISystemGpsProvider SystemGpsProvider => this._systemGpsProvider ?? (this._systemGpsProvider = Ioc.Resolve<ISystemGpsProvider>());

        public IDeviceProxy DeviceProxy => _deviceProxy ?? (_deviceProxy = Ioc.Resolve<IDeviceProxy>());

        /// <summary>
        /// Cached like the others, so every caller of this container shares the builder reference
        /// obtained on the first read.
        /// </summary>
        public ISoundPlayerBuilder SoundPlayerBuilder => _soundPlayerBuilder ?? (_soundPlayerBuilder = Ioc.Resolve<ISoundPlayerBuilder>());
    }
}
