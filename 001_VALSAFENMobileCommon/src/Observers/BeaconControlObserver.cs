/*
 * Switches the application mode from beacon sightings while the behavior state is BeaconControl.
 * Each BeaconUpdate with at least one beacon calls Run, which makes the mode Active, enables
 * beacon-control scanning if no beacon scan is in progress, and restarts a timeout timer. If no
 * sighting restarts the timer before the timeout passes, the mode is switched to Inactive. The
 * flag _isAppModeTimerRunned ties Run, Stop and Restart together, and Restart only starts the
 * timer while it is set.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Bluetooth.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class BeaconControlObserver : IBeaconControlObserver
    {
        private bool _isAppModeTimerRunned;

        /// <summary>
        /// Config gives minutes, so for example 5 minutes becomes 5 * 60 * 1000 = 300000 ms.
        /// </summary>
        private int appModeTimeoutMs => Config.Application.AppModeDetectionTimeoutMinutes * 60 * 1000;

        private readonly IBluetoothManager _bluetoothManager;
        private readonly IBeaconDataProvider _beaconDataProvider;
        private ITimerService _timer;
        private readonly ISoundPlayerBuilder _soundPlayerBuilder;

        public BeaconControlObserver(IBluetoothManager bluetoothManager, IBeaconDataProvider beaconDataProvider, ITimerService timer, ISoundPlayerBuilder soundPlayerBuilder)
        {
            _bluetoothManager = bluetoothManager;
            _beaconDataProvider = beaconDataProvider;
            _timer = timer;
            _soundPlayerBuilder = soundPlayerBuilder;

            // The listener stays subscribed for the object's lifetime, and Stop does not remove
            // it. After Stop, a sighting while the behavior is BeaconControl calls Run again.
            StateMachine.Manager.AddListener(StateKind.BeaconUpdate, observerBeaconsFound);
        }

        private void observerBeaconsFound()
        {
            if (StateMachine.StateHolder.CurrentApplicationModeBehaviorState == ApplicationModeBehavior.BeaconControl &&
                _beaconDataProvider.Beacons != null &&
                _beaconDataProvider.Beacons.Count > 0)
            {
                Run();
            }
        }

        public void Run()
        {
            _isAppModeTimerRunned = true;

            if (!ApplicationModeHelper.IsActive)
            {
                switchAppMode(ApplicationMode.Active);
            }

            if (!_bluetoothManager.IsBeaconScanInProgress)
            {
                StateMachine.Manager.ChangeScanMode().EnableScanMode(BleScanMode.BeaconControl);
            }
            Restart();
        }

        public void Stop()
        {
            // The flag makes Stop a no-op when nothing is running, so repeated calls do not
            // disable the scan mode twice.
            if (_isAppModeTimerRunned)
            {
                _isAppModeTimerRunned = false;

                StateMachine.Manager.ChangeScanMode().DisableScanMode(BleScanMode.BeaconControl);
                _timer.StopTimer();
            }
        }

        public bool IsEnabled => StateMachine.StateHolder.CurrentApplicationModeBehaviorState == ApplicationModeBehavior.BeaconControl;
        public bool IsRunning => _isAppModeTimerRunned;

        public void Restart()
        {
            // Stopping first means each Run, and so each sighting, starts the timeout again from
            // its full length.
            if (_timer.IsRunning) _timer.StopTimer();
            if (_isAppModeTimerRunned) _timer.StartTimer(appModeTimeoutMs, appModeTimerElapsed);
        }

        /// <summary>
        /// Brings the observer in line with the current behavior state: BeaconControl runs it, and
        /// any other state stops it if it is running.
        /// </summary>
        public void CheckObserverState()
        {
            if (StateMachine.StateHolder.CurrentApplicationModeBehaviorState == ApplicationModeBehavior.BeaconControl)
            {
                Run();
                return;
            }

            if (_isAppModeTimerRunned)
            {
                Stop();
            }
        }

        /// <summary>
        /// _isAppModeTimerRunned stays set here, so IsRunning still reads true and the next
        /// sighting's Run starts the timer again.
        /// </summary>
        private void appModeTimerElapsed()
        {
            switchAppMode(ApplicationMode.Inactive);
            _timer.StopTimer();
        }

        private void switchAppMode(ApplicationMode state)
        {
            // The sound plays only on a real change of mode; the state machine call below is made
            // either way.
            if (StateMachine.StateHolder.CurrentApplicationMode != state)
            {
                _soundPlayerBuilder.
                    SetPlaySound(r => r.PlayCustomNotificationAudio()).
                    SetSoundSettings(true, true).
                    SetAutoReleae(true).
                    Build().
                    Play();
            }

            switch (state)
            {
                case ApplicationMode.Active:
                    // Active goes through TryToActivate. Every other target, which from the shown
                    // callers is only Inactive from the timer, goes through To with its second
                    // argument true.
                    StateMachine.Manager.ChangeApplicationModeState().TryToActivate();
                    break;
                default:
                    StateMachine.Manager.ChangeApplicationModeState().To(state, true);
                    break;
            }
        }
    }

}
