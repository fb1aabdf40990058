using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The side menu: the user and organisation at its top, the entries of the platform, the profile
    /// entries unless the user is restricted, and closing the app.
    /// </summary>
    public class MenuViewModel : BaseViewModel
    {
        public MenuViewModel(IApplicationService applicationService)
        {
            CloseAppCommand = new Command(() => applicationService.CloseApp(true));
            Config.Account.UserProfile.UserProfileUpdated += (s, e) => NotifyPropertyChanged(string.Empty);
        }

        public ICommand CloseAppCommand { get; }

        public string Organization => Config.Account.UserProfile.Organization;

        public string UserName => $"{Config.Account.UserProfile.FirstName} {Config.Account.UserProfile.LastName}".Trim();

        public bool IsIos => Device.RuntimePlatform == Device.iOS;

        public bool IsAndroid => Device.RuntimePlatform == Device.Android;

        public bool IsProfileEnabled => !StateMachineHelper.IsRestrictedMode;

        public string CloseAppIcon => "ic_exit_to_app_black_24dp.png";

        /// <summary>
        /// The menu is shown again: its texts are read anew.
        /// </summary>
        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            NotifyPropertyChanged(string.Empty);
        }
    }
}
