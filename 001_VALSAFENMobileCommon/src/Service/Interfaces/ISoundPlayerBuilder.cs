/*
 * Declares a fluent builder for ISoundPlayer. Each Set method returns the builder, so calls chain.
 * The play and stop sounds are delegates over IRingtoneService. Build ends the chain.
 */
using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ISoundPlayerBuilder
    {
        ISoundPlayerBuilder SetPlaySound(Func<IRingtoneService, int> sound);

        ISoundPlayerBuilder SetStopSound(Action<IRingtoneService> sound);

        ISoundPlayerBuilder SetAutoReleae(bool enable);

        /// <summary>
        /// forHeadset defaults to false, so a call with two arguments such as
        /// SetSoundSettings(true, false) leaves it off.
        /// </summary>
        ISoundPlayerBuilder SetSoundSettings(bool max, bool loudspeaker, bool forHeadset = false);

        ISoundPlayer Build();
    }
}
