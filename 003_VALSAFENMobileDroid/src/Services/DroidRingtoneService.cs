/*
 * Plays the app's sounds from raw resources by name, and handles vibration, the notification
 * volume and the alarm during calls. The single instance keeps each live MediaPlayer in a table
 * keyed by a rising id. Play registers a player with a completion handler, and stop removes the
 * player from the table and releases it. The alarm, pre-alarm and settings preview remember their
 * ids, so starting one again stops the previous player. Chosen sound names are cached from the
 * application configuration until UpdateSettings clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Uri = Android.Net.Uri;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Plays the app's sounds (raw resources by name) with MediaPlayer and vibrates. Each Play*
    /// returns the id of its player; the alarm and pre-alarm loop until stopped.
    /// </summary>
    public class DroidRingtoneService : IRingtoneService
    {
        /// <summary>
        /// The private constructor allows only this instance, so player ids, the call flag and the
        /// saved volume are shared by all callers.
        /// </summary>
        public static DroidRingtoneService Instance { get; } = new DroidRingtoneService();

        /// <summary>
        /// Holds only players not yet stopped. A missing id means the sound has ended or was
        /// stopped.
        /// </summary>
        private readonly Dictionary<int, MediaPlayer> _players = new Dictionary<int, MediaPlayer>();
        /// <summary>
        /// Ids start at 1, so a tracked id still at its default of 0 never matches a player, and
        /// stopping it does nothing.
        /// </summary>
        private int _lastId;
        private int _alarmId;
        private int _preAlarmId;
        private int _settingsId;
        private bool _alarmPausedByCall;
        private int? _normalNotificationVolume;
        private string _emergencySound;
        private string _alarmChangeSound;
        private string _newAlarmChangeSound;

        private DroidRingtoneService()
        {
        }

        private static Context context => Application.Context;

        private static AudioManager audioManager => (AudioManager)context.GetSystemService(Context.AudioService);

        public List<string> EmergencySounds { get; } = new List<string> { "siren", "horn", "alarm_bell" };

        public List<string> AlarmChangeSounds { get; } = new List<string> { "chime", "ding", "pling" };

        public List<string> NewAlarmChangeSounds { get; } = new List<string> { "gong", "chime", "ding" };

        /// <summary>
        /// Cached on first read. An out-of-range setting is clamped: id 5 with three sounds picks
        /// index 2, "alarm_bell", and -1 picks index 0.
        /// </summary>
        public string EmergencySound => _emergencySound ??= pick(EmergencySounds, Config.Application.EmergencySoundId);

        public string AlarmChangeSound => _alarmChangeSound ??= pick(AlarmChangeSounds, Config.Application.AlarmChangedNotificationSoundId);

        public string NewAlarmChangeSound => _newAlarmChangeSound ??= pick(NewAlarmChangeSounds, Config.Application.NewAlarmNotificationSoundId);

        /// <summary>
        /// The sounds chosen in the settings are read again on next use.
        /// </summary>
        public void UpdateSettings()
        {
            _emergencySound = _alarmChangeSound = _newAlarmChangeSound = null;
        }

        private static string pick(List<string> sounds, int id) => sounds[Math.Clamp(id, 0, sounds.Count - 1)];

        private int play(string sound, bool looping = false, Stream stream = Stream.Alarm)
        {
            var player = MediaPlayer.Create(context, Uri.Parse($"android.resource://{context.PackageName}/raw/{sound}"));
            player.SetAudioStreamType(stream);
            player.Looping = looping;
            int id;
            lock (_players)
            {
                id = ++_lastId;
                // The player is registered under the lock before Start, so an early completion
                // already finds its entry.
                _players[id] = player;
            }
            // Completion does not fire for looping players, so the alarm and pre-alarm stay in the
            // table until they are stopped.
            player.Completion += (s, e) => stop(id);
            player.Start();
            return id;
        }

        private void stop(int id)
        {
            MediaPlayer player;
            lock (_players)
            {
                // Removing under the lock makes a second stop for the same id do nothing, so
                // completion and an explicit stop never release the player twice.
                if (!_players.Remove(id, out player))
                    return;
            }
            player.Stop();
            player.Release();
        }

        private bool isPlaying(int id)
        {
            lock (_players) return _players.ContainsKey(id);
        }

        public void PlayTest() => play(EmergencySound);

        /// <summary>
        /// Vibrates for 1500 ms at High power and 500 ms otherwise.
        /// </summary>
        public void Vibration(VibrationPower type)
        {
            ((Vibrator)context.GetSystemService(Context.VibratorService)).Vibrate(type == VibrationPower.High ? 1500 : 500);
        }

        public int PlayCustomNotificationAudio() => play(AlarmChangeSound, stream: Stream.Notification);

        public int PlayAlarmAudio()
        {
            // Stops any alarm already playing, so only one alarm loops at a time.
            StopAlarmAudio();
            return _alarmId = play(EmergencySound, true);
        }

        public void StopAlarmAudio()
        {
            // Cleared so that an explicit stop during a call is not undone when the call ends.
            _alarmPausedByCall = false;
            stop(_alarmId);
        }

        public int PlayPreAlarmAudio()
        {
            StopPreAlarmAudio();
            return _preAlarmId = play("prealarm", true);
        }

        public void StopPreAlarmAudio() => stop(_preAlarmId);

        public int PlayBeepAudio() => play("beep");

        public int PlayNoServiceAudio() => play("no_service");

        public int PlayRejectAudio() => play("reject");

        public int PlayRejectCanceledAudio() => play("reject_canceled");

        public int PlayNoInetAudio() => play("no_inet");

        public int PlayFunctionTestRequireAudio() => play("functiontest_require");

        public int PlayLifecheckPreAlarmAudio() => play("lifecheck_prealarm");

        public int PlayFTAcceptAudio() => play("functiontest_accept");

        public int PlayFTRejectAudio() => play("functiontest_reject");

        /// <summary>
        /// Switches the output between loudspeaker and earpiece.
        /// </summary>
        public void SwitchSound()
        {
            audioManager.SpeakerphoneOn = !audioManager.SpeakerphoneOn;
        }

        /// <summary>
        /// The alarm sound pauses while a call rings or runs, and comes back after it.
        /// </summary>
        public void IncomingCallStart()
        {
            if (!isPlaying(_alarmId))
                return;
            // Calls stop directly because StopAlarmAudio would clear the flag set on the next
            // line.
            stop(_alarmId);
            _alarmPausedByCall = true;
        }

        public void IncomingCallEnd()
        {
            // Restarts the alarm from the beginning under a new id. PlayAlarmAudio clears the flag
            // again through StopAlarmAudio.
            if (_alarmPausedByCall)
                PlayAlarmAudio();
        }

        public void SetMaxNotificationSound()
        {
            // Only the first call saves the volume, so repeated calls do not overwrite the user's
            // level with the maximum.
            _normalNotificationVolume ??= audioManager.GetStreamVolume(Stream.Notification);
            audioManager.SetStreamVolume(Stream.Notification, audioManager.GetStreamMaxVolume(Stream.Notification), VolumeNotificationFlags.None);
        }

        public void SetNormalNotificationSound()
        {
            if (_normalNotificationVolume == null)
                return;
            audioManager.SetStreamVolume(Stream.Notification, _normalNotificationVolume.Value, VolumeNotificationFlags.None);
            // Cleared so that the next raise saves the current level again.
            _normalNotificationVolume = null;
        }

        public void PlaySettingsSound(SoundSetting soundSetting, int id)
        {
            StopSettingsSound();
            // Any setting other than Emergency or NewAlarm previews the alarm change sounds. The
            // id is clamped by pick.
            var sounds = soundSetting == SoundSetting.Emergency ? EmergencySounds
                : soundSetting == SoundSetting.NewAlarm ? NewAlarmChangeSounds : AlarmChangeSounds;
            _settingsId = play(pick(sounds, id));
        }

        public void StopSettingsSound() => stop(_settingsId);

        public void PlayNotification()
        {
            // Plays nothing when the new alarm tone is turned off in the configuration.
            if (Config.Application.IsNewAlarmToneEnabled)
                play(NewAlarmChangeSound, stream: Stream.Notification);
        }
    }
}
