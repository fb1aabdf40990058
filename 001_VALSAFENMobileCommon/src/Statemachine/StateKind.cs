namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Listeners register by these keys.
    /// </summary>
    public enum StateKind
    {
        /// <summary>
        /// Entries are named by their own names; stored or sent values depend on each entry's
        /// position.
        /// </summary>
        Event,
        ApplicationMode,
        PackageMode,
        Charge,
        DemoMode,
        LimitedMode,
        RestrictedMode,
        ConfigurationMode,
        EmergencyFired,
        EmergencyIsSend,
        EmergencyCanceled,
        LifecheckFired,
        TestLifecheckFired,
        LifecheckReset,
        LifecheckCountdownTick,
        LifecheckCountdownStart,
        LifecheckCountdownStop,
        LifecheckCanceled,
        LifecheckDisconnectModeChanged,
        LifecheckDisconnect,
        MandownFired,
        MandownCanceled,
        MandownCountdownTick,
        /// <summary>
        /// Countdown start and stop entries are kept apart from the lifecheck-specific ones.
        /// </summary>
        CountdownStarted,
        CountdownStopped,
        RemoteLifecheckStarted,
        LifecheckContinued,
        RemoteLifecheckNotStarted,
        AlarmNotStarted,
        MandownResetTimer,
        ApplicationResume,
        ApplicationPause,
        CallStarted,
        CallEnded,
        BeaconTrackingStarted,
        BeaconTrackingStopped,
        BeaconUpdate,
        LocationTrackingStarted,
        LocationTrackingStopped,
        TrackingUpdate,
        PermamentLocationUpdate,
        LocationAccuracyChanged,
        LocationTrackingFailedToStart,
        PermamentLocationTrackingStateChanged,
        PermamentLocationTrackingDataUpdated,
        ForbiddenStateChanged,
        ApplicationModeBehaviorChanged,
        InactiveIntervalModeChanged,
        /// <summary>
        /// Raised when the network state changes.
        /// </summary>
        NetworkStateCharge,
        NetworkDeviceModeChanged,
        ActiveDuringGpsChanged,
        WaitingApplicationModeActivation,
        SingleTrackingUpdate,
        FinishedApplicationModeActivation,
        DragerAlarmStarted,
        DragerAlarmStopped,
        DragerStateChanged,
        BleScanModeChanged,
        SoundMode,
        LowVolume,
        /// <summary>
        /// Raised with the kinds above for the screens: Package with PackageMode, PreAlarm and
        /// Emergency (with the pre-alarm's EventKind and seconds) when a man-down pre-alarm starts,
        /// Alarming when an emergency or man-down alarm is raised, Lifecheck when a lifecheck alarm
        /// is raised.
        /// </summary>
        Package,
        PreAlarm,
        Emergency,
        Alarming,
        Lifecheck,
        DragerMode,
        DragerPacStateChanged,
    }
}
