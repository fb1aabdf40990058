/*
 * Lifecheck progress: None (zero), Countdown, Alarm and ResetAlarm.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum LifecheckState
    {
        None = 0,
        Countdown,
        Alarm,
        ResetAlarm
    }   
}
