/*
 * Binds the shared ringtone-settings logic to the alarm-changed sound: the list and current sound
 * come from IRingtoneService, and the chosen id lives in Config.Application.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    public class AlarmChangeRingtoneSettingsService : RingtoneSettingsService, IAlarmChangeRingtoneSettingsService
    {
        public AlarmChangeRingtoneSettingsService(IRingtoneService ringtoneService)
            : base(ringtoneService, SoundSetting.AlarmChanged)
        {
        }

        public override IEnumerable<string> SoundNames => _ringtoneService.AlarmChangeSounds;

        protected override string CurrentSound => _ringtoneService.AlarmChangeSound;

        /// <summary>
        /// Reads and writes go straight to Config.Application, so a chosen sound persists with the
        /// other application settings.
        /// </summary>
        protected override int SoundId
        {
            get => Config.Application.AlarmChangedNotificationSoundId;
            set => Config.Application.AlarmChangedNotificationSoundId = value;
        }
    }
}
