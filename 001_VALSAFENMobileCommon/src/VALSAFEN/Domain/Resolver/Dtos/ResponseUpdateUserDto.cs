/*
 * Result of a user update: new and old device IDs plus the country.
 */
namespace VALSAFEN.Domain.Resolver.Dtos
{
    public class ResponseUpdateUserDto
    {
        public string DeviceId { get; set; }
        public string OldDeviceId { get; set; }
        public CountryDto Country { get; set; }
    }
}
