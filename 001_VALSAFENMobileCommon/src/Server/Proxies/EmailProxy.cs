/*
 * Drives e-mail confirmation at the resolver. All three public calls post the same body to a
 * different resolver path through one helper. The code step sends an empty code and the validate
 * step sends the typed one. Each answer is folded into an EmailResponse status. The URL comes from
 * IConfigXmlParser rather than the portal base.
 */
using System.Globalization;
using System.Threading.Tasks;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Storages;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    /// <summary>
    /// E-mail confirmation at the resolver: the resolver mails a code, the user types it in.
    /// Valid carries the user the resolver knows for that address; no answer gives Error.
    /// </summary>
    public class EmailProxy
    {
        private readonly IRestClient _restClient;
        private readonly IConfigXmlParser _configXmlParser;

        public EmailProxy(IRestClient restClient, IConfigXmlParser configXmlParser)
        {
            _restClient = restClient;
            _configXmlParser = configXmlParser;
        }

        public Task<EmailResponse> SendValidationCode(string email)
        {
            // No code exists yet at this step, so an empty string fills the Code field.
            return send("resolver/email/code", email, string.Empty);
        }

        public Task<EmailResponse> ValidateCode(string email, string code)
        {
            return send("resolver/email/validate", email, code);
        }

        public Task<EmailResponse> CheckStatus(string email)
        {
            return send("resolver/email/status", email, string.Empty);
        }

        private async Task<EmailResponse> send(string path, string email, string code)
        {
            // No auth token is attached, so these calls work without Config.Account.AuthToken.
            var request = _restClient.Post(_configXmlParser.ResolverUrl(path));
            // The device id and the current UI language go with every step, e.g. "de" when the UI
            // culture is German.
            request.Data = new EmailConformationRequestDto
            {
                DeviceId = Config.Application.DeviceId,
                Email = email,
                Code = code,
                Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            };

            var response = (await request.ExecuteAsync<EmailConformationResponseDto>().ConfigureAwait(false)).Content;
            // Null content covers both a failed call and an empty answer; either one maps to
            // Error.
            if (response == null)
                return new EmailResponse { Status = EmailValidationStatus.Error };

            // A false Confirmation is read as still waiting rather than as a refusal.
            return new EmailResponse
            {
                Status = response.Confirmation ? EmailValidationStatus.Valid : EmailValidationStatus.Waiting,
                User = response.User
            };
        }
    }
}
