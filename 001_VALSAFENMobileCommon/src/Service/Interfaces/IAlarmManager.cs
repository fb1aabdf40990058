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
    }
}
