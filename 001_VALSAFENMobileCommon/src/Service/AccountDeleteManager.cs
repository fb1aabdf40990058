/*
 * Asks the portal whether this device's account was deleted, identifying the device by a deviceId
 * query parameter. On request, it drops the stored auth token, after which every authenticated
 * RestRequest fails before sending.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Service
{
    public class AccountDeleteManager : IAccountDeleteManager
    {
        private const string _Tag = nameof(AccountDeleteManager);

        private readonly IRestClient _restClient;

        public AccountDeleteManager(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public async Task<bool> CheckStatus(bool cleanUp)
        {
            // Not registered at a portal yet: there is no account to look at.
            if (string.IsNullOrEmpty(Config.Account.ServerBaseUrl))
                return false;

            // No auth token is attached, so this check also works when the token is gone.
            var request = _restClient.Get("api/account/status");
            request.Params["deviceId"] = Config.Application.DeviceId;
            var isDeleted = (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;

            // The token is cleared only when both the portal says deleted and the caller asked for
            // clean-up.
            if (isDeleted && cleanUp)
            {
                Lo.Info(_Tag, "Account of this device was deleted, dropping its token");
                Config.Account.AuthToken = string.Empty;
            }

            // A failed call yields false, which reads the same as not deleted.
            return isDeleted;
        }
    }
}
