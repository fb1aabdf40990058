namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// PreAlarm was added after Alarm, so its value is two even though it comes first in time.
    /// </summary>
    public enum MandownState
    {
        None = 0,
        Alarm,
        PreAlarm // PreAlarm -> ManDown (after a countdown)
    }
}
