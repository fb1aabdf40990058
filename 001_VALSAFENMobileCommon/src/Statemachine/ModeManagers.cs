/*
 * Holds the smaller mode state machines. Each StateUpdater subclass passes its StateKind to the
 * base and reacts to a change either with a callback given to the base constructor or by
 * overriding Changed, where most of them start or stop the observer their mode controls.
 * LifecheckDisconnectModeManager decides from several holder states at once, so
 * NetworkStateManager runs its Check on every network change as well. DragerManager stands apart:
 * it keeps the chosen gas detector and sends its alarm start and stop to the server.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Active / inactive and the function-test modes. The observers that depend on the mode check
    /// their conditions after each change.
    /// </summary>
    public class ApplicationModeManager : StateUpdater<ApplicationMode>, IApplicationModeManager
    {
        /// <summary>
        /// Every application mode change runs the manager's check of the mode observers.
        /// </summary>
        public ApplicationModeManager(ApplicationStateManager manager)
            : base(manager, StateKind.ApplicationMode, s => manager.CheckModeObservers())
        {
        }

        /// <summary>
        /// A pending, running or failed function test, an error or the lock keeps the app from
        /// becoming active; with "active only while GPS is on" the system GPS is asked for first.
        /// </summary>
        public Task<bool> TryToActivate()
        {
            var mode = Manager.Holder.CurrentApplicationMode;
            // The function-test modes, GeneralError and Locked refuse activation with false and no
            // notice.
            if (mode == ApplicationMode.FTPending || mode == ApplicationMode.FTRunning ||
                mode == ApplicationMode.FTFailed || mode == ApplicationMode.GeneralError || mode == ApplicationMode.Locked)
            {
                return Task.FromResult(false);
            }

            // Only the "GPS on" behavior needs the system GPS. Without it the request is made,
            // WaitingApplicationModeActivation tells listeners that activation is pending, and
            // false is returned.
            if (Manager.Holder.CurrentGpsBehavior == ApplicationModeGpsBehavior.On)
            {
                var gpsProvider = ApplicationStateManager.Services.SystemGpsProvider;
                if (!gpsProvider.IsSystemGpsProviderEnabled)
                {
                    Manager.Notify(StateKind.WaitingApplicationModeActivation);
                    gpsProvider.RequestSystemGps();
                    return Task.FromResult(false);
                }
            }

            // When the app is already active nothing changes, but the finished notice and true
            // still go out, so repeated calls are harmless.
            if (mode != ApplicationMode.Active)
            {
                To(ApplicationMode.Active);
            }

            Manager.Notify(StateKind.FinishedApplicationModeActivation);
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// With the inactive interval on, an inactive app becomes active again after InactiveTimeout
    /// minutes (InactiveTimeoutObserver).
    /// </summary>
    public class InactiveIntervalManager : StateUpdater<InactiveIntervalMode>, IInactiveIntervalManager
    {
        public InactiveIntervalManager(ApplicationStateManager manager)
            : base(manager, StateKind.InactiveIntervalModeChanged)
        {
        }

        protected override void Changed(InactiveIntervalMode newState) => Check();

        public bool IsInactiveObserverRunning => ApplicationStateManager.Services.InactiveTimeoutObserver.IsRunning;

        /// <summary>
        /// True only with the interval mode On and the app in either inactive mode.
        /// </summary>
        public bool IsRunning => Manager.Holder.CurrentInactiveIntervalMode == InactiveIntervalMode.On && isInactive;

        private bool isInactive => Manager.Holder.CurrentApplicationMode == ApplicationMode.Inactive ||
                                   Manager.Holder.CurrentApplicationMode == ApplicationMode.InactiveWithTimeout;

        /// <summary>
        /// Starts or stops the observer only when it disagrees with IsRunning, so calling Check
        /// again never restarts a running observer.
        /// </summary>
        internal void Check()
        {
            var observer = ApplicationStateManager.Services.InactiveTimeoutObserver;
            if (IsRunning && !observer.IsRunning)
            {
                observer.Run();
            }
            else if (!IsRunning && observer.IsRunning)
            {
                observer.Stop();
            }
        }
    }

    /// <summary>
    /// With the mode on, an inactive app that has lost the network starts a lifecheck
    /// (LifecheckDisconnectObserver); while charging only if that is chosen too.
    /// </summary>
    public class LifecheckDisconnectModeManager : StateUpdater<LifecheckDisconnectMode>, ILifecheckDisconnectModeManager
    {
        public LifecheckDisconnectModeManager(ApplicationStateManager manager)
            : base(manager, StateKind.LifecheckDisconnectModeChanged)
        {
        }

        protected override void Changed(LifecheckDisconnectMode newState) => Check();

        public int LifecheckOnDisconnectionInterval => Config.Application.LifecheckOnDisconnectionInterval;

        /// <summary>
        /// The interval is always stored locally and sent to the server only on request; Check is
        /// not run here.
        /// </summary>
        public void SetLifecheckOnDisconnectionInterval(int interval, bool sendToServer = false)
        {
            Config.Application.LifecheckOnDisconnectionInterval = interval;
            if (sendToServer)
            {
                ApplicationStateManager.Services.SettingsProxy.SendSettings();
            }
        }

        internal void Check()
        {
            var holder = Manager.Holder;
            var observer = ApplicationStateManager.Services.LifecheckDisconnectObserver;
            // All four conditions are needed: mode On, network Disconnected, app exactly Inactive
            // (InactiveWithTimeout does not count, unlike in InactiveIntervalManager), and either
            // not charging or the in-charger setting on. Run or Stop is called on every check,
            // whatever the observer's state.
            if (holder.CurrentLifecheckDisconnectMode == LifecheckDisconnectMode.On &&
                holder.CurrentNetworkState == NetworkState.Disconnected &&
                holder.CurrentApplicationMode == ApplicationMode.Inactive &&
                (holder.CurrentChargingState != ChargingState.On || Config.Application.IsLifecheckOnDisconnectionActiveInCharger))
            {
                observer.Run();
            }
            else
            {
                observer.Stop();
            }
        }
    }

    public class NetworkStateManager : StateUpdater<NetworkState>, INetworkStateManager
    {
        public NetworkStateManager(ApplicationStateManager manager)
            : base(manager, StateKind.NetworkStateCharge)
        {
        }

        /// <summary>
        /// A network change re-evaluates the disconnect lifecheck. The cast relies on
        /// ChangeLifecheckDisconnectMode returning this concrete class, whose Check is internal.
        /// </summary>
        protected override void Changed(NetworkState newState) => ((LifecheckDisconnectModeManager)Manager.ChangeLifecheckDisconnectMode()).Check();

        /// <summary>
        /// Set once the "connection lost" notice was shown; cleared when the network is back.
        /// </summary>
        public bool IsDelayNotificationShown { get; private set; }

        public void SetDelayNotificationShown()
        {
            IsDelayNotificationShown = true;
        }

        public override void To(NetworkState newState, bool needNotification = true)
        {
            // The flag is cleared before the base change, so a later loss of connection can show
            // the notice again.
            if (newState == NetworkState.Connected)
            {
                IsDelayNotificationShown = false;
            }

            base.To(newState, needNotification);
        }
    }

    /// <summary>
    /// Periodic location sending while the app is inactive (PermamentLocationTrackingObserver).
    /// </summary>
    public class PermamentLocationTrackingManager : StateUpdater<PermamentLocationTracking>, IPermamentLocationTrackingManager
    {
        /// <summary>
        /// Every tracking state change reruns the observer, whatever the new state.
        /// </summary>
        public PermamentLocationTrackingManager(ApplicationStateManager manager)
            : base(manager, StateKind.PermamentLocationTrackingStateChanged, s => ApplicationStateManager.Services.PermamentLocationTrackingObserver.Run())
        {
        }

        public void ChangeInterval(int intervalMin)
        {
            Config.Application.PermamentLocationTrackingInterval = intervalMin;
            // The observer is rerun after the interval is stored, so it works from the new value.
            ApplicationStateManager.Services.PermamentLocationTrackingObserver.Run();
        }
    }

    public class SoundModeManager : StateUpdater<SoundMode>, ISoundModeManager
    {
        public SoundModeManager(ApplicationStateManager manager)
            : base(manager, StateKind.SoundMode)
        {
        }

        public void MuteOn() => To(SoundMode.Muted);

        public void MuteOff()
        {
            // Unmutes only from Muted and leaves Silent as it is, unlike SoundModeOff, which
            // clears either.
            if (Manager.Holder.CurrentSoundModeState == SoundMode.Muted)
            {
                To(SoundMode.None);
            }
        }

        public void SilentOn() => To(SoundMode.Silent);

        public void SoundModeOff() => To(SoundMode.None);

        /// <summary>
        /// The caller has stored Config.Application.IsLowVolume; the listeners read it.
        /// </summary>
        public void OnLowVolume() => Manager.Notify(StateKind.LowVolume, Config.Application.IsLowVolume);
    }

    /// <summary>
    /// Bluetooth scanning is the union of the enabled modes; it runs while any mode is on.
    /// </summary>
    public class BleScanManager : StateUpdater<BleScanMode>, IBleScanManager
    {
        public BleScanManager(ApplicationStateManager manager)
            : base(manager, StateKind.BleScanModeChanged, s => updateScanning(s))
        {
        }

        private BleScanMode current => Manager.Holder.CurrentBleScanMode;

        /// <summary>
        /// Each mode is a bit flag, and a group counts as enabled when any of its bits is set.
        /// </summary>
        public bool IsButtonScanEnabled => (current & (BleScanMode.Emergency | BleScanMode.Lifecheck)) != 0;

        public bool IsBeaconScanEnabled => (current & (BleScanMode.Beacon | BleScanMode.BeaconControl)) != 0;

        public bool IsDragerScanEnabled => (current & BleScanMode.Drager) != 0;

        public void EnableScanMode(BleScanMode mode) => To(current | mode);

        /// <summary>
        /// Example: starting from Emergency | Beacon, DisableScanMode(Beacon) leaves Emergency, so
        /// button scan stays enabled and beacon scan does not. The default All clears every bit
        /// that All names.
        /// </summary>
        public void DisableScanMode(BleScanMode mode = BleScanMode.All) => To(current & ~mode);

        private static void updateScanning(BleScanMode mode)
        {
            var bluetoothManager = ApplicationStateManager.Services.BluetoothManager;
            // Scanning starts for any set bit and stops only at Off. Both branches check
            // IsBeaconScanInProgress, so a running scan is not started twice.
            if (mode != BleScanMode.Off && !bluetoothManager.IsBeaconScanInProgress)
            {
                bluetoothManager.StartBluetoothScaning();
            }
            else if (mode == BleScanMode.Off && bluetoothManager.IsBeaconScanInProgress)
            {
                bluetoothManager.StopBluetoothScaning();
            }

            // The beacon modes keep beacon tracking on, so beacons are known before an alarm.
            if ((mode & (BleScanMode.Beacon | BleScanMode.BeaconControl)) != 0)
            {
                // Clearing the beacon bits does not stop tracking here;
                // BeaconTrackingManager.StopTracking keeps it on while IsBeaconScanEnabled.
                StateMachine.Manager.ChangeBeaconTrackingStatus().StartTracking();
            }
        }
    }

    /// <summary>
    /// The Dräger gas detector chosen in the settings and the alarms it reports.
    /// </summary>
    public class DragerManager : IDragerManager
    {
        private readonly ApplicationStateManager _manager;

        public DragerManager(ApplicationStateManager manager)
        {
            _manager = manager;
        }

        public DragerDevice CurrentDeviceInfo { get; private set; }

        public bool IsAlarmDetected { get; private set; }

        public async Task<bool> Start(DragerDevice device)
        {
            // The device is remembered even when sending fails. The alarm flag, holder state and
            // notice change only after the event was sent.
            CurrentDeviceInfo = device;
            var isSent = await send(device);
            if (isSent)
            {
                IsAlarmDetected = true;
                _manager.Holder.Set(device.State);
                _manager.Notify(StateKind.DragerAlarmStarted, device);
            }

            return isSent;
        }

        public async Task<bool> Stop(DragerDevice device)
        {
            CurrentDeviceInfo = device;
            var isSent = await send(device);
            // Stopping clears the alarm locally whatever the send returned; only the return value
            // reports a failure.
            IsAlarmDetected = false;
            _manager.Holder.Set(DragerEventType.OK);
            _manager.Notify(StateKind.DragerAlarmStopped, device);
            return isSent;
        }

        private static Task<bool> send(DragerDevice device)
        {
            // Kind carries the state's enum name and ExtraData its hex form, time-stamped now.
            return ApplicationStateManager.Services.DragerService.SendDragerState(new DragerEventDto
            {
                EventTimestamp = ApplicationStateManager.Now,
                Kind = device.State.ToString(),
                ExtraData = device.StateHex
            });
        }

        public void ConnectCurrentDevice(string mac)
        {
            Config.Application.DragerAddress = mac;
            // The new device object carries only the address.
            CurrentDeviceInfo = new DragerDevice { Address = mac };
            ApplicationStateManager.Services.DragerObserver.UpdateConnectedDevice();
        }

        public void ForgetCurrentDevice()
        {
            // Forgetting stores an empty address and clears the device before the observer is
            // told.
            Config.Application.DragerAddress = string.Empty;
            CurrentDeviceInfo = null;
            ApplicationStateManager.Services.DragerObserver.UpdateConnectedDevice();
        }
    }
}
