/*
 * Declares volume control for alarms: setting maximum alarm volume with a loudspeaker flag,
 * restoring the original volume, and preventing sound changes during an alarm.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ISoundPlayerManager
    {
        void SetMaxAlarmVolume(bool loudspeaker);

        void SetOriginalVolume();

        void PreventSoundChangeDuringAlarm();
    }
}
