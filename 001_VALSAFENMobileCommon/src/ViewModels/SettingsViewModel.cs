/*
 * Drives the settings hub page. Each entry's command navigates to one settings view model through
 * the navigation service, resolved from Ioc at tap time. Read-only flags tell the page which
 * entries to show: master config mode, restricted mode, BLE support, IsDragerSupported, the alarm
 * view and the BGR139 package. The flags are computed on every read from the config, the state
 * machine and the alarm manager, so on each appearance all bindings are refreshed together.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Platform.Services;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The settings hub: each entry opens its settings screen; some show only where they apply.
    /// </summary>
    public class SettingsViewModel : BaseSettingsViewModel
    {
        private readonly IAlarmManager _alarmManager;

        public SettingsViewModel(IStatusBarService statusBarService, IAlarmManager alarmManager) : base(statusBarService)
        {
            _alarmManager = alarmManager;
            ProfileCommand = navigateTo<ProfileViewModel>();
            LocationTrackingCommand = navigateTo<LocationSettingsViewModel>();
            MandownCommand = navigateTo<MandownSettingsViewModel>();
            LifecheckCommand = navigateTo<LifecheckSettingsViewModel>();
            SoundsCommand = navigateTo<SoundSettingsViewModel>();
            ConnectivityCommand = navigateTo<ConnectivityViewModel>();
            DragerCommand = navigateTo<DragerPacSettingsViewModel>();
            AlarmSettingsCommand = navigateTo<AlarmSettingsViewModel>();
            AudioDeviceCommand = navigateTo<AudioDeviceViewModel>();
            DeviceSettingsCommand = navigateTo<DeviceSettingsViewModel>();
            RemoteButtonScanCommand = navigateTo<RemoteButtonScanViewModel>();
            FunctionTestCommand = navigateTo<FunctionTestViewModel>();
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // An empty property name tells bindings that every property may have changed, so all
            // visibility flags are re-read on returning from a sub-page.
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Builds a fresh Command on each call. The navigation service is resolved inside the
        /// lambda, so the lookup happens on each tap, not when the hub is constructed.
        /// </summary>
        private static ICommand navigateTo<TViewModel>() where TViewModel : class, IViewModel
        {
            return new Command(async () => await Ioc.Resolve<INavigationService>().NavigateTo<TViewModel>());
        }

        public string Title => Resources.SettingsTitle;

        /// <summary>
        /// Read from StateMachineHelper on every get; nothing is cached here.
        /// </summary>
        public bool IsMasterConfig => StateMachineHelper.IsMasterConfigMode;

        public bool IsUserRestricted => StateMachineHelper.IsRestrictedMode;

        public bool IsButtonSupported => Config.Application.IsBleSupported;

        public bool IsDragerSupported => Config.Application.IsDragerEnabled;

        /// <summary>
        /// Comes from the alarm manager, the only injected dependency used here.
        /// </summary>
        public bool IsAlarmSettingsVisible => _alarmManager.IsAlarmViewEnabled;

        /// <summary>
        /// The function test belongs to the BGR139 package.
        /// </summary>
        public bool IsBGR => StateMachine.StateHolder.CurrentPackageMode == PackageMode.BGR139;

        public ICommand ProfileCommand { get; }

        public ICommand LocationTrackingCommand { get; }

        public ICommand MandownCommand { get; }

        public ICommand LifecheckCommand { get; }

        public ICommand SoundsCommand { get; }

        public ICommand ConnectivityCommand { get; }

        public ICommand DragerCommand { get; }

        public ICommand AlarmSettingsCommand { get; }

        public ICommand AudioDeviceCommand { get; }

        public ICommand DeviceSettingsCommand { get; }

        public ICommand RemoteButtonScanCommand { get; }

        public ICommand FunctionTestCommand { get; }
    }
}
