/*
 * Maps a chosen sound name to its position in SoundNames, which a subclass keeps as SoundId and
 * reads back through CurrentSound. Each instance is bound at construction to one SoundSetting, and
 * previews play that setting's stored sound.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Picks one of the ringtone service's sounds for one use: the choice is stored as its index
    /// in the settings and previewed through the ringtone service.
    /// </summary>
    public abstract class RingtoneSettingsService : IRingtoneSettingsService
    {
        protected readonly IRingtoneService _ringtoneService;
        private readonly SoundSetting _soundSetting;

        protected RingtoneSettingsService(IRingtoneService ringtoneService, SoundSetting soundSetting)
        {
            _ringtoneService = ringtoneService;
            _soundSetting = soundSetting;
        }

        public abstract IEnumerable<string> SoundNames { get; }

        public string Sound
        {
            get => CurrentSound;
            set
            {
                // A name not in SoundNames gives -1 and changes nothing; for names A, B, C the
                // value "B" gives 1. A repeated name resolves to its first position.
                var index = new List<string>(SoundNames).IndexOf(value);
                if (index >= 0)
                {
                    SoundId = index;
                    // Runs only after a real change, once SoundId already holds the new index.
                    _ringtoneService.UpdateSettings();
                }
            }
        }

        protected abstract string CurrentSound { get; }

        protected abstract int SoundId { get; set; }

        public void PlaySettingsSound()
        {
            // Plays the stored index, so a preview right after setting Sound uses the new choice.
            _ringtoneService.PlaySettingsSound(_soundSetting, SoundId);
        }

        public void StopSettingsSound()
        {
            _ringtoneService.StopSettingsSound();
        }
    }
}
