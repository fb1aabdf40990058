using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels.Registration
{
    /// <summary>
    /// The registration form after the e-mail validation: filled with what the resolver knows of the
    /// validated address (nothing for a new user), which is registered with it.
    /// </summary>
    public class RegistrationViewModel : SimpleRegistrationViewModel
    {
        private UserResponseDto _userFromDomainResolver;

        public RegistrationViewModel(IAuthService authService, IPlatformFeatureService platformFeatureService)
            : base(authService, platformFeatureService)
        {
        }

        /// <summary>
        /// Set by the app before the page appears; its country is chosen once the countries are loaded.
        /// </summary>
        public UserResponseDto UserFromDomainResolver
        {
            get => _userFromDomainResolver;
            set
            {
                SetProperty(ref _userFromDomainResolver, value);
                FirstName = value?.FirstName;
                LastName = value?.LastName;
                Organization = value?.Organization;
                PhoneNumber = value?.PhoneNumber;
            }
        }

        protected override void CountriesLoaded()
        {
            if (UserFromDomainResolver != null)
            {
                SelectedCountryIndex = Countries.FindIndex(c => c.ID == UserFromDomainResolver.CountryId);
            }
        }

        protected override UserDto CreateUser(CountryDto country)
        {
            var user = base.CreateUser(country);
            user.Email = UserFromDomainResolver?.Email;
            return user;
        }
    }
}
