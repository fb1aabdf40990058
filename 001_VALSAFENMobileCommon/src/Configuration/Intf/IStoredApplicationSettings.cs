/*
 * Declares the portal-managed subset of application settings as plain get/set properties with no
 * logic of their own. ApplicationSettings has a property of the same name and type for each
 * member, stored under that name. Its RestPosition, DeviceId, logging and name-dictionary settings
 * lie outside this interface.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Configuration.Intf
{
    /// <summary>
    /// Application settings the portal stores and sends (ApplicationSettingsDto); units as in the names.
    /// </summary>
    public interface IStoredApplicationSettings
    {
        bool IsVibrationEnabled { get; set; }
        bool IsGpsScanningEnabled { get; set; }
        bool IsBeaconScanningEnabled { get; set; }
        bool IsBleSupported { get; set; }
        bool IsRssiFilterEnabled { get; set; }
        bool IsAlwaysActive { get; set; }
        int LocationUpdateIntervalSeconds { get; set; }
        int PackageModeUpdateIntervalSeconds { get; set; }
        int ConnectionLostDelaySeconds { get; set; }
        int AppModeDetectionTimeoutMinutes { get; set; }
        bool IsContinuousScanning { get; set; }
        int EmergencySoundId { get; set; }
        int NewAlarmNotificationSoundId { get; set; }
        int AlarmChangedNotificationSoundId { get; set; }
        bool IsNewAlarmToneEnabled { get; set; }
        bool IsAlarmChangedToneEnabled { get; set; }
        /// <summary>
        /// When nothing is stored, ApplicationSettings gives 30 here and 15 for
        /// PreMandownTimeoutIntervalSeconds.
        /// </summary>
        int MandownTimeoutIntervalSeconds { get; set; }
        int PreMandownTimeoutIntervalSeconds { get; set; }
        bool IsMandownEnabled { get; set; }
        int MinBeaconRssi { get; set; }
        int MapType { get; set; }
        int MapOption { get; set; }
        /// <summary>
        /// The call function tests read PhoneNumber1 and Skype1 through Config.Application and skip
        /// the call when the value is null or empty; the second and third entries play no part
        /// there.
        /// </summary>
        string PhoneNumber1 { get; set; }
        string PhoneNumber2 { get; set; }
        string PhoneNumber3 { get; set; }
        string Skype1 { get; set; }
        string Skype2 { get; set; }
        string Skype3 { get; set; }
        bool IsCallingEnabled { get; set; }
        bool IsSilentMode { get; set; }
        int LoopCount { get; set; }
        double MaxNoiseValue { get; set; }
        bool IsCalibrated { get; set; }
        /// <summary>
        /// Counted in milliseconds, unlike the second- and minute-based intervals above;
        /// ApplicationSettings defaults it to 1000.
        /// </summary>
        int CheckAccelerometerPeriodMs { get; set; }
        string PackageModeOption { get; set; }
        double LastSendDateTime { get; set; }
        bool IsValsafenButtonControlEnabled { get; set; }
        /// <summary>
        /// Typed as an enum here, while ApplicationSettings stores it as its int value; an unset
        /// value reads as the member with value 0. BeaconModeOption and NetworkDeviceMode are kept
        /// the same way.
        /// </summary>
        ApplicationModeBehavior ApplicationModeBehavior { get; set; }
        bool InactiveIntervalMode { get; set; }
        int InactiveTimeout { get; set; }
        bool PermamentLocationTracking { get; set; }
        int PermamentLocationTrackingInterval { get; set; }
        bool IsLifecheckOnDisconnection { get; set; }
        int LifecheckOnDisconnectionInterval { get; set; }
        bool ConnectionSoundEnabled { get; set; }
        int AccuracyFilter { get; set; }
        bool IsMandownChargingMode { get; set; }
        bool DontShowAgainCharging { get; set; }
        bool IsRestPositionEnabled { get; set; }
        bool IsAutostartEnabled { get; set; }
        bool IsGpsAccuracyFilterEnabled { get; set; }
        bool IsLifecheckAccuracyFilterEnabled { get; set; }
        BeaconMode BeaconModeOption { get; set; }
        bool IsActiveDuringGpsOn { get; set; }
        bool IsAudioDeviceHandlerEnabled { get; set; }
        bool IsDragerEnabled { get; set; }
        bool IsAutoBeaconOn { get; set; }
        NetworkDeviceMode NetworkDeviceMode { get; set; }
    }
}
