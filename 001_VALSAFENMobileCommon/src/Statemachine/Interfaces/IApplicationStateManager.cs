/*
 * Declares the entry point for changing the app's state and listening to it: listener registration
 * keyed by StateKind, and one method per state that returns an updater for it. Simple states come
 * back as IStateUpdater<T>, whose To takes the new value and a needNotification flag that defaults
 * to true. Richer states come back as managers, such as IEmergencyManager or IBleScanManager, with
 * their own operations. A change is a two-step call: ChangeDemoModeState().To(mode, false) sets
 * demo mode with needNotification false.
 */
using System;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IApplicationStateManager
    {
        IEventObserver EventObserver { get; }

        /// <summary>
        /// The generic form's callback receives a T value and the plain form's receives nothing.
        /// isUIThread defaults to false.
        /// </summary>
        void AddListener<T>(StateKind stateKind, Action<T> stateChangedCallback, bool isUIThread = false);

        void AddListener(StateKind stateKind, Action stateChangedCallback, bool isUIThread = false);

        /// <summary>
        /// Removal takes the same StateKind, callback and isUIThread as AddListener; pass the same
        /// delegate instance and flag that were given when adding.
        /// </summary>
        void RemoveListener<T>(StateKind stateKind, Action<T> stateChangedCallback, bool isUIThread = false);

        void RemoveListener(StateKind stateKind, Action stateChangedCallback, bool isUIThread = false);

        IStateUpdater<EventState> ChangeEventState();

        IApplicationModeManager ChangeApplicationModeState();

        IStateUpdater<PackageMode> ChangePackageModeState();

        IStateUpdater<ChargingState> ChangeChargingState();

        IStateUpdater<DemoMode> ChangeDemoModeState();

        IStateUpdater<LimitedMode> ChangeLimitedModeState();

        IStateUpdater<RestrictedMode> ChangeRestrictedModeState();

        IStateUpdater<ConfigurationMode> ChangeConfigurationModeState();

        IStateUpdater<CallingState> ChangeCallingState();

        IEmergencyManager ChangeEmergencyState();

        ILifecheckManager ChangeLifecheckState();

        IMandownManager ChangeMandownState();

        IStateUpdater<ApplicationStatus> ChangeApplicationStatus();

        ILocationTrackingManager ChangeLocationTrackingStatus();

        IBeaconTrackingManager ChangeBeaconTrackingStatus();

        IStateUpdater<ForbiddenState> ChangeForbiddenState();

        IStateUpdater<ApplicationModeBehavior> ChangeApplicationModeBehaviorState();

        IPermamentLocationTrackingManager ChangePermamentLocationTrackingState();

        ILifecheckDisconnectModeManager ChangeLifecheckDisconnectMode();

        INetworkStateManager ChangeNetworkState();

        IInactiveIntervalManager ChangeInactiveIntervalMode();

        IBleScanManager ChangeScanMode();

        IStateUpdater<ApplicationModeGpsBehavior> ChangeApplicationModeGpsBehaviorState();

        IDragerManager ChangeDragerEventState();

        IStateUpdater<DragerState> ChangeDragerState();

        /// <summary>
        /// The only updater getter here without the Change prefix, though it returns an
        /// ISoundModeManager like the others return updaters.
        /// </summary>
        ISoundModeManager SoundModeManager();

        IStateUpdater<NetworkDeviceMode> ChangeNetworkDeviceMode();

        IStateUpdater<DragerMode> ChangeDragerMode();

        IStateUpdater<DragerPacState> ChangeDragerPacState();
    }
}
