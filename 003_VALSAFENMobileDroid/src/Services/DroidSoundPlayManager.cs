using Android.App;
using Android.Content;
using Android.Media;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Puts the alarm stream to full volume (and the loudspeaker on) for an alarm, keeps it there
    /// while the alarm lasts, and gives the user's settings back afterwards.
    /// </summary>
    public class DroidSoundPlayManager : ISoundPlayerManager
    {
        public static DroidSoundPlayManager Instance { get; } = new DroidSoundPlayManager();

        private int? _originalVolume;
        private bool _originalSpeakerphone;

        private static AudioManager audioManager => (AudioManager)Application.Context.GetSystemService(Context.AudioService);

        public void SetMaxAlarmVolume(bool loudspeaker)
        {
            if (_originalVolume == null)
            {
                _originalVolume = audioManager.GetStreamVolume(Stream.Alarm);
                _originalSpeakerphone = audioManager.SpeakerphoneOn;
            }
            audioManager.SetStreamVolume(Stream.Alarm, audioManager.GetStreamMaxVolume(Stream.Alarm), VolumeNotificationFlags.None);
            audioManager.SpeakerphoneOn = loudspeaker;
        }

        public void SetOriginalVolume()
        {
            if (_originalVolume == null)
                return;
            audioManager.SetStreamVolume(Stream.Alarm, _originalVolume.Value, VolumeNotificationFlags.None);
            audioManager.SpeakerphoneOn = _originalSpeakerphone;
            _originalVolume = null;
        }

        /// <summary>
        /// While an alarm has the volume, a change by the user is undone.
        /// </summary>
        public void PreventSoundChangeDuringAlarm()
        {
            if (_originalVolume != null && audioManager.GetStreamVolume(Stream.Alarm) < audioManager.GetStreamMaxVolume(Stream.Alarm))
                audioManager.SetStreamVolume(Stream.Alarm, audioManager.GetStreamMaxVolume(Stream.Alarm), VolumeNotificationFlags.None);
        }
    }
}
