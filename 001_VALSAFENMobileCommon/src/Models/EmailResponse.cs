/*
 * Pairs an email validation status with the user record returned alongside it.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Domain.Resolver.Dtos;

namespace VALSAFEN.Mobile.Common.Models
{
    public class EmailResponse
    {
        public EmailValidationStatus Status { get; set; }

        public UserResponseDto User { get; set; }
    }
}
