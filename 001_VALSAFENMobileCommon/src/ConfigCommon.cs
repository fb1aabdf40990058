/*
 * Builds the app's Autofac dependency graph. IocRegister maps the config parser, JSON serializer,
 * server proxies, network error handlers, services, observers, settings and function tests onto
 * the types they are resolved by, and IocRegisterViewModel adds the common view models. Both only
 * add registrations to a ContainerBuilder supplied by the caller, so they must run before that
 * builder is built. Registrations marked SingleInstance give every consumer of any of their listed
 * types one shared object, and the rest give a new object per resolve. The private Error callback
 * is wired into the JSON settings, so that deserialization failures inside stored application
 * settings are swallowed.
 */
using System.Reflection;
using Autofac;
using Newtonsoft.Json;
using Plugin.Settings;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.FunctionTests;
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Handlers;
using VALSAFEN.Mobile.Common.Handlers.Interfaces;
using VALSAFEN.Mobile.Common.Observers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Server.NetworkErrors;
using VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Storages;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Essentials;
using JsonSerializer = XLabs.Serialization.JsonNET.JsonSerializer;

namespace VALSAFEN.Mobile.Common
{
    public static class ConfigCommon
    {
        #region abstract

        /// <summary>
        /// Always returns an empty string, so callers get no region name from this class.
        /// </summary>
        public static string GetCustomerRegionName()
        {
            return "";
        }

        public static void IocRegister(ContainerBuilder container)
        {
            container.Register(ctx =>
            {
                // Built lazily on first resolve from this assembly, and then kept as the single
                // IConfigXmlParser, since the lambda's return type sets the service type.
                IConfigXmlParser aConfigXmlParser = new ConfigXmlParser(typeof(ConfigCommon).GetTypeInfo().Assembly);
                return aConfigXmlParser;
            }).SingleInstance();

            container.RegisterType<JsonSerializer>().As<XLabs.Serialization.IJsonSerializer>();

            // MicrosoftDateFormat writes dates in the "\/Date(ticks)\/" form, and Ignore skips
            // JSON members that have no matching property instead of throwing.
            var jsonSettings = new JsonSerializerSettings
            {
                    DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                Error = Error
            };
            // Registered after the plain JsonSerializer, so under Autofac's last-wins rule,
            // resolving IJsonSerializer returns this configured singleton.
            container.Register<XLabs.Serialization.IJsonSerializer>(ctx => new JsonSerializer { Settings = jsonSettings }).SingleInstance();
            container.RegisterType<EventProxy>().As<IEventProxy>();
            container.RegisterType<StatusProxy>().As<IStatusProxy>();
            container.RegisterType<SettingsProxy>().As<ISettingsProxy>();
            container.RegisterType<DeviceProxy>().As<IDeviceProxy>();
            container.RegisterType<AlarmProxy>().As<IAlarmProxy>();
            container.RegisterType<MessageProxy>().As<IMessageProxy>();
            // Exposed only as its concrete class, so consumers must ask for EmailProxy itself.
            container.RegisterType<EmailProxy>().As<EmailProxy>();

            container.RegisterType<RestClient>().As<IRestClient>();
            container.RegisterType<RestRequest>().As<IRestRequest>();
            container.RegisterType<HttpClientFactory>().As<IHttpClientFactory>();

            // The facade and the error handlers below are resolvable only by concrete type, and
            // each resolve creates a new instance.
            container.RegisterType<NetworkErrorFacade>().AsSelf();

            container.RegisterType<UnauthorizedErrorHandler>().AsSelf();
            container.RegisterType<NoConnectionErrorHandler>().AsSelf();
            container.RegisterType<InternalServerErrorHandler>().AsSelf();
            container.RegisterType<ServiceUnavailableErrorHandler>().AsSelf();
            container.RegisterType<UnknownErrorHandler>().AsSelf();
            container.RegisterType<EmptyUrlErrorHandler>().AsSelf();
            container.RegisterType<ForbiddenErrorHandler>().AsSelf();

            container.RegisterType<DevicePositionHandler>().AsSelf().SingleInstance();
            container.RegisterType<FunctionTestDevicePositionHandler>().AsSelf().SingleInstance();

            container.RegisterType<DateTimeService>().As<IDateTimeService>().SingleInstance();

            // One registration with three service types, so the position source, data consumers
            // and settings all share the same GpsTracker object.
            container.RegisterType<GpsTracker>().As<IGpsTracker>().As<IGpsDataProvider>().As<IGpsSettingManager>().SingleInstance();

            container.RegisterType<AuthService>().As<IAuthService>().SingleInstance();
            container.RegisterType<ManDownService>().As<IManDownService>().SingleInstance();
            container.RegisterType<TrackingService>().As<ITrackingService>().As<ITrackingDataProvider>().SingleInstance();
            container.RegisterType<EmergencyService>().As<IEmergencyService>().SingleInstance();
            container.RegisterType<LifecheckService>().As<ILifecheckService>().SingleInstance();
           
            // AsSelf is part of the same registration, so resolving EventObserver directly or
            // through its interfaces yields the same singleton.
            container.RegisterType<EventObserver>().As<IEventObserver>().As<IObserver>().SingleInstance().AsSelf();
            // EventObserver and StatusObserver are both IObserver: IEnumerable<IObserver> yields
            // both, while a single IObserver resolves to StatusObserver, the last registered.
            container.RegisterType<StatusObserver>().As<IObserver>().As<IStatusObserver>().SingleInstance().AsSelf();
            container.RegisterType<CallingObserver>().As<ICallingObserver>().SingleInstance().AsSelf();
            container.RegisterType<ApplicationModeObserver>().As<IApplicationModeObserver>().SingleInstance().AsSelf();
            container.RegisterType<BeaconControlObserver>().As<IBeaconControlObserver>().SingleInstance().AsSelf();
            // Lacks SingleInstance, so every consumer gets its own EventRetryObserver.
            container.RegisterType<EventRetryObserver>().As<IEventRetryObserver>().AsSelf();
            container.RegisterType<BeaconObserver>().As<IBeaconObserver>().SingleInstance().AsSelf();
            container.RegisterType<DragerObserver>().As<IDragerObserver>().SingleInstance();

            container.RegisterType<TranslateExtension>().As<ITranslateManager>().SingleInstance().AsSelf();
            container.RegisterType<AlarmManager>().As<IAlarmManager>().SingleInstance().AsSelf();
            container.RegisterType<ApplicationStatusService>().As<IApplicationStatusService>().SingleInstance();
            container.RegisterType<FileService>().As<IFileService>().SingleInstance();
            // Reuses the existing static instance rather than letting Autofac construct one, and
            // SingleInstance means the lambda runs only once.
            container.Register(x => NetworkStateListener.Instance).As<INetworkStateListener>().SingleInstance();
           
            container.RegisterType<SettingServise>().AsSelf();

            container.RegisterType<InactiveTimeoutObserver>().As<IInactiveTimeoutObserver>().SingleInstance();
            container.RegisterType<PermamentLocationTrackingObserver>().As<IPermamentLocationTrackingObserver>().SingleInstance();

            container.RegisterType<LifecheckDisconnectObserver>().As<ILifecheckDisconnectObserver>().SingleInstance();
            container.RegisterType<MainViewModelManager>().As<IMainViewModelManager>().SingleInstance();
            container.RegisterType<EmergencyRingtoneSettingsService>().As<IEmergencyRingtoneSettingsService>().SingleInstance();
            container.RegisterType<NewAlarmRingtoneSettingsService>().As<INewAlarmRingtoneSettingsService>().SingleInstance();
            container.RegisterType<AlarmChangeRingtoneSettingsService>().As<IAlarmChangeRingtoneSettingsService>().SingleInstance();

            container.RegisterType<ServiceContainer>().As<IServiceContainer>().SingleInstance();

            // Registered under the static type of CrossSettings.Current, so the settings classes
            // below can take it as a constructor dependency.
            container.Register(ctx => CrossSettings.Current).SingleInstance();

			container.RegisterType<ApplicationSettings>().As<IApplicationSettings>().SingleInstance();
			container.RegisterType<EventSettings>().As<IEventSettings>().SingleInstance();
			container.RegisterType<AccountSettings>().As<IAccountSettings>().SingleInstance();

            container.RegisterType<BeaconManager>().As<IBeaconManager>().As<IBeaconDataProvider>().SingleInstance();
            container.RegisterType<BeaconSettings>().As<IBeaconSettings>().SingleInstance();


            container.Register(x => AudioDeviceManager.Instance).As<IAudioDeviceManager>().SingleInstance();
            container.RegisterType<AudioDeviceHandler>().As<IAudioDeviceHandler>().SingleInstance();
            container.RegisterType<DragerService>().As<IDragerService>().SingleInstance();
            container.RegisterType<DragerSettingObserver>().As<IDragerSettingObserver>().SingleInstance();

            container.RegisterType<VersionValidationService>().As<IVersionValidationService>().SingleInstance();
            container.RegisterType<AccountDeleteManager>().As<IAccountDeleteManager>().SingleInstance();
            container.RegisterType<StatusNotificationManager>().As<IStatusNotificationManager>().SingleInstance();
            container.RegisterType<ScreenSizeManager>().As<IScreenSizeManager>().SingleInstance();
            // Not shared, so each caller gets a fresh builder.
            container.RegisterType<SoundPlayerBuilder>().As<ISoundPlayerBuilder>();

			container.RegisterType<UserProxy>().AsSelf();
			// A second, separate registration, so resolving EventProxy directly gives a new
			// instance that is not the one behind IEventProxy.
			container.RegisterType<EventProxy>().AsSelf();

			// Resolving IEnumerable<IFunctionTest> returns these four tests in this order, and
			// IDeviceFunctionTest covers the last three; none are singletons.
			container.RegisterType<SoundFunctionTest>().As<IFunctionTest>().As<IUserFunctionTest>();
			container.RegisterType<LocationFunctionTest>().As<IFunctionTest>().As<IDeviceFunctionTest>();
			container.RegisterType<MovementFunctionTest>().As<IFunctionTest>().As<IDeviceFunctionTest>();
			container.RegisterType<RestPositionFunctionTest>().As<IFunctionTest>().As<IDeviceFunctionTest>();
			// Registered AsSelf only, so the two call tests are left out of the IFunctionTest
			// collection.
			container.RegisterType<VoiceCallFunctionTest>().AsSelf();
			container.RegisterType<SkypeCallFunctionTest>().AsSelf();

		}

        /// <summary>
        /// Json.NET error callback: when the failing object is stored application settings, the
        /// error is marked handled, so the bad member is skipped and deserialization continues;
        /// other errors still throw.
        /// </summary>
        private static void Error(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorEventArgs)
        {
            if (errorEventArgs.CurrentObject is IStoredApplicationSettings)
            {
                errorEventArgs.ErrorContext.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Each view model is a singleton, so every page or service that resolves it shares one
        /// state.
        /// </summary>
        public static void IocRegisterViewModel(ContainerBuilder container)
        {
            container.RegisterType<LifecheckViewModel>().AsSelf().SingleInstance();
            container.RegisterType<EmergencyViewModel>().AsSelf().SingleInstance();
            container.RegisterType<FeatureBarViewModel>().AsSelf().SingleInstance();
            container.RegisterType<TrackingViewModel>().AsSelf().SingleInstance();
            // The same StatusBarViewModel instance also serves as IStatusBarService.
            container.RegisterType<StatusBarViewModel>().AsSelf().As<IStatusBarService>().SingleInstance();
        }
    }
}
