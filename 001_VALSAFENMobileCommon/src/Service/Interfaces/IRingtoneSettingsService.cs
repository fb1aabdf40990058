/*
 * Declares a sound chooser: the names on offer, the settable selected Sound, and playing or
 * stopping the settings sound.
 */
using System.Collections.Generic;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IRingtoneSettingsService
    {
        IEnumerable<string> SoundNames { get; }

        string Sound { get; set; }

        void PlaySettingsSound();

        void StopSettingsSound();
    }
}
