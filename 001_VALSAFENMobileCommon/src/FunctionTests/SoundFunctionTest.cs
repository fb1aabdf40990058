/*
 * Builds a new sound player on each Start that plays and stops the alarm audio, and releases it on
 * Stop; the outcome comes from the user's Yes or No answer, not from code here.
 */
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.FunctionTests
{
    /// <summary>
    /// Plays the alarm at full volume; the user answers whether it was heard.
    /// </summary>
    public class SoundFunctionTest : IUserFunctionTest
    {
        private readonly ISoundPlayerBuilder _soundPlayerBuilder;
        private ISoundPlayer _player;

        public SoundFunctionTest(ISoundPlayerBuilder soundPlayerBuilder)
        {
            _soundPlayerBuilder = soundPlayerBuilder;
        }

        public string Name => Resources.SoundTitle;

        public string Question => Resources.SoundTitle;

        public string Yes => Resources.Yes;

        public string No => Resources.No;

        public void Start()
        {
            // Stops a player left from an earlier Start, so a repeated Start does not leave two
            // alarm sounds playing.
            _player?.Stop();
            _player = _soundPlayerBuilder
                .SetPlaySound(r => r.PlayAlarmAudio())
                .SetStopSound(r => r.StopAlarmAudio())
                .SetSoundSettings(true, true, false)
                .Build();
            _player.Play();
        }

        public void Stop()
        {
            _player?.Stop();
            // Cleared, so a second Stop does nothing.
            _player = null;
        }
    }
}
