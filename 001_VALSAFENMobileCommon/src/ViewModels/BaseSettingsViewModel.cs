using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// Base of the settings screens' view models: a settings screen shows the base status bar items.
    /// </summary>
    public class BaseSettingsViewModel : BaseViewModel
    {
        private readonly IStatusBarService _statusBarService;

        public BaseSettingsViewModel(IStatusBarService statusBarService)
        {
            _statusBarService = statusBarService;
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            _statusBarService.ShowBaseStatusBarItems();
        }
    }
}
