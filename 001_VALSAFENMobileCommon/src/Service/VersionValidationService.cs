/*
 * Sends one GET to the resolver's version endpoint with the installed version and a platform
 * number, awaits the DTO and maps it to a VersionState. Forbidden takes precedence over an
 * available update, and a missing body yields None.
 */
using System.Threading.Tasks;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Storages;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Asks the resolver how the installed version stands; no answer gives None.
    /// </summary>
    public class VersionValidationService : IVersionValidationService
    {
        private readonly IRestClient _restClient;
        private readonly IConfigXmlParser _configXmlParser;
        private readonly IApplicationInfoService _applicationInfoService;

        public VersionValidationService(IRestClient restClient, IConfigXmlParser configXmlParser, IApplicationInfoService applicationInfoService)
        {
            _restClient = restClient;
            _configXmlParser = configXmlParser;
            _applicationInfoService = applicationInfoService;
        }

        public async Task<VersionState> GetVersionState()
        {
            var request = _restClient.Get(_configXmlParser.ResolverUrl("resolver/version"));
            request.Params["version"] = _applicationInfoService.GetVersion();
            // The platform is always sent as the numeric value of MobilePlatform.Droid, whatever
            // device runs this code.
            request.Params["platform"] = ((int)MobilePlatform.Droid).ToString();
            // Only the deserialized Content is used; a response without a body reaches the null
            // check below and gives None.
            var info = (await request.ExecuteAsync<VersionInfoDto>().ConfigureAwait(false)).Content;

            if (info == null)
                return VersionState.None;
            if (info.IsForbidden)
                return VersionState.Forbidden;
            // An allowed version is CanBeUpdated when the resolver offers a newer one and UpToDate
            // otherwise.
            return info.CanBeUpdated ? VersionState.CanBeUpdated : VersionState.UpToDate;
        }
    }
}
