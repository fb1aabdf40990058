/*
 * Reply for an email confirmation: device ID, email, a confirmation flag and the user.
 */
namespace VALSAFEN.Domain.Resolver.Dtos
{
    public class EmailConformationResponseDto
    {
        public string DeviceId { get; set; }
        public string Email { get; set; }
        public bool Confirmation { get; set; }
        public UserResponseDto User { get; set; }
    }
}
