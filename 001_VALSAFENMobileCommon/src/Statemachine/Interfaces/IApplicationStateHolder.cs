/*
 * Declares a read-only view of the app's state machine, with one Current property per state kind.
 * The kinds run from event, mode and package through emergency, lifecheck, mandown, tracking,
 * network and sound to the Drager states. Each property has only a getter; the matching setters
 * are the updaters returned by IApplicationStateManager's Change methods. For example,
 * ChangeNetworkState returns an INetworkStateManager, which is an IStateUpdater<NetworkState>.
 * Three long values sit beside the lifecheck, emergency and mandown states, named as the time each
 * started.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IApplicationStateHolder
    {
        EventState CurrentEventState { get; }

        ApplicationMode CurrentApplicationMode { get; }

        PackageMode CurrentPackageMode { get; }

        ChargingState CurrentChargingState { get; }

        DemoMode CurrentDemoModeState { get; }

        LimitedMode CurrentLimitedModeState { get; }

        RestrictedMode CurrentRestrictedModeState { get; }

        ConfigurationMode CurrentConfigurationModeState { get; }

        EmergencyState CurrentEmergencyState { get; }

        LifecheckState CurrentLifecheckState { get; }

        MandownState CurrentMandownState { get; }

        ApplicationStatus CurrentApplicationStatus { get; }

        CallingState CurrentCallingState { get; }

        LocationTracking CurrentLocationTracking { get; }

        BeaconTracking CurrentBeaconTracking { get; }

        long LifecheckStartedTimeSpan { get; }

        long EmergencyStartedTimeSpan { get; }

        long MandownStartedTimeSpan { get; }

        ForbiddenState CurrentForbiddenState { get; }

        ApplicationModeBehavior CurrentApplicationModeBehaviorState { get; }

        PermamentLocationTracking CurrentPermamentLocationTracking { get; }

        LifecheckDisconnectMode CurrentLifecheckDisconnectMode { get; }

        NetworkState CurrentNetworkState { get; }

        InactiveIntervalMode CurrentInactiveIntervalMode { get; }

        BleScanMode CurrentBleScanMode { get; }

        /// <summary>
        /// Named CurrentGpsBehavior but typed ApplicationModeGpsBehavior; its updater comes from
        /// ChangeApplicationModeGpsBehaviorState.
        /// </summary>
        ApplicationModeGpsBehavior CurrentGpsBehavior { get; }

        /// <summary>
        /// Typed DragerEventType; the matching ChangeDragerEventState returns IDragerManager, which
        /// has its own Start and Stop rather than a To method.
        /// </summary>
        DragerEventType CurrentDragerEventState { get; }

        DragerState CurrentDragerState { get; }

        SoundMode CurrentSoundModeState { get; }

        NetworkDeviceMode CurrentNetworkDeviceMode { get; }

        DragerMode CurrentDragerMode { get; }

        DragerPacState CurrentDragerPacState { get; }
    }
}
