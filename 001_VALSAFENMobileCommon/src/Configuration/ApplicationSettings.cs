/*
 * Exposes typed app settings, and every read and write goes straight to an ISettings store. Most
 * properties call the private get and set overloads. These take the key from the calling
 * property's name, so each property name is its storage key, and the literal passed to get is the
 * value seen until something is written. Enum values pass through the int overloads and DateTime
 * values go to the store directly. Object and dictionary values use the GetDeserialized and
 * SetWithSerializing extensions with an explicit nameof key. DeviceId is the one getter that can
 * write: it creates and stores an identifier the first time it is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Configuration
{
    /// <summary>
    /// Application settings kept in the device settings store, each under its property name.
    /// </summary>
    public class ApplicationSettings : IApplicationSettings
    {
        /// <summary>
        /// Keys are bare property names, so another class handed the same ISettings shares this key
        /// space and must not use these names for other data.
        /// </summary>
        private readonly ISettings _settings;

        public ApplicationSettings(ISettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// The literal default picks the get overload: true or false goes to the bool one, 60 to
        /// int, 1.0 to double and null to string. That default is returned only until the setter
        /// has written a value, and from then on the stored value wins even if it equals the
        /// default.
        /// </summary>
        public bool IsVibrationEnabled { get => get(true); set => set(value); }
        public bool IsGpsScanningEnabled { get => get(true); set => set(value); }
        public bool IsBeaconScanningEnabled { get => get(false); set => set(value); }
        public bool IsBleSupported { get => get(true); set => set(value); }
        public bool IsRssiFilterEnabled { get => get(false); set => set(value); }
        public bool IsAlwaysActive { get => get(false); set => set(value); }
        public int LocationUpdateIntervalSeconds { get => get(60); set => set(value); }
        public int PackageModeUpdateIntervalSeconds { get => get(300); set => set(value); }
        public int ConnectionLostDelaySeconds { get => get(60); set => set(value); }
        public int AppModeDetectionTimeoutMinutes { get => get(5); set => set(value); }
        public bool IsContinuousScanning { get => get(false); set => set(value); }
        public int EmergencySoundId { get => get(0); set => set(value); }
        public int NewAlarmNotificationSoundId { get => get(0); set => set(value); }
        public int AlarmChangedNotificationSoundId { get => get(0); set => set(value); }
        public bool IsNewAlarmToneEnabled { get => get(true); set => set(value); }
        public bool IsAlarmChangedToneEnabled { get => get(true); set => set(value); }
        public int MandownTimeoutIntervalSeconds { get => get(30); set => set(value); }
        public int PreMandownTimeoutIntervalSeconds { get => get(15); set => set(value); }
        public bool IsMandownEnabled { get => get(false); set => set(value); }
        public int MinBeaconRssi { get => get(-90); set => set(value); }
        public int MapType { get => get(0); set => set(value); }
        public int MapOption { get => get(0); set => set(value); }
        public string PhoneNumber1 { get => get(null); set => set(value); }
        public string PhoneNumber2 { get => get(null); set => set(value); }
        public string PhoneNumber3 { get => get(null); set => set(value); }
        public string Skype1 { get => get(null); set => set(value); }
        public string Skype2 { get => get(null); set => set(value); }
        public string Skype3 { get => get(null); set => set(value); }
        public bool IsCallingEnabled { get => get(false); set => set(value); }
        public bool IsSilentMode { get => get(false); set => set(value); }
        public int LoopCount { get => get(3); set => set(value); }
        public double MaxNoiseValue { get => get(1.0); set => set(value); }
        public bool IsCalibrated { get => get(false); set => set(value); }
        /// <summary>
        /// AccelerometerData has no get/set overload, so this uses the GetDeserialized and
        /// SetWithSerializing extensions and passes nameof explicitly, since those take no caller
        /// name; the default when nothing is stored is null.
        /// </summary>
        public AccelerometerData RestPosition { get => _settings.GetDeserialized<AccelerometerData>(nameof(RestPosition), null); set => _settings.SetWithSerializing(nameof(RestPosition), value); }
        public int CheckAccelerometerPeriodMs { get => get(1000); set => set(value); }
        public string PackageModeOption { get => get(null); set => set(value); }
        public double LastSendDateTime { get => get(0); set => set(value); }
        public bool IsValsafenButtonControlEnabled { get => get(false); set => set(value); }
        /// <summary>
        /// Enums are stored as their int value: the setter casts to int, which selects the int
        /// overload, and the getter casts back. An unset value reads as the member with value 0,
        /// and a stored int with no matching member still casts without error. BeaconModeOption and
        /// NetworkDeviceMode work the same way.
        /// </summary>
        public ApplicationModeBehavior ApplicationModeBehavior { get => (ApplicationModeBehavior)get(0); set => set((int)value); }
        public bool InactiveIntervalMode { get => get(false); set => set(value); }
        public int InactiveTimeout { get => get(30); set => set(value); }
        public bool PermamentLocationTracking { get => get(false); set => set(value); }
        public int PermamentLocationTrackingInterval { get => get(5); set => set(value); }
        public bool IsLifecheckOnDisconnection { get => get(false); set => set(value); }
        public int LifecheckOnDisconnectionInterval { get => get(30); set => set(value); }
        public bool ConnectionSoundEnabled { get => get(false); set => set(value); }
        public int AccuracyFilter { get => get(50); set => set(value); }
        public bool IsMandownChargingMode { get => get(false); set => set(value); }
        public bool DontShowAgainCharging { get => get(false); set => set(value); }
        public bool IsRestPositionEnabled { get => get(false); set => set(value); }
        public bool IsAutostartEnabled { get => get(true); set => set(value); }
        public bool IsGpsAccuracyFilterEnabled { get => get(false); set => set(value); }
        public bool IsLifecheckAccuracyFilterEnabled { get => get(false); set => set(value); }
        public BeaconMode BeaconModeOption { get => (BeaconMode)get(0); set => set((int)value); }
        public bool IsActiveDuringGpsOn { get => get(false); set => set(value); }
        public bool IsAudioDeviceHandlerEnabled { get => get(false); set => set(value); }
        public bool IsDragerEnabled { get => get(false); set => set(value); }
        public bool IsAutoBeaconOn { get => get(false); set => set(value); }
        public NetworkDeviceMode NetworkDeviceMode { get => (NetworkDeviceMode)get(0); set => set((int)value); }

        /// <summary>
        /// Read-only and created on first use. When the stored value is null or empty, a new Guid
        /// formatted with "N" (32 hex digits, no hyphens) is stored under DeviceId and returned,
        /// and every later read returns that same text.
        /// </summary>
        public string DeviceId
        {
            get
            {
                var deviceId = get(null);
                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = Guid.NewGuid().ToString("N");
                    set(deviceId);
                }
                return deviceId;
            }
        }

        public string DragerAddress { get => get(null); set => set(value); }
        public bool IsDebug { get => get(false); set => set(value); }
        public bool IsLogLocal { get => get(false); set => set(value); }
        /// <summary>
        /// The helpers have no DateTime overload, so DateTime goes to the store directly;
        /// DateTime.MinValue is what an unset key reads as, and ActiveExpirationDate does the same.
        /// </summary>
        public DateTime LogTimeout { get => _settings.GetValueOrDefault(nameof(LogTimeout), DateTime.MinValue); set => _settings.AddOrUpdateValue(nameof(LogTimeout), value); }
        public bool IsTelegramLog { get => get(false); set => set(value); }
        /// <summary>
        /// The default is a new empty dictionary built on every read. Only the setter writes to the
        /// store, so after changing a returned dictionary, assign it back for the change to be
        /// kept. CarSystemNames, HeadsetNames and LastMapLocation follow the same pattern.
        /// </summary>
        public Dictionary<string, List<string>> ChatLoggers { get => _settings.GetDeserialized(nameof(ChatLoggers), new Dictionary<string, List<string>>()); set => _settings.SetWithSerializing(nameof(ChatLoggers), value); }
        public Dictionary<string, string> CarSystemNames { get => _settings.GetDeserialized(nameof(CarSystemNames), new Dictionary<string, string>()); set => _settings.SetWithSerializing(nameof(CarSystemNames), value); }
        public Dictionary<string, string> HeadsetNames { get => _settings.GetDeserialized(nameof(HeadsetNames), new Dictionary<string, string>()); set => _settings.SetWithSerializing(nameof(HeadsetNames), value); }
        public bool IsLowVolume { get => get(false); set => set(value); }
        public bool HideOwnAlarms { get => get(false); set => set(value); }
        public bool IsTrafficLightEnabled { get => get(false); set => set(value); }
        public GpsLocation LastMapLocation { get => _settings.GetDeserialized(nameof(LastMapLocation), new GpsLocation()); set => _settings.SetWithSerializing(nameof(LastMapLocation), value); }
        public string ConfirmationNotificationId { get => get(null); set => set(value); }
        public DateTime ActiveExpirationDate { get => _settings.GetValueOrDefault(nameof(ActiveExpirationDate), DateTime.MinValue); set => _settings.AddOrUpdateValue(nameof(ActiveExpirationDate), value); }
        public bool IsLifecheckOnDisconnectionActiveInCharger { get => get(true); set => set(value); }
        public bool IsLoudNewAlarmToneEnabled { get => get(false); set => set(value); }
        public bool IsLoudAlarmChangedToneEnabled { get => get(false); set => set(value); }
        public bool IsUpdateNotificationEnabled { get => get(true); set => set(value); }
        public bool IsPttButtonEnabled { get => get(false); set => set(value); }
        public bool IsXCoverEmergencyButtonEnabled { get => get(false); set => set(value); }

        /// <summary>
        /// [CallerMemberName] makes the compiler fill key with the name of the calling member,
        /// which inside a property accessor is the property name, for get and set alike. Renaming a
        /// property therefore changes its key: a value stored under the old name is no longer read,
        /// and the default comes back. If a helper were called from a method, the key would be that
        /// method's name.
        /// </summary>
        private bool get(bool defaultValue, [CallerMemberName] string key = null) => _settings.GetValueOrDefault(key, defaultValue);
        private int get(int defaultValue, [CallerMemberName] string key = null) => _settings.GetValueOrDefault(key, defaultValue);
        private double get(double defaultValue, [CallerMemberName] string key = null) => _settings.GetValueOrDefault(key, defaultValue);
        private string get(string defaultValue, [CallerMemberName] string key = null) => _settings.GetValueOrDefault(key, defaultValue);
        /// <summary>
        /// The value's type picks the overload, and the value is stored under the same
        /// caller-derived key the matching get reads.
        /// </summary>
        private void set(bool value, [CallerMemberName] string key = null) => _settings.AddOrUpdateValue(key, value);
        private void set(int value, [CallerMemberName] string key = null) => _settings.AddOrUpdateValue(key, value);
        private void set(double value, [CallerMemberName] string key = null) => _settings.AddOrUpdateValue(key, value);
        private void set(string value, [CallerMemberName] string key = null) => _settings.AddOrUpdateValue(key, value);
    }
}
