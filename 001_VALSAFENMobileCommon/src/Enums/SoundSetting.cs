namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// The sound setting a tone is picked for.
    /// </summary>
    public enum SoundSetting
    {
        Emergency,
        NewAlarm,
        AlarmChanged
    }
}
