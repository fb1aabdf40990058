/*
 * Emergency state, either None (pinned to zero) or Alarm.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum EmergencyState
    {
        None = 0,
        Alarm
    }
}
