using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// Picks the sound of one use (emergency, new alarm, alarm change): a tapped sound is stored
    /// and played; leaving the screen stops it.
    /// </summary>
    public class SoundPickerViewModel : BaseSettingsViewModel
    {
        private IRingtoneSettingsService _ringtoneSettingsService;

        public SoundPickerViewModel(IStatusBarService statusBarService) : base(statusBarService)
        {
        }

        /// <summary>
        /// The picker is for the sound the service stands for.
        /// </summary>
        public void Init(IRingtoneSettingsService ringtoneSettingsService)
        {
            _ringtoneSettingsService = ringtoneSettingsService;
            NotifyPropertyChanged(string.Empty);
        }

        public string Title => Resources.SoundTitle;

        public IEnumerable<string> Sounds => _ringtoneSettingsService?.SoundNames;

        /// <summary>
        /// A name that is not one of the sounds is refused.
        /// </summary>
        public string SelectedSound
        {
            get => _ringtoneSettingsService?.Sound;
            set
            {
                if (value == null || value == SelectedSound)
                {
                    return;
                }

                _ringtoneSettingsService.Sound = value;
                if (_ringtoneSettingsService.Sound == value)
                {
                    _ringtoneSettingsService.PlaySettingsSound();
                    Changed();
                }
            }
        }

        public override void OnViewDisappearing()
        {
            _ringtoneSettingsService?.StopSettingsSound();
            base.OnViewDisappearing();
        }
    }
}
