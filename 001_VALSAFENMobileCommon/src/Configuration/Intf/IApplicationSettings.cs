using System;
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Configuration.Intf
{
    /// <summary>
    /// Application settings of this device: the stored (portal) settings plus values kept only here.
    /// </summary>
    public interface IApplicationSettings : IStoredApplicationSettings
    {
        /// <summary>
        /// Made once on first read and kept.
        /// </summary>
        string DeviceId { get; }

        string DragerAddress { get; set; }
        bool IsDebug { get; set; }
        bool IsLogLocal { get; set; }

        /// <summary>
        /// Local logging ends at this time.
        /// </summary>
        DateTime LogTimeout { get; set; }

        bool IsTelegramLog { get; set; }

        /// <summary>
        /// Telegram chats by logger tag.
        /// </summary>
        Dictionary<string, List<string>> ChatLoggers { get; set; }

        /// <summary>
        /// Known car kits and headsets, name by device id.
        /// </summary>
        Dictionary<string, string> CarSystemNames { get; set; }
        Dictionary<string, string> HeadsetNames { get; set; }

        bool IsLowVolume { get; set; }

        /// <summary>
        /// The alarm list leaves out the alarms this device raised.
        /// </summary>
        bool HideOwnAlarms { get; set; }

        /// <summary>
        /// The feature bar shows the traffic light (the app's state as a coloured banner).
        /// </summary>
        bool IsTrafficLightEnabled { get; set; }

        /// <summary>
        /// Where the map opens: the last tracking fix.
        /// </summary>
        GpsLocation LastMapLocation { get; set; }
        string ConfirmationNotificationId { get; set; }

        /// <summary>
        /// End of the active time of a test package.
        /// </summary>
        DateTime ActiveExpirationDate { get; set; }

        /// <summary>
        /// Choices of the settings screens that the portal does not keep.
        /// </summary>
        bool IsLifecheckOnDisconnectionActiveInCharger { get; set; }
        bool IsLoudNewAlarmToneEnabled { get; set; }
        bool IsLoudAlarmChangedToneEnabled { get; set; }
        bool IsUpdateNotificationEnabled { get; set; }
        bool IsPttButtonEnabled { get; set; }
        bool IsXCoverEmergencyButtonEnabled { get; set; }

        /// <summary>
        /// The sample calibrated as man-down's rest position (IsCalibrated); null when none.
        /// </summary>
        AccelerometerData RestPosition { get; set; }
    }
}
