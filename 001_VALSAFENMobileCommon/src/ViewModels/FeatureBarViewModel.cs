/*
 * Drives the emergency tab's feature bar through computed properties. They read live state from
 * the state machine, the configuration, the audio device and alarm managers, and the screen size
 * manager's layout parameters. The constructor subscribes to all their change events and mostly
 * answers with an empty-name notification, which makes bindings reread everything. The layout
 * parameters are cached and replaced whenever the screen size manager reports a new top bar.
 * updateTopFrame asks for new parameters when the top row's content and its current visibility
 * disagree. The commands reconnect the button or the detector, open the beacon scanner, and toggle
 * the scrolling banner text.
 */
using System;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The feature bar of the emergency tab: audio device, alarm list, and one icon each for beacon,
    /// GPS, lifecheck, man-down, the VALSAFEN button and the Drager detector, lit while the feature
    /// is on. Layout sizes come from the screen size manager. The top row tells the alarm count and the
    /// group size; the bottom row is the traffic light (where the setting shows it): the app's state as a
    /// green (active), yellow or red (alarm) banner, whose text scrolls when tapped.
    /// </summary>
    public class FeatureBarViewModel : BaseViewModel
    {
        /// <summary>
        /// These colors are shared by the traffic light and the feature underlines.
        /// TrafficLightTextColor compares against the warning color, so that color must stay
        /// distinct from the other three.
        /// </summary>
        private static readonly Color _ActiveColor = Color.FromHex("#4CAF50");
        private static readonly Color _InactiveColor = Color.FromHex("#9F9F9F");
        private static readonly Color _AlarmColor = Color.FromHex("#ED0D0D");
        private static readonly Color _WarningColor = Color.FromHex("#FFC107");

        private readonly IScreenSizeManager _screenSizeManager;
        private readonly IAudioDeviceManager _audioDeviceManager;
        private readonly IAlarmManager _alarmManager;
        private readonly IStatusBarService _statusBarService;
        /// <summary>
        /// Caches the layout sizes read by the bounds, visibility and icon size properties. It is
        /// replaced on each TopFeatureBarChanged.
        /// </summary>
        private FbParams _fbParams;
        private bool _isTrafficLightMessageMarquee;
        /// <summary>
        /// Set and cleared only by the detector observer's events. IsDragerConnectionLost combines
        /// it with the scan mode.
        /// </summary>
        private bool _isDragerSignalLost;

        public FeatureBarViewModel(IScreenSizeManager screenSizeManager, IAudioDeviceManager audioDeviceManager, IAlarmManager alarmManager, IStatusBarService statusBarService, IDragerObserver dragerObserver)
        {
            _screenSizeManager = screenSizeManager;
            _audioDeviceManager = audioDeviceManager;
            _alarmManager = alarmManager;
            _statusBarService = statusBarService;
            // The layout is read once here so that the bound sizes have values before the first
            // change event.
            _fbParams = _screenSizeManager.GetFbParams();

            BeaconHintMessageCommand = new Command(() => _statusBarService.ShowBeaconScannerView());
            ReconnectionCommand = new Command(reconnectButton);
            // Reconnects to the detector address saved in the application configuration.
            DragerReconnectionCommand = new Command(() => StateMachine.Manager.ChangeDragerEventState().ConnectCurrentDevice(Config.Application.DragerAddress));
            MarqueeCommand = new Command(() => TrafficLightMessageMarquee = !TrafficLightMessageMarquee);

            _screenSizeManager.TopFeatureBarChanged += (s, fbParams) =>
            {
                _fbParams = fbParams;
                NotifyPropertyChanged(string.Empty);
            };
            _audioDeviceManager.OnAudioDeviceStateChanged += (s, e) => NotifyPropertyChanged(string.Empty);
            _alarmManager.AlarmCountChanged += (s, e) => NotifyPropertyChanged(nameof(AlarmCount));
            // The detector's signal lost (no data for its check interval) or back.
            dragerObserver.OnSignalLost += (s, e) => { _isDragerSignalLost = true; NotifyPropertyChanged(nameof(IsDragerConnectionLost)); };
            dragerObserver.OnSignalResume += (s, e) => { _isDragerSignalLost = false; NotifyPropertyChanged(nameof(IsDragerConnectionLost)); };
            Config.Account.UserProfile.UserProfileUpdated += (s, e) => NotifyPropertyChanged(string.Empty);
            // After refreshing the bindings, this listener forwards the new scan mode to
            // OnFeaturBarChanged subscribers.
            StateMachine.Manager.AddListener<BleScanMode>(StateKind.BleScanModeChanged, mode =>
            {
                NotifyPropertyChanged(string.Empty);
                OnFeaturBarChanged?.Invoke(this, mode);
            }, true);
            // Any of these state changes can alter an icon, an underline or the traffic light, so
            // each one refreshes every binding.
            foreach (var stateKind in new[] { StateKind.LifecheckCountdownStart, StateKind.LifecheckCountdownStop, StateKind.LocationTrackingStarted,
                StateKind.LocationTrackingStopped, StateKind.BeaconTrackingStarted, StateKind.BeaconTrackingStopped, StateKind.DragerStateChanged,
                StateKind.ApplicationMode, StateKind.EmergencyFired, StateKind.EmergencyCanceled, StateKind.LifecheckFired, StateKind.LifecheckCanceled,
                StateKind.MandownFired, StateKind.MandownCanceled })
            {
                StateMachine.Manager.AddListener(stateKind, () => NotifyPropertyChanged(string.Empty), true);
            }

            // Audio devices and the user profile decide whether the top row has content, so a
            // change to either re-checks it. The direct call below settles the initial visibility.
            _audioDeviceManager.OnAudioDeviceStateChanged += (s, e) => updateTopFrame();
            Config.Account.UserProfile.UserProfileUpdated += (s, e) => updateTopFrame();
            updateTopFrame();
        }

        public event EventHandler<BleScanMode> OnFeaturBarChanged;

        public ICommand BeaconHintMessageCommand { get; }

        public ICommand ReconnectionCommand { get; }

        public ICommand DragerReconnectionCommand { get; }

        public ICommand MarqueeCommand { get; }

        public Rectangle TopLayoutBounds => _fbParams.TopLayoutBounds;

        public Rectangle MainLayoutBounds => _fbParams.MainLayoutBounds;

        public Rectangle BottomLayoutBounds => _fbParams.BottomLayoutBounds;

        public bool IsTopFrameVisible => _fbParams.IsTopFrameVisible;

        /// <summary>
        /// The traffic light shares space with the top row. It shows only when the setting enables
        /// it and the top row is hidden.
        /// </summary>
        public bool IsBottomFrameVisible => Config.Application.IsTrafficLightEnabled && !IsTopFrameVisible;

        public double TopIconSize => _fbParams.TopIconSize;

        public double MainIconSize => _fbParams.MainIconSize;

        public double UnderlineSize => _fbParams.UnderlineSize;

        public bool IsWiredHeadset => _audioDeviceManager.IsWiredHeadset;

        public bool IsWirelessHeadsetOn => _audioDeviceManager.IsWirelessHeadset;

        public bool IsAudioSystem => _audioDeviceManager.IsCarSystem;

        public bool IsDeviceConnected => _audioDeviceManager.ConnectedDevice != null;

        public string ConnectedDeviceName => _audioDeviceManager.ConnectedDevice?.Name;

        public bool IsAlarmsVisible => _alarmManager.IsAlarmViewEnabled;

        public int AlarmCount => _alarmManager.AlarmCount;

        public bool IsGroupSizeEnabled => Config.Account.UserProfile.GroupEnabled;

        public int GroupSize => Config.Account.UserProfile.MaxGroupSize;

        /// <summary>
        /// Any fired event takes priority over the mode. Fired gives the alarm color; otherwise an
        /// active mode gives the active color, and any other mode gives the warning color.
        /// </summary>
        public Color TrafficLightColor => EventHelper.IsFired ? _AlarmColor : ApplicationModeHelper.IsActive ? _ActiveColor : _WarningColor;

        /// <summary>
        /// Black text appears only on the warning banner; the other two banners use white.
        /// </summary>
        public Color TrafficLightTextColor => TrafficLightColor == _WarningColor ? Color.Black : Color.White;

        /// <summary>
        /// Fired events are checked in the order emergency, lifecheck, man-down, and the first
        /// fired one names the banner. With none fired, the application mode's hint is shown.
        /// </summary>
        public string TrafficLightMessage => EventHelper.IsEmergencyFired ? Resources.EmergencyTitle
            : EventHelper.IsLifecheckFired ? Resources.LifecheckTitle
            : EventHelper.IsMandownFired ? Resources.MandownTitle
            : ApplicationModeHelper.NotificationHint;

        public bool TrafficLightMessageMarquee
        {
            get => _isTrafficLightMessageMarquee;
            private set => SetProperty(ref _isTrafficLightMessageMarquee, value);
        }

        public bool IsBeaconScanningEnabled => Config.Application.IsBeaconScanningEnabled;

        public string BeaconWifiIcon => "ic_beacon_24px.png";

        public Color BeaconUnderlineColor => colorOf(StateMachine.StateHolder.CurrentBeaconTracking == BeaconTracking.On);

        public bool IsGpsScanningEnabled => Config.Application.IsGpsScanningEnabled;

        public string LocationIcon => "ic_location_24px.png";

        public Color LocationUnderlineColor => colorOf(StateMachine.StateHolder.CurrentLocationTracking == LocationTracking.On);

        public string GpsScanningHint => Resources.LocationTrackingTitle;

        public bool IsLifecheckCoundownStarted => StateMachine.StateHolder.CurrentLifecheckState == LifecheckState.Countdown;

        public string LifecheckIcon => "ic_lifecheck_24px.png";

        public string LifecheckCoundownStartedHint => Resources.LifecheckTitle;

        public bool MandownMode => Config.Application.IsMandownEnabled;

        public string MandownIcon => "ic_mandown_24px.png";

        public Color MandownUnderlineColor => colorOf(MandownMode);

        public string MandownHint => Resources.MandownTitle;

        public bool IsValsafenButtonControlEnabled => Config.Application.IsValsafenButtonControlEnabled;

        /// <summary>
        /// The scan mode is a set of flags. The button counts as connected while the Emergency flag
        /// is set, whatever other flags are also set.
        /// </summary>
        public bool IsValsafenButtonConnected => (StateMachine.StateHolder.CurrentBleScanMode & BleScanMode.Emergency) != 0;

        /// <summary>
        /// The reconnect icon shows only when button control is enabled but the button is not
        /// connected.
        /// </summary>
        public bool IsReconnection => IsValsafenButtonControlEnabled && !IsValsafenButtonConnected;

        public string ValsafenButtonControlHint => Resources.BluetoothButtonsSettingsTitle;

        public Color ValsafenButtonActiveColor => colorOf(IsValsafenButtonConnected);

        public bool IsDragerSupported => Config.Application.IsDragerEnabled;

        public bool IsDragerEnabled => StateMachine.StateHolder.CurrentDragerState == DragerState.On;

        /// <summary>
        /// Counts as lost only while the detector is on. Either its observer reported a lost
        /// signal, or the detector flag is missing from the current scan mode.
        /// </summary>
        public bool IsDragerConnectionLost => IsDragerEnabled && (_isDragerSignalLost || (StateMachine.StateHolder.CurrentBleScanMode & BleScanMode.Drager) == 0);

        public string DragerHint => Resources.DragerSettingsTitle;

        public string DragerIcon => "ic_drager_24px.png";

        public Color DragerActiveColor => colorOf(IsDragerEnabled);

        /// <summary>
        /// Connects the button again whose connection was lost.
        /// </summary>
        private void reconnectButton()
        {
            var buttonManager = Ioc.Resolve<IBluetoothButtonManager2>();
            // Does nothing when no button was ever connected or the button is still connected.
            // Otherwise it shows the reconnection note first, then calls Connect with the stored
            // button.
            if (buttonManager.ConnectedButton != null && !buttonManager.IsButtonConnected)
            {
                _statusBarService.ShowButtonReconnection();
                buttonManager.Connect(buttonManager.ConnectedButton);
            }
        }

        /// <summary>
        /// Asks for the top row while it has something to show (the alarm count, the group size, a
        /// headset or audio system in use) and hides it when it has none.
        /// </summary>
        private void updateTopFrame()
        {
            // Compares whether the top row has content with what the cached layout says. Only a
            // mismatch asks the screen size manager for new parameters, and they come back through
            // TopFeatureBarChanged.
            if ((IsAlarmsVisible || IsGroupSizeEnabled || _audioDeviceManager.IsHeadset || IsAudioSystem) != IsTopFrameVisible)
            {
                _screenSizeManager.OnTopFeatureBarChanged();
            }
        }

        /// <summary>
        /// Icons and underlines use just two colors, one for active and one for inactive.
        /// </summary>
        private static Color colorOf(bool isActive) => isActive ? _ActiveColor : _InactiveColor;
    }
}
