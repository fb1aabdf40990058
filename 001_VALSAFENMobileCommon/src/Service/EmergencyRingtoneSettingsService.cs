/*
 * Ties the shared ringtone settings logic to the emergency sound. The choices and current sound
 * come from the ringtone service, and the chosen id is stored as EmergencySoundId in the
 * application settings.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    public class EmergencyRingtoneSettingsService : RingtoneSettingsService, IEmergencyRingtoneSettingsService
    {
        public EmergencyRingtoneSettingsService(IRingtoneService ringtoneService)
            : base(ringtoneService, SoundSetting.Emergency)
        {
        }

        public override IEnumerable<string> SoundNames => _ringtoneService.EmergencySounds;

        protected override string CurrentSound => _ringtoneService.EmergencySound;

        protected override int SoundId
        {
            get => Config.Application.EmergencySoundId;
            set => Config.Application.EmergencySoundId = value;
        }
    }
}
