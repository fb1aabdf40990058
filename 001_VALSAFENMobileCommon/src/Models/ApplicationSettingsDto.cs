/*
 * Carries the stored application settings as plain get/set properties to satisfy
 * IStoredApplicationSettings. They cover feature switches, timing values, sound ids, contact
 * entries and mode enums, with no validation, defaults or logic of their own.
 */
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Models
{
    /// <summary>
    /// A new instance holds CLR defaults only: false for switches, 0 for numbers, null for strings
    /// and the zero member of each enum.
    /// </summary>
    public class ApplicationSettingsDto : IStoredApplicationSettings
    {
        public bool IsVibrationEnabled { get; set; }
        public bool IsGpsScanningEnabled { get; set; }
        public bool IsBeaconScanningEnabled { get; set; }
        public bool IsBleSupported { get; set; }
        public bool IsRssiFilterEnabled { get; set; }
        public bool IsAlwaysActive { get; set; }
        /// <summary>
        /// Interval and timeout values are unchecked ints: a zero or negative number is stored as
        /// given, and the unit appears only in each name.
        /// </summary>
        public int LocationUpdateIntervalSeconds { get; set; }
        public int PackageModeUpdateIntervalSeconds { get; set; }
        public int ConnectionLostDelaySeconds { get; set; }
        public int AppModeDetectionTimeoutMinutes { get; set; }
        public bool IsContinuousScanning { get; set; }
        /// <summary>
        /// Sound selections are stored as integer ids, not as sound objects or file names.
        /// </summary>
        public int EmergencySoundId { get; set; }
        public int NewAlarmNotificationSoundId { get; set; }
        public int AlarmChangedNotificationSoundId { get; set; }
        public bool IsNewAlarmToneEnabled { get; set; }
        public bool IsAlarmChangedToneEnabled { get; set; }
        public int MandownTimeoutIntervalSeconds { get; set; }
        public int PreMandownTimeoutIntervalSeconds { get; set; }
        public bool IsMandownEnabled { get; set; }
        /// <summary>
        /// A plain int threshold that nothing here bounds or clamps.
        /// </summary>
        public int MinBeaconRssi { get; set; }
        public int MapType { get; set; }
        public int MapOption { get; set; }
        /// <summary>
        /// Three numbered phone slots and, below them, three Skype slots are separate properties,
        /// so callers pick an entry by property rather than by index.
        /// </summary>
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }
        public string PhoneNumber3 { get; set; }
        public string Skype1 { get; set; }
        public string Skype2 { get; set; }
        public string Skype3 { get; set; }
        public bool IsCallingEnabled { get; set; }
        public bool IsSilentMode { get; set; }
        public int LoopCount { get; set; }
        public double MaxNoiseValue { get; set; }
        public bool IsCalibrated { get; set; }
        public int CheckAccelerometerPeriodMs { get; set; }
        public string PackageModeOption { get; set; }
        /// <summary>
        /// Kept as a double rather than a DateTime, so its meaning depends on the code that writes
        /// it.
        /// </summary>
        public double LastSendDateTime { get; set; }
        public bool IsValsafenButtonControlEnabled { get; set; }
        public ApplicationModeBehavior ApplicationModeBehavior { get; set; }
        public bool InactiveIntervalMode { get; set; }
        public int InactiveTimeout { get; set; }
        public bool PermamentLocationTracking { get; set; }
        public int PermamentLocationTrackingInterval { get; set; }
        public bool IsLifecheckOnDisconnection { get; set; }
        public int LifecheckOnDisconnectionInterval { get; set; }
        public bool ConnectionSoundEnabled { get; set; }
        public int AccuracyFilter { get; set; }
        public bool IsMandownChargingMode { get; set; }
        public bool DontShowAgainCharging { get; set; }
        public bool IsRestPositionEnabled { get; set; }
        public bool IsAutostartEnabled { get; set; }
        public bool IsGpsAccuracyFilterEnabled { get; set; }
        public bool IsLifecheckAccuracyFilterEnabled { get; set; }
        public BeaconMode BeaconModeOption { get; set; }
        public bool IsActiveDuringGpsOn { get; set; }
        public bool IsAudioDeviceHandlerEnabled { get; set; }
        public bool IsDragerEnabled { get; set; }
        public bool IsAutoBeaconOn { get; set; }
        public NetworkDeviceMode NetworkDeviceMode { get; set; }
    }
}
