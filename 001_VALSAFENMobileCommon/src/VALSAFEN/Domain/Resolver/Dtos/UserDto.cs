namespace VALSAFEN.Domain.Resolver.Dtos
{
    /// <summary>
    /// A user to register, as entered in the registration form.
    /// </summary>
    public class UserDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Organization { get; set; }
        public int CountryId { get; set; }
        public string DeviceId { get; set; }
    }
}
