/*
 * Holds the auth token from registration and copies it into a RegistrationData model.
 */
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
  class RegistrationDataDto
  {
    public string AuthToken { get; set; }

    public RegistrationData ToModel()
    {
      return new RegistrationData() { AuthToken = AuthToken };
    }
  }
}
