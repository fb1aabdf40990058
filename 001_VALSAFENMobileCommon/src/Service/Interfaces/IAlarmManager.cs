namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IAlarmManager
    {
        /// <summary>
        /// Whether the profile shows the organisation's alarm list.
        /// </summary>
        bool IsAlarmViewEnabled { get; }
    }
}
