/*
 * Result of registration, holding the auth token.
 */
namespace VALSAFEN.Mobile.Common.Models
{
    public class RegistrationData
    {
        public string AuthToken { get; set; }
    }
}
