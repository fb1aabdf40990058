/*
 * Synchronises the settings that IStoredApplicationSettings declares. Sending copies them out of
 * Config.Application into a DTO. Loading, whether normal or master, copies the portal's DTO back
 * into Config.Application. After loading, the application-mode behaviour state is switched only if
 * it changed, and BLE scanning is rechecked.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    /// <summary>
    /// Moves the stored application settings (IStoredApplicationSettings) between
    /// Config.Application and the portal.
    /// </summary>
    public class SettingsProxy : ISettingsProxy
    {
        private readonly IRestClient _restClient;

        public SettingsProxy(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public async Task<bool> SendSettings()
        {
            var settings = new ApplicationSettingsDto();
            // The DTO is filled by reflection, so any property added to the interface is sent
            // without changing this method.
            copy(Config.Application, settings);

            var request = _restClient.Put("api/settings");
            request.IncludeAuthToken = true;
            request.Data = settings;
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }

        public Task<bool> LoadSettings()
        {
            return load("api/settings");
        }

        /// <summary>
        /// This returns the same bool task as LoadSettings, exposed as a plain Task, so callers
        /// cannot see whether anything was applied.
        /// </summary>
        public Task CheckAndApplyMasterConfig()
        {
            return load("api/settings/master");
        }

        /// <summary>
        /// False when the portal has no settings (no content) or could not be asked.
        /// </summary>
        private async Task<bool> load(string url)
        {
            var request = _restClient.Get(url);
            request.IncludeAuthToken = true;
            var settings = (await request.ExecuteAsync<ApplicationSettingsDto>().ConfigureAwait(false)).Content;
            if (settings == null)
                return false;

            // The old behaviour is read before copy() overwrites it; otherwise the comparison
            // below could never see a change.
            var behavior = Config.Application.ApplicationModeBehavior;
            copy(settings, Config.Application);
            if (settings.ApplicationModeBehavior != behavior)
                StateMachine.Manager.ChangeApplicationModeBehaviorState().To(settings.ApplicationModeBehavior);
            // The beacon scanning and Bluetooth button settings are among them.
            (Application.Current as IApplication)?.CheckBleScanningMode();
            return true;
        }

        /// <summary>
        /// Only properties declared on IStoredApplicationSettings itself are copied, because
        /// GetProperties on an interface type leaves out those of inherited interfaces. Every one
        /// of them needs a setter, or SetValue throws.
        /// </summary>
        private static void copy(IStoredApplicationSettings from, IStoredApplicationSettings to)
        {
            foreach (var property in typeof(IStoredApplicationSettings).GetProperties())
                property.SetValue(to, property.GetValue(from));
        }
    }
}
