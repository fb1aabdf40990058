/*
 * Extends the SoundMode updater with calls for mute on, mute off, silent on, sound mode off, and
 * low volume.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface ISoundModeManager : IStateUpdater<SoundMode>
    {
        void MuteOn();

        void MuteOff();

        void SilentOn();

        void SoundModeOff();

        void OnLowVolume();
    }
}
