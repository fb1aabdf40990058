using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// The emergency sound and the contacts called during an alarm.
    /// </summary>
    public class SoundSettingsViewModel : BaseSettingsViewModel
    {
        private readonly IEmergencyRingtoneSettingsService _emergencyRingtone;

        public SoundSettingsViewModel(IStatusBarService statusBarService, IEmergencyRingtoneSettingsService emergencyRingtone) : base(statusBarService)
        {
            _emergencyRingtone = emergencyRingtone;
            EmergencySoundCommand = new Command(async () => await Navigation.PushAsync<SoundPickerViewModel>((picker, page) => picker.Init(_emergencyRingtone)));
            Contacts = Enumerable.Range(1, 3).Select(slot => new ContactItem(slot, () => Changed(nameof(Contacts)))).ToList();
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            NotifyPropertyChanged(nameof(EmergencySound));
            Contacts.ForEach(c => c.Load());
        }

        public Command EmergencySoundCommand { get; }

        public string EmergencySound => _emergencyRingtone.Sound;

        public bool IsCallingEnabled
        {
            get => Config.Application.IsCallingEnabled;
            set
            {
                Config.Application.IsCallingEnabled = value;
                Changed();
            }
        }

        public List<ContactItem> Contacts { get; }
    }
}
