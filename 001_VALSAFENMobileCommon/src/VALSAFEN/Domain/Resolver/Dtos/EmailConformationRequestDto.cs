/*
 * Request data pairing a device ID and email with a code and language.
 */
namespace VALSAFEN.Domain.Resolver.Dtos
{
    public class EmailConformationRequestDto
    {
        public string DeviceId { get; set; }
        public string Email { get; set; }
        public string Code { get; set; }
        public string Language { get; set; }
    }
}
