using System;

namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// Bit flags: several statuses can be set together, so test them with HasFlag or a mask, never
    /// with equality. For example, 2 | 64 = 66 means a gas alarm together with low battery.
    /// </summary>
    [Flags]
    public enum DragerEventType
    {
        /// <summary>
        /// Zero means no flag is set; HasFlag(OK) is always true, so compare against it with
        /// equality.
        /// </summary>
        OK = 0, // alle flags UIT
        STATUS_ALARM_HORN = 1, // bit 1 : IS828 Horn alarm joined
        STATUS_ALARM_GAS = 2, // bit 2 : IS828 Component alarm (gas alarm) alarm joined
        STATUS_ALARM_DEVICE = 4, // bit 3 : IS828 Device Alarm alarm joined
        STATUS_ALARM_GAS_HIGH = 8,  // bit 4 : IS828 High range alarm joined
        STATUS_NOT_IN_ON_STATE = 16, // bit 5 : IS828 not in “On” state  (state changed to ‘Clean Air Test” / " Penalty OFF"/ "OFF")
        STATUS_ALARM_ACKNOWLEDGED = 32, // bit 6 : IS828 alarm Acknowledged
        STATUS_BATTERY_LOW = 64, // bit 7 : IS828 Battery low
        STATUS_NOT_COMPLIANT = 128 // bit 8 : IS828 unit has become non-compliant (alarm history has been reset)
    }
}
