/*
 * Fills the Autofac container with the Android implementations of the shared service interfaces.
 * Most are single instances for the life of the container. Some are objects already held in static
 * Instance properties, so the container hands out the same object that other Android code uses
 * directly. One service is started by a build callback rather than on first request.
 */
using Autofac;
using PCLStorage;
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Service.Bluetooth.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Droid.Alert;
using VALSAFEN.Mobile.Droid.FunctionTest;
using VALSAFEN.Mobile.Droid.Handler;
using VALSAFEN.Mobile.Droid.Observers;
using VALSAFEN.Mobile.Droid.Receivers;
using VALSAFEN.Mobile.Droid.Services;
using VALSAFEN.Mobile.Droid.Services.Tracking;

namespace VALSAFEN.Mobile.Droid
{
    /// <summary>
    /// Android implementations of the platform services; registered last, so they win over
    /// common registrations of the same service.
    /// </summary>
    public static class ConfigDroid
    {
        /// <summary>
        /// Must run on the builder before Build, because the accelerometer callback registered here
        /// only fires when the container is built.
        /// </summary>
        public static void IocRegister(ContainerBuilder container)
        {
            // One listener: the instance the telephony manager calls (MainActivity hands it on) is the one the app asks.
            container.RegisterInstance(new DroidPhoneStateListener()).AsSelf().As<ICallingState>().As<IGsmSignalStrengthListener>().As<IIncomingCallLisetener>();

            // SingleInstance means the first resolve creates the object and every later resolve,
            // and every constructor that takes it, shares that same object.
            container.RegisterType<DroidApplicationModeCheckHandler>().As<IApplicationModeCheckHandler>().SingleInstance();
            // RegisterInstance hands the container the object already held in the static Instance,
            // so code that resolves ISystemGpsProvider and code that uses
            // DroidGpsStateReceiver.Instance directly work on one object.
            container.RegisterInstance(DroidGpsStateReceiver.Instance).As<ISystemGpsProvider>();
            container.RegisterType<DroidLocationHandler>().As<ILocationHandler>().SingleInstance();
            container.RegisterType<DroidGps>().As<IGps>().SingleInstance();
            container.RegisterInstance(DroidHeadsetStateReceiver.Instance).As<IAudioDeviceChecker>();
            container.RegisterType<ConnectionChecker>().As<IConnectionChecker>().SingleInstance();
            container.RegisterType<DroidConnectionCheckObserver>().As<IConnectionCheckObserver>().SingleInstance();
            container.RegisterType<DroidAlertTask>().As<IAlertTask>().SingleInstance();

            // Transient: observers take two timers that must not be the same.
            container.RegisterType<DroidTimerService>().As<ITimerService>();
            // The two lifecheck timer services are separate interfaces, each with its own single
            // instance. They never share the transient ITimerService registration above.
            container.RegisterType<DroidLifecheckTimerService>().As<ILifecheckTimerService>().SingleInstance();
            container.RegisterType<DroidLifecheckTimerService2>().As<ILifecheckTimerService2>().SingleInstance();

            container.RegisterType<DroidDialogService>().As<IDialogService>().SingleInstance();
            container.RegisterType<DroidDeviceInfoService>().As<IDeviceInfoService>().SingleInstance();
            container.RegisterType<DroidPermissionService>().As<IPermissionService>().SingleInstance();
            container.RegisterType<DroidPhoneService>().As<IPhoneService>().SingleInstance();
            container.RegisterType<DroidPlatformFeatureService>().As<IPlatformFeatureService>().SingleInstance();
            container.RegisterType<DroidBatteryService>().As<IBatteryService>().SingleInstance();
            container.RegisterType<DroidWifiManager>().As<IWifiManager>().SingleInstance();
            // This lambda has no lifetime set, so it runs on every resolve and returns whatever
            // DroidRingtoneService.Instance holds at that moment.
            container.Register(c => DroidRingtoneService.Instance).As<IRingtoneService>();
            container.RegisterInstance(DroidSoundPlayManager.Instance).As<ISoundPlayerManager>();
            container.RegisterType<DroidNotificationService>().As<INotificationService>().SingleInstance();
            container.RegisterType<DroidBluetoothManager>().As<IBluetoothManager>().SingleInstance();
            container.RegisterType<DroidDragerScanCallbackHandler>().As<IDragerScanCallbackHandler>().SingleInstance();
            container.RegisterType<DroidBluetoothButtonManager>().As<IBluetoothButtonManager2>().SingleInstance();
            container.RegisterType<DroidBeaconScanCallbackHandler>().As<IBeaconScanCallbackHandler>().SingleInstance();
            // AsSelf is needed because the build callback below resolves the concrete type, not
            // the interface.
            container.RegisterType<DroidAccelerometerService>().AsSelf().As<IAccelerometerService>().SingleInstance();
            // Runs once, right after Build. It creates the accelerometer service and starts it,
            // even if nothing ever asks for IAccelerometerService.
            container.RegisterBuildCallback(c => c.Resolve<DroidAccelerometerService>().Run());
            container.RegisterType<DroidBrightnessManager>().As<IBrightnessManager>().SingleInstance();
            container.RegisterType<DroidDeviceStatusService>().As<IDeviceStatusService>().SingleInstance();
            container.RegisterType<DroidApplicationService>().As<IApplicationService>().SingleInstance();
            container.RegisterType<DroidApplicationInfoService>().As<IApplicationInfoService>().SingleInstance();
            container.RegisterType<DroidLogger>().As<ILogger>().SingleInstance();
            container.RegisterInstance(DroidFolder.Instance).As<IFolder>();
            // No lifetime is set, so each resolve of IFunctionTest or IDeviceFunctionTest creates
            // a new RedButtonFunctionTest.
            container.RegisterType<RedButtonFunctionTest>().As<IFunctionTest>().As<IDeviceFunctionTest>();
            container.RegisterType<DroidBootManager>().As<IBootManager>().SingleInstance();
        }
    }
}
