/*
 * Ties the shared ringtone settings logic to the new-alarm sound. It registers as
 * SoundSetting.NewAlarm, takes its choices and current sound from the ringtone service's
 * NewAlarmChange members, and stores the chosen id as NewAlarmNotificationSoundId.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    public class NewAlarmRingtoneSettingsService : RingtoneSettingsService, INewAlarmRingtoneSettingsService
    {
        public NewAlarmRingtoneSettingsService(IRingtoneService ringtoneService)
            : base(ringtoneService, SoundSetting.NewAlarm)
        {
        }

        public override IEnumerable<string> SoundNames => _ringtoneService.NewAlarmChangeSounds;

        protected override string CurrentSound => _ringtoneService.NewAlarmChangeSound;

        protected override int SoundId
        {
            get => Config.Application.NewAlarmNotificationSoundId;
            set => Config.Application.NewAlarmNotificationSoundId = value;
        }
    }
}
