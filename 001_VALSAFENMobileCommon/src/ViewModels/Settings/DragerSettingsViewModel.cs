using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// The Dräger detector list of the settings folder's view: the same choice as DragerViewModel.
    /// </summary>
    public class DragerSettingsViewModel : DragerViewModel
    {
        public DragerSettingsViewModel(IDragerObserver dragerObserver, IDragerSettingObserver dragerSettingObserver,
            IStatusBarService statusBarService, IDialogService dialogService)
            : base(dragerObserver, dragerSettingObserver, statusBarService, dialogService)
        {
        }
    }
}
