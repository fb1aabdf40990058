/*
 * Fluent builder for sound players over the ringtone service. Set calls fill the builder's fields,
 * and Build copies them into a new SoundPlayer. A player with max set raises the alarm volume when
 * played and restores it when stopped or auto-released. Each end of playback raises
 * OnAudioFinished.
 */
using System;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Builds players over the platform ringtone service; each Build starts from empty settings
    /// again, so one builder serves many players.
    /// </summary>
    public class SoundPlayerBuilder : ISoundPlayerBuilder
    {
        private readonly ISoundPlayerManager _soundPlayerManager;
        private readonly IRingtoneService _ringtoneService;
        private readonly IAudioDeviceManager _audioDeviceManager;

        /// <summary>
        /// The int this callback returns is discarded by the player.
        /// </summary>
        private Func<IRingtoneService, int> _playSound;
        private Action<IRingtoneService> _stopSound;
        private bool _autoRelease;
        /// <summary>
        /// These three mirror SetSoundSettings and stay false until it is called.
        /// </summary>
        private bool _max;
        private bool _loudspeaker;
        private bool _forHeadset;

        public SoundPlayerBuilder(ISoundPlayerManager soundPlayerManager, IRingtoneService ringtoneService, IAudioDeviceManager audioDeviceManager)
        {
            _soundPlayerManager = soundPlayerManager;
            _ringtoneService = ringtoneService;
            _audioDeviceManager = audioDeviceManager;
        }

        public ISoundPlayerBuilder SetPlaySound(Func<IRingtoneService, int> sound)
        {
            _playSound = sound;
            return this;
        }

        public ISoundPlayerBuilder SetStopSound(Action<IRingtoneService> sound)
        {
            _stopSound = sound;
            return this;
        }

        public ISoundPlayerBuilder SetAutoReleae(bool enable)
        {
            _autoRelease = enable;
            return this;
        }

        public ISoundPlayerBuilder SetSoundSettings(bool max, bool loudspeaker, bool forHeadset)
        {
            _max = max;
            _loudspeaker = loudspeaker;
            _forHeadset = forHeadset;
            return this;
        }

        public ISoundPlayer Build()
        {
            // The player takes a snapshot of the current settings, so the reset that follows does
            // not touch it.
            var player = new SoundPlayer(this);
            _playSound = null;
            _stopSound = null;
            // Defaults for the next player: no sounds, no auto release and normal volume.
            _autoRelease = _max = _loudspeaker = _forHeadset = false;
            return player;
        }

        /// <summary>
        /// With a headset connected and forHeadset set, the sound goes to the headset instead of
        /// the loudspeaker. An auto-released player is done as soon as it has started.
        /// </summary>
        private class SoundPlayer : ISoundPlayer
        {
            private readonly ISoundPlayerManager _soundPlayerManager;
            private readonly IRingtoneService _ringtoneService;
            private readonly IAudioDeviceManager _audioDeviceManager;
            private readonly Func<IRingtoneService, int> _playSound;
            private readonly Action<IRingtoneService> _stopSound;
            private readonly bool _autoRelease;
            private readonly bool _max;
            private readonly bool _loudspeaker;
            private readonly bool _forHeadset;
            /// <summary>
            /// True between Play and the first finish; Stop does nothing while it is false.
            /// </summary>
            private bool _isPlaying;

            public SoundPlayer(SoundPlayerBuilder builder)
            {
                _soundPlayerManager = builder._soundPlayerManager;
                _ringtoneService = builder._ringtoneService;
                _audioDeviceManager = builder._audioDeviceManager;
                _playSound = builder._playSound;
                _stopSound = builder._stopSound;
                _autoRelease = builder._autoRelease;
                _max = builder._max;
                _loudspeaker = builder._loudspeaker;
                _forHeadset = builder._forHeadset;
            }

            public event EventHandler OnAudioFinished;

            public void Play()
            {
                if (_max)
                {
                    // The headset is checked at play time, not at build time. With all three
                    // settings on, a plugged-in wired headset makes the argument false and no
                    // headset makes it true. Without loudspeaker, it is always false.
                    _soundPlayerManager.SetMaxAlarmVolume(_loudspeaker && !(_forHeadset && _audioDeviceManager.IsHeadset));
                }

                _isPlaying = true;
                // A player built without a play sound still marks itself as playing and still
                // changes the volume.
                _playSound?.Invoke(_ringtoneService);
                if (_autoRelease)
                {
                    // Finishing at once restores the volume and raises OnAudioFinished right away.
                    // A later Stop then does nothing, and the stop sound is never called.
                    finish();
                }
            }

            public void Stop()
            {
                if (!_isPlaying)
                {
                    return;
                }

                _stopSound?.Invoke(_ringtoneService);
                finish();
            }

            public void Vibrate(VibrationPower type)
            {
                // Vibration goes straight to the ringtone service, whether or not a sound is
                // playing.
                _ringtoneService.Vibration(type);
            }

            private void finish()
            {
                _isPlaying = false;
                if (_max)
                {
                    // Only a player that raised the volume restores it.
                    _soundPlayerManager.SetOriginalVolume();
                }

                OnAudioFinished?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
