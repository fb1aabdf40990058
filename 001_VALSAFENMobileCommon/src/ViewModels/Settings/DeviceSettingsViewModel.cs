/*
 * Binds the autostart switch to Config.Application.IsAutostartEnabled. On each change it also
 * tells the boot manager to switch autostart on or off, so the platform follows the stored value.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// Whether the app starts when the phone starts.
    /// </summary>
    public class DeviceSettingsViewModel : BaseSettingsViewModel
    {
        private readonly IBootManager _bootManager;

        public DeviceSettingsViewModel(IStatusBarService statusBarService, IBootManager bootManager) : base(statusBarService)
        {
            _bootManager = bootManager;
        }

        public bool IsAutostartEnabled
        {
            get => Config.Application.IsAutostartEnabled;
            set
            {
                // The order is: config written, then the boot manager told, then Changed. Setting
                // the same value twice repeats the Enable or Disable call, since nothing checks
                // for a change.
                Config.Application.IsAutostartEnabled = value;
                if (value)
                {
                    _bootManager.EnableAutostart();
                }
                else
                {
                    _bootManager.DisableAutostart();
                }

                Changed();
            }
        }
    }
}
