using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The user's profile: name and phone number sent to the portal, the country (whose portal is the
    /// server), the group size, and the organisation and device id the portal knows the user by.
    /// </summary>
    public class ProfileViewModel : BaseViewModel
    {
        private const string _Tag = nameof(ProfileViewModel);

        /// <summary>
        /// The largest group size offered; the portal sends only the user's own.
        /// </summary>
        private const int _GroupSizeLimit = 10;

        private readonly IAuthService _authService;
        private readonly IDialogService _dialogService;
        private int _selectedCountryIndex = -1;
        private string _firstName;
        private string _lastName;
        private string _phoneNumber;

        public ProfileViewModel(IAuthService authService, IDialogService dialogService)
        {
            _authService = authService;
            _dialogService = dialogService;

            SendCommand = new Command(async () => await send());
            ShowGroupSizePickerCommand = new Command(async () => await showGroupSizePicker());
            ShowGroupProfileCommand = new Command(() => _dialogService.ShowDialog(Resources.ProfileTitle, $"{Organization}{Environment.NewLine}{ProfileId}", Resources.OK));
        }

        /// <summary>
        /// The languages of the app's texts (name, code); they exist in English only.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Languages { get; } = new[] { new KeyValuePair<string, string>("English", "en") };

        public int SelectedLanguageIndex => 0;

        /// <summary>
        /// Set by the view: fills its country picker from <see cref="Countries"/> once they are loaded.
        /// </summary>
        public Action RegionsLoaded { get; set; }

        public List<CountryDto> Countries { get; private set; }

        /// <summary>
        /// Choosing another country makes its portal the server and tells the resolver.
        /// </summary>
        public int SelectedCountryIndex
        {
            get => _selectedCountryIndex;
            set
            {
                if (value == _selectedCountryIndex || Countries == null || value < 0 || value >= Countries.Count)
                {
                    return;
                }

                _selectedCountryIndex = value;
                Config.Account.SelectedCountry = Countries[value];
                _authService.SendRegionSelected(Countries[value], LogEventType.RegionChanged);
            }
        }

        public string FirstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        public string LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public string Organization => Config.Account.UserProfile.Organization;

        public string ProfileId => Config.Application.DeviceId;

        public int GroupSize => Config.Account.UserProfile.MaxGroupSize;

        public bool IsGroupEnabled => Config.Account.UserProfile.GroupEnabled;

        /// <summary>
        /// Sends name and phone number to the portal.
        /// </summary>
        public ICommand SendCommand { get; }

        public ICommand ShowGroupSizePickerCommand { get; }

        public ICommand ShowGroupProfileCommand { get; }

        /// <summary>
        /// Shows the profile as stored, then as the portal has it, and the countries.
        /// </summary>
        public override async void OnViewAppearing()
        {
            base.OnViewAppearing();

            showStoredProfile();
            await loadProfile();

            Countries = await _authService.GetCountries();
            if (Countries != null)
            {
                _selectedCountryIndex = Countries.FindIndex(c => c.ID == Config.Account.SelectedCountry.ID);
                RegionsLoaded?.Invoke();
            }
        }

        private void showStoredProfile()
        {
            var profile = Config.Account.UserProfile;
            FirstName = profile.FirstName;
            LastName = profile.LastName;
            PhoneNumber = profile.PhoneNumber;
            NotifyPropertyChanged(nameof(Organization));
            NotifyPropertyChanged(nameof(GroupSize));
            NotifyPropertyChanged(nameof(IsGroupEnabled));
        }

        /// <summary>
        /// Getting the profile stores it (see AuthService).
        /// </summary>
        private async Task loadProfile()
        {
            if (await _authService.GetProfile() != null)
            {
                showStoredProfile();
            }
        }

        private async Task send()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            if (await _authService.UpdateUserProfile(FirstName, LastName, PhoneNumber, Config.Application.IsLifecheckOnDisconnection,
                Config.Application.LifecheckOnDisconnectionInterval * 60, GroupSize))
            {
                var profile = Config.Account.UserProfile;
                profile.FirstName = FirstName;
                profile.LastName = LastName;
                profile.PhoneNumber = PhoneNumber;
                profile.RaiseUserProfileUpdated();
            }
            else
            {
                Lo.Warn(_Tag, "profile not updated");
            }

            IsBusy = false;
        }

        private async Task showGroupSizePicker()
        {
            await _dialogService.ShowGroupSizeAndSendToServerDialog(GroupSize, Math.Max(GroupSize, _GroupSizeLimit));
            await loadProfile();
        }
    }
}
