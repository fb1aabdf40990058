using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// The organisation's alarms shown on this device.
    /// </summary>
    public interface IAlarmManager
    {
        /// <summary>
        /// The alarm list tab is shown.
        /// </summary>
        bool IsAlarmViewEnabled { get; }

        /// <summary>
        /// The number of the organisation's open alarms, as the alarm list last loaded them.
        /// </summary>
        int AlarmCount { get; set; }

        event EventHandler AlarmCountChanged;
    }
}
