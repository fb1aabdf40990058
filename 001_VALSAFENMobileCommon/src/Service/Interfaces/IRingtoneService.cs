/*
 * Declares the app's sound and vibration calls: many Play methods that return an int, matching
 * Stop methods for the alarm, pre-alarm and settings sounds, vibration by VibrationPower, hooks
 * for the start and end of an incoming call, switches between maximum and normal notification
 * sound, and lists of sound names with the current choice for the emergency, alarm-change and new
 * alarm-change sounds. ISoundPlayerBuilder takes play and stop calls as Func<IRingtoneService,
 * int> and Action<IRingtoneService>. So a builder's play delegate can be r => r.PlayAlarmAudio()
 * and its stop delegate r => r.StopAlarmAudio().
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IRingtoneService
    {
        void PlayTest();

        void Vibration(VibrationPower type);

        int PlayCustomNotificationAudio();

        int PlayAlarmAudio();

        int PlayBeepAudio();

        int PlayNoServiceAudio();

        int PlayRejectAudio();

        int PlayRejectCanceledAudio();

        int PlayNoInetAudio();

        int PlayFunctionTestRequireAudio();

        void StopAlarmAudio();

        int PlayPreAlarmAudio();

        void StopPreAlarmAudio();

        void SwitchSound();

        List<string> EmergencySounds { get; }

        List<string> AlarmChangeSounds { get; }

        List<string> NewAlarmChangeSounds { get; }

        string EmergencySound { get; }

        string AlarmChangeSound { get; }

        string NewAlarmChangeSound { get; }

        void IncomingCallStart();

        void IncomingCallEnd();

        void SetMaxNotificationSound();

        void SetNormalNotificationSound();

        void UpdateSettings();

        /// <summary>
        /// Unlike the parameterless Play methods, this one is told which SoundSetting to play and
        /// an int id, and returns nothing.
        /// </summary>
        void PlaySettingsSound(SoundSetting soundSetting, int id);

        void StopSettingsSound();

        int PlayLifecheckPreAlarmAudio();
        int PlayFTAcceptAudio();
        int PlayFTRejectAudio();
        void PlayNotification();
    }
}
