/*
 * Declares one access point for the app's shared services, from timers and GPS to beacons,
 * Bluetooth, sound, the status bar and the server proxies. Every member is a get-only property, so
 * callers reach a service through the container and the implementation decides which instance each
 * returns. Three members share the ITimerService type, one each for demo mode, single location and
 * the mandown countdown. Lifecheck has two separate timer interfaces, ILifecheckTimerService and
 * ILifecheckTimerService2.
 */
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service.Bluetooth.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IServiceContainer
    {
        IApplicationStatusService ApplicationStatusService { get; }

        IBeaconDataProvider BeaconDataProvider { get; }

        ITimerService DemoModeTimerService { get; }

        ITimerService SingleLocationTimerService { get; }

        ITimerService MandownCountdownTimerService { get; }

        IDialogService DialogService { get; }

        IEmergencyService EmergencyService { get; }

        IEventObserver EventObserver { get; }

        IGpsTracker GpsTracker { get; }

        IInactiveTimeoutObserver InactiveTimeoutObserver { get; }

        ILifecheckDisconnectObserver LifecheckDisconnectObserver { get; }

        ILifecheckService LifecheckService { get; }

        ILifecheckTimerService LifecheckTimerService { get; }

        ILifecheckTimerService2 LifecheckTimerService2 { get; }

        IManDownService ManDownService { get; }

        IPermamentLocationTrackingObserver PermamentLocationTrackingObserver { get; }

        IRingtoneService RingtoneService { get; }

        ISettingsProxy SettingsProxy { get; }

        IStatusBarService StatusBarService { get; }

        IStatusObserver StatusObserver { get; }

        ITrackingService TrackingService { get; }

        IWifiManager WifiManager { get; }

        UserProxy UserProxy { get; }

        IDateTimeService DataTimeService { get; }

        IBeaconManager BeaconManager { get; }

        IBeaconControlObserver BeaconControlObserver { get; }

        IBluetoothManager BluetoothManager { get; }

        IBeaconSettings BeaconSettings { get; }

        IPermissionService PermissionService { get; }

        IGpsDataProvider GpsDataProvider { get; }

        IApplicationService ApplicationService { get; }

        IDragerService DragerService { get; }

        IDragerObserver DragerObserver { get; }

        ISystemGpsProvider SystemGpsProvider { get; }

        IDeviceProxy DeviceProxy { get; }

        /// <summary>
        /// The builder exposed here returns ISoundPlayer objects from Build, wired through
        /// delegates to IRingtoneService play and stop calls.
        /// </summary>
        ISoundPlayerBuilder SoundPlayerBuilder { get; }
    }
}
