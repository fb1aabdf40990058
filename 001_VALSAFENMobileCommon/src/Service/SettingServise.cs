using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Server.Proxies;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Saves the application settings to the portal and loads them from it.
    /// </summary>
    public class SettingServise
    {
        private readonly ISettingsProxy _settingsProxy;

        public SettingServise(ISettingsProxy settingsProxy)
        {
            _settingsProxy = settingsProxy;
        }

        public Task<bool> SaveSettings()
        {
            return _settingsProxy.SendSettings();
        }

        public Task<bool> LoadSettings()
        {
            return _settingsProxy.LoadSettings();
        }
    }
}
