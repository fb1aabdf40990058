using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// The configuration the portal keeps for this device: whether the administrator manages it,
    /// and reloading it (the master configuration when managed).
    /// </summary>
    public class ConfigurationViewModel : BaseSettingsViewModel
    {
        public ConfigurationViewModel(IStatusBarService statusBarService, ISettingsProxy settingsProxy) : base(statusBarService)
        {
            RefreshCommand = new Command(async () =>
            {
                IsBusy = true;
                if (IsMasterConfig)
                {
                    await settingsProxy.CheckAndApplyMasterConfig();
                }
                else
                {
                    await settingsProxy.LoadSettings();
                }

                IsBusy = false;
            });
        }

        public bool IsMasterConfig => StateMachineHelper.IsMasterConfigMode;

        public Command RefreshCommand { get; }
    }
}
