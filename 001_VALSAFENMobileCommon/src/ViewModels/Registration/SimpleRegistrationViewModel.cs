using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Registration
{
    /// <summary>
    /// The registration form: the resolver's countries, the user's details and consent. Sending
    /// selects the country (its portal becomes the server URL), registers the user and this device
    /// there and opens the main pages once the profile has come.
    /// </summary>
    public class SimpleRegistrationViewModel : BaseViewModel
    {
        private const string _Tag = nameof(SimpleRegistrationViewModel);

        private readonly IAuthService _authService;
        private readonly Command _sendCommand;
        private bool _isUserFormVisible;
        private string _firstName;
        private string _lastName;
        private string _organization;
        private string _phoneNumber;
        private bool _isOrganizationValid = true;
        private bool _isPhoneNumberValid = true;
        private int _selectedCountryIndex = -1;
        private bool _canHandlePersonalData;

        public SimpleRegistrationViewModel(IAuthService authService, IPlatformFeatureService platformFeatureService)
        {
            _authService = authService;

            HyperlinkCommand = new Command<string>(url => platformFeatureService.Browse(url));
            _sendCommand = new Command(async () => await send(), () => IsDataValid);
        }

        /// <summary>
        /// Set by the view: fills its country picker from <see cref="Countries"/> once they are loaded.
        /// </summary>
        public Action RegionsLoaded { get; set; }

        public List<CountryDto> Countries { get; private set; }

        /// <summary>
        /// The form shows once the countries are loaded.
        /// </summary>
        public bool IsUserFormVisible
        {
            get => _isUserFormVisible;
            private set => setField(ref _isUserFormVisible, value);
        }

        public string FirstName
        {
            get => _firstName;
            set => setField(ref _firstName, value);
        }

        public string LastName
        {
            get => _lastName;
            set => setField(ref _lastName, value);
        }

        public string Organization
        {
            get => _organization;
            set => setField(ref _organization, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => setField(ref _phoneNumber, value);
        }

        /// <summary>
        /// Set by the view's validators; organization and phone number are also required here.
        /// </summary>
        public bool IsOrganizationValid
        {
            get => _isOrganizationValid;
            set => setField(ref _isOrganizationValid, value);
        }

        public bool IsPhoneNumberValid
        {
            get => _isPhoneNumberValid;
            set => setField(ref _isPhoneNumberValid, value);
        }

        /// <summary>
        /// Index into <see cref="Countries"/>; -1 while none is chosen.
        /// </summary>
        public int SelectedCountryIndex
        {
            get => _selectedCountryIndex;
            set => setField(ref _selectedCountryIndex, value);
        }

        public bool CanHandlePersonalData
        {
            get => _canHandlePersonalData;
            set => setField(ref _canHandlePersonalData, value);
        }

        public bool IsDataValid => !string.IsNullOrWhiteSpace(Organization) && !string.IsNullOrWhiteSpace(PhoneNumber)
            && IsOrganizationValid && IsPhoneNumberValid && CanHandlePersonalData
            && Countries != null && SelectedCountryIndex >= 0 && SelectedCountryIndex < Countries.Count;

        /// <summary>
        /// Opens the privacy policy; the parameter is its URL.
        /// </summary>
        public ICommand HyperlinkCommand { get; }

        public ICommand SendCommand => _sendCommand;

        /// <summary>
        /// The countries are asked for once, when the page first appears.
        /// </summary>
        public override async void OnViewAppearing()
        {
            base.OnViewAppearing();

            if (Countries != null || IsBusy)
            {
                return;
            }

            IsBusy = true;
            var countries = await _authService.GetCountries();
            IsBusy = false;
            if (countries == null)
            {
                Lo.Warn(_Tag, "no countries");
                return;
            }

            Countries = countries;
            CountriesLoaded();
            RegionsLoaded?.Invoke();
            IsUserFormVisible = true;
        }

        /// <summary>
        /// Called once the countries are there, before the view fills its picker.
        /// </summary>
        protected virtual void CountriesLoaded()
        {
        }

        /// <summary>
        /// The user to register at the chosen country's portal.
        /// </summary>
        protected virtual UserDto CreateUser(CountryDto country)
        {
            return new UserDto { FirstName = FirstName, LastName = LastName, Organization = Organization, PhoneNumber = PhoneNumber, CountryId = country.ID };
        }

        private async Task send()
        {
            if (!IsDataValid || IsBusy)
            {
                return;
            }

            IsBusy = true;
            var country = Countries[SelectedCountryIndex];
            Config.Account.SelectedCountry = country;
            await _authService.SendRegionSelected(country, LogEventType.Registration);

            var registered = await _authService.RegisterUser(CreateUser(country)) && await _authService.RegisterAndGetProfile() != null;
            IsBusy = false;
            if (registered)
            {
                Config.Account.UserProfile.RaiseUserProfileUpdated();
                (Application.Current as IApplication)?.ShowMainContent();
            }
            else
            {
                Lo.Warn(_Tag, "registration at {0} refused", country.RegionUrl);
            }
        }

        private void setField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (SetProperty(ref field, value, propertyName))
            {
                NotifyPropertyChanged(nameof(IsDataValid));
                _sendCommand.ChangeCanExecute();
            }
        }
    }
}
