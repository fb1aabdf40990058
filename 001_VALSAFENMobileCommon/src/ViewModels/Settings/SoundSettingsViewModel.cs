/*
 * Holds the emergency sound and the calling settings. The sound name comes from the emergency
 * ringtone service, which the sound picker changes. Three contact slots are built once and
 * reloaded each time the page appears. Switching calling on stores the flag and then requests the
 * call and phone-state permissions without waiting for them.
 */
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
        private readonly IPermissionService _permissionService;

        public SoundSettingsViewModel(IStatusBarService statusBarService, IEmergencyRingtoneSettingsService emergencyRingtone, IPermissionService permissionService) : base(statusBarService)
        {
            _emergencyRingtone = emergencyRingtone;
            _permissionService = permissionService;
            EmergencySoundCommand = new Command(async () => await Navigation.PushAsync<SoundPickerViewModel>((picker, page) => picker.Init(_emergencyRingtone)));
            // Slots are numbered 1, 2 and 3. Each item gets a callback that raises Changed for
            // Contacts, so an edit in any slot marks the whole list as changed.
            Contacts = Enumerable.Range(1, 3).Select(slot => new ContactItem(slot, () => Changed(nameof(Contacts)))).ToList();
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            NotifyPropertyChanged(nameof(EmergencySound));
            // Each item's Load runs on every appearance; the list itself is built once and never
            // replaced.
            Contacts.ForEach(c => c.Load());
        }

        public Command EmergencySoundCommand { get; }

        public string EmergencySound => _emergencyRingtone.Sound;

        /// <summary>
        /// Switched on, it asks for the permissions the calls need: placing them, and the phone state
        /// that tells when one ends.
        /// </summary>
        public bool IsCallingEnabled
        {
            get => Config.Application.IsCallingEnabled;
            set
            {
                Config.Application.IsCallingEnabled = value;
                Changed();
                if (value)
                {
                    // Runs only when switched on; switching off asks for nothing. The setter
                    // returns before the permission prompts finish.
                    askCallPermissions();
                }
            }
        }

        /// <summary>
        /// Being async void, it is not awaited by the setter. The phone-state check starts only
        /// after the call-permission check has completed.
        /// </summary>
        private async void askCallPermissions()
        {
            await _permissionService.CheckCallPermission();
            await _permissionService.CheckPhoneStatePermission();
        }

        public List<ContactItem> Contacts { get; }
    }
}
