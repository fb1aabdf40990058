/*
 * Posts one StatusDto to the portal with the auth token attached and returns the portal's bool
 * answer, which is false when there is no answer.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public class StatusProxy : IStatusProxy
    {
        private readonly IRestClient _restClient;

        public StatusProxy(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public async Task<bool> SendStatus(StatusDto statusDto)
        {
            var request = _restClient.Post("api/status");
            request.IncludeAuthToken = true;
            request.Data = statusDto;
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }
    }
}
