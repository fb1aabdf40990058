using VALSAFEN.Domain.Resolver.Dtos;

namespace VALSAFEN.Mobile.Common.Configuration.Intf
{
    /// <summary>
    /// Account details of this device: chosen country, portal address, token and the user's profile.
    /// </summary>
    public interface IAccountSettings
    {
        string PhoneNumber { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        CountryDto SelectedCountry { get; set; }
        IUserProfileSettings UserProfile { get; }
        string AuthToken { get; set; }
        string ServerBaseUrl { get; }
    }
}
