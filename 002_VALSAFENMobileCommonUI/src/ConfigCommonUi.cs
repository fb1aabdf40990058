/*
 * Wires the shared UI layer into the app at startup. IocRegister adds one fixed set of feature
 * settings to an Autofac container builder, and RegisterViewModels pairs each XAML view with its
 * view model in the XLabs view factory. Both are static and keep no state of their own. The view
 * factory pairs have to be registered before it is asked for a view of any of these view models.
 */
using Autofac;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.UI.ViewsXaml;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.AlarmViews;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.ViewModels.Introductions;
using VALSAFEN.Mobile.Common.ViewModels.Registration;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using XLabs.Forms.Mvvm;

namespace VALSAFEN.Mobile.Common.UI
{
    public static class ConfigCommonUi
    {
        /// <summary>
        /// Only adds the registration to the builder. Any consumer that resolves ICustomizations
        /// from the built container receives the shared Customizations.Instance.
        /// </summary>
        public static void IocRegister(ContainerBuilder container)
        {
            // The lambda hands back the existing static object instead of building a new one. Code
            // that resolves ICustomizations and code that reads Customizations.Instance directly
            // therefore see the same object.
            container.Register<ICustomizations>(ctx => Customizations.Instance).SingleInstance();
        }

        /// <summary>
        /// Each call pairs one view type with one view model type. A view model that is not listed
        /// here has no view that the factory can create for it.
        /// </summary>
        public static void RegisterViewModels()
        {
            ViewFactory.Register<EmergencyView, EmergencyViewModel>();
            ViewFactory.Register<LifecheckView, LifecheckViewModel>();
            ViewFactory.Register<TrackingView, TrackingViewModel>();
            ViewFactory.Register<AlarmsView, AlarmsViewModel>();
            ViewFactory.Register<AlarmDetailsView, AlarmDetailsViewModel>();
            ViewFactory.Register<SettingsView, SettingsViewModel>();
            ViewFactory.Register<SimpleSettingsView, SimpleSettingsViewModel>();
            ViewFactory.Register<HomeView, HomeViewModel>();
            ViewFactory.Register<MenuView, MenuViewModel>();
            ViewFactory.Register<AlarmMenuView, AlarmMenuViewModel>();
            ViewFactory.Register<ProfileView, ProfileViewModel>();
            ViewFactory.Register<BeaconMonitorView, BeaconMonitorViewModel>();
            ViewFactory.Register<SoundSettingsView, SoundSettingsViewModel>();
            ViewFactory.Register<SoundPickerView, SoundPickerViewModel>();
            ViewFactory.Register<AboutView, AboutViewModel>();
            ViewFactory.Register<LocationSettingsView, LocationSettingsViewModel>();
            ViewFactory.Register<MandownSettingsView, MandownSettingsViewModel>();
            ViewFactory.Register<LifecheckSettingsView, LifecheckSettingsViewModel>();
            ViewFactory.Register<SimpleRegistrationView, SimpleRegistrationViewModel>();
            ViewFactory.Register<RegistrationView, RegistrationViewModel>();
            ViewFactory.Register<EmailConformationView, EmailConformationViewModel>();
            ViewFactory.Register<ConnectivityView, ConnectivityViewModel>();
            ViewFactory.Register<LogView, LogViewModel>();
            ViewFactory.Register<FunctionTestView, FunctionTestViewModel>();
            ViewFactory.Register<ConfigurationView, ConfigurationViewModel>();
            ViewFactory.Register<RemoteButtonScanView, RemoteButtonScanViewModel>();
            ViewFactory.Register<DragerPacSettingsView, DragerPacSettingsViewModel>();
            ViewFactory.Register<MandownRestPositionView, MandownRestPositionViewModel>();
            ViewFactory.Register<RescuePlanView, RescuePlanViewModel>();
            ViewFactory.Register<PdfReaderView, PdfReaderViewModel>();
            ViewFactory.Register<AlarmSettingsView, AlarmSettingsViewModel>();
            ViewFactory.Register<DeviceSettingsView, DeviceSettingsViewModel>();
            ViewFactory.Register<XCoverSettingsView, XCoverSettingsViewModel>();
            ViewFactory.Register<AudioDeviceView, AudioDeviceViewModel>();
            ViewFactory.Register<AgreementView, AgreementViewModel>();
            ViewFactory.Register<QrScannerView, QrScanningViewModel>();
            ViewFactory.Register<TrafficLightSettingsView, TrafficLightSettingsViewModel>();
            ViewFactory.Register<MessageView, MessageViewModel>();
            ViewFactory.Register<MessageDetailView, MessageDetailViewModel>();
            ViewFactory.Register<MessageSettingsView, MessageSettingsViewModel>();
            ViewFactory.Register<StartupView, StartupViewModel>();

            // The two introduction screens, registered like every other pair.
            ViewFactory.Register<Introduction1View, Introduction1ViewModel>();
            ViewFactory.Register<Introduction2View, Introduction2ViewModel>();

            // The smaller introduction screens, registered separately from the full ones.
            ViewFactory.Register<SmallIntroduction1View, SmallIntroduction1ViewModel>();
            ViewFactory.Register<SmallIntroduction2View, SmallIntroduction2ViewModel>();
        }
    }

    /// <summary>
    /// Fixed answers to the app's ICustomizations questions for this UI build. Every property
    /// returns a constant, so the values cannot change at runtime.
    /// </summary>
    public class Customizations : ICustomizations
    {
        /// <summary>
        /// Created once, when the class is first used, and shared by the container registration and
        /// the Instance property.
        /// </summary>
        private static readonly Customizations _instance = new Customizations();

        /// <summary>
        /// Protected, so other code can only reach the shared instance or create a subclass.
        /// </summary>
        protected Customizations()
        {
        }

        public bool AutomaticalTracking => false;
        public bool VersionValidator => true;
        /// <summary>
        /// A fixed HTTPS address that the property returns unchanged on every read.
        /// </summary>
        public string PingAddress => "https://www.google.com";
        public bool TokenRefreshOnInetStateChange => false;
        public static Customizations Instance => _instance;
    }
}
