namespace VALSAFEN.Domain.Resolver.Dtos
{
    /// <summary>
    /// The user record the resolver keeps for a confirmed e-mail.
    /// </summary>
    public class UserResponseDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Organization { get; set; }
        public int CountryId { get; set; }
    }
}
