/*
 * Keeps the signed-in account's details in a key-value settings store. Phone number, names and
 * selected country are loaded from the store on first read, then kept in memory, and every setter
 * writes both to memory and to the store. The auth token and server base URL are not cached and
 * are read from the store each time. Choosing a country also changes the server base URL.
 */
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Extensions;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Configuration
{
    public class AccountSettings : IAccountSettings
    {
        private readonly Plugin.Settings.Abstractions.ISettings _settings;
        private readonly IBeaconSettings _beaconSettings;

        /// <summary>
        /// Store keys; renaming one stops earlier saved values from being found.
        /// </summary>
        private static string _PhoneNumberKey = "login";
        private static string _FirstNameKey = "firstname";
        private static string _LastNameKey = "lastname";
        private static string _SelectedCountry = "_SelectedCountry";

        private static string _ServerBaseUrl = "serverbaseurl";

        private static string _AuthTokenKey = "AuthToken";
        private static string _NotificationTokenKey = "NotificationToken";

        private string _phoneNumber;
        private string _firstName;
        private string _lastName;
        private CountryDto _selecteCountry;
        private IUserProfileSettings _userProfile;

        public AccountSettings(Plugin.Settings.Abstractions.ISettings settings, IBeaconSettings beaconSettings)
        {
            _settings = settings;
            _beaconSettings = beaconSettings;
        }

        public string PhoneNumber
        {
            get
            {
                // Null means not loaded yet; a missing key loads as "", which is then cached, so
                // the store is read only once per instance.
                if (_phoneNumber == null)
                    _phoneNumber = _settings.GetValueOrDefault(_PhoneNumberKey, "");
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                _settings.AddOrUpdateValue(_PhoneNumberKey, value);
            }
        }

        public string FirstName
        {
            get
            {
                if (_firstName == null)
                    _firstName = _settings.GetValueOrDefault(_FirstNameKey, "");
                return _firstName;
            }
            set
            {
                _firstName = value;
                _settings.AddOrUpdateValue(_FirstNameKey, value);
            }
        }

        public string LastName
        {
            get
            {
                if (_lastName == null)
                    _lastName = _settings.GetValueOrDefault(_LastNameKey, "");
                return _lastName;
            }
            set
            {
                _lastName = value;
                _settings.AddOrUpdateValue(_LastNameKey, value);
            }
        }

        public CountryDto SelectedCountry
        {
            get
            {
                // A new, empty CountryDto is passed as the fallback for when nothing has been
                // stored under this key.
                if (_selecteCountry == null)
                    _selecteCountry = _settings.GetDeserialized(_SelectedCountry, new CountryDto());
                return _selecteCountry;
            }
            set
            {
                _selecteCountry = value;
                // The region URL is written before the country itself is saved; a null country
                // leaves the stored base URL unchanged.
                if (_selecteCountry != null)
                    ServerBaseUrl = _selecteCountry.RegionUrl;
                _settings.SetWithSerializing(_SelectedCountry, value);
            }
        }

        /// <summary>
        /// Created on first access and reused after that, sharing this instance's store and beacon
        /// settings.
        /// </summary>
        public IUserProfileSettings UserProfile => _userProfile ?? (_userProfile = new UserProfileSettings(_settings, _beaconSettings));

        public string AuthToken
        {
            get
            {
                // Read from the store on every access with no in-memory copy, unlike the name
                // fields.
                return _settings.GetValueOrDefault(_AuthTokenKey, string.Empty);
            }
            set
            {
                _settings.AddOrUpdateValue(_AuthTokenKey, value);
            }
        }

        public string ServerBaseUrl
        {
            get
            {
                return _settings.GetValueOrDefault(_ServerBaseUrl, string.Empty);
            }
            // Private, so this URL changes only when SelectedCountry is set to a non-null country.
            private set
            {
                _settings.AddOrUpdateValue(_ServerBaseUrl, value);
            }
        }
    }
}
