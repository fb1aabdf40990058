using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public class UserProxy
    {
        private static int _isChecking;

        private readonly IAuthService _authService;

        public UserProxy(IAuthService authService)
        {
            _authService = authService;
        }

        /// <summary>
        /// Asks the resolver again for the selected country and takes its RegionUrl as the
        /// portal base when it changed. True when the base URL changed. A check started while
        /// one runs (the resolver itself unreachable) answers false at once.
        /// </summary>
        public async Task<bool> CheckAndUpdateBaseUrl()
        {
            if (Interlocked.Exchange(ref _isChecking, 1) == 1)
                return false;

            try
            {
                var countries = await _authService.GetCountries().ConfigureAwait(false);
                var country = countries?.FirstOrDefault(c => c.ID == Config.Account.SelectedCountry.ID);
                if (country == null || string.IsNullOrEmpty(country.RegionUrl) || country.RegionUrl == Config.Account.ServerBaseUrl)
                    return false;

                Config.Account.SelectedCountry = country;
                return true;
            }
            finally
            {
                _isChecking = 0;
            }
        }
    }
}
