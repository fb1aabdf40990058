using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The message settings screen, registered with its view; no screen opens it and it holds no
    /// setting of its own.
    /// </summary>
    public class MessageSettingsViewModel : BaseSettingsViewModel
    {
        public MessageSettingsViewModel(IStatusBarService statusBarService) : base(statusBarService)
        {
        }
    }
}
