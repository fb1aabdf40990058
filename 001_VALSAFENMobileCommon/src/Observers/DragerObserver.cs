/*
 * Watches the Drager device set in config for signal loss and alarm states. While the Drager state
 * is On, a check timer compares the time of the last packet from that address against a 30-second
 * window. A miss marks the signal lost, starts a warning beep and raises OnSignalLost. The next
 * packet from the device stops the beep, restarts the check and raises OnSignalResume. Packets
 * from the device also drive the alarm: a state other than OK or STATUS_NOT_COMPLIANT starts a
 * Drager event through the state machine, and a return to one of those two stops it.
 */
using System;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class DragerObserver : IDragerObserver
    {
        private readonly IDragerScanCallbackHandler _dragerScanCallbackHandler;
        private readonly ITimerService _signalCheckTimerService;
        private readonly ITimerService _warningTimerService;
        private readonly IRingtoneService _ringtoneService;
        /// <summary>
        /// _alarmDetected means an alarm packet was seen and a start was attempted. _isAlarmStarted
        /// means the state machine accepted the start.
        /// </summary>
        private bool _alarmDetected;
        private bool _isAlarmStarted;

        public event EventHandler OnSignalLost;
        public event EventHandler OnSignalResume;

        private TimeSpan _signalCheckInterval = TimeSpan.FromSeconds(30d);
        /// <summary>
        /// Starting at construction time gives the device a full 30-second window before the first
        /// check can report a loss.
        /// </summary>
        private DateTime _prevSignalDateTime = DateTime.Now;
        private string _connectedDeviceAddress = "";
        private bool _isSignalLost;

        public DragerObserver(IDragerScanCallbackHandler dragerScanCallbackHandler, ITimerService signalCheckTimerService, ITimerService warningTimerService, IRingtoneService ringtoneService)
        {

            _dragerScanCallbackHandler = dragerScanCallbackHandler;
            _signalCheckTimerService = signalCheckTimerService;
            _warningTimerService = warningTimerService;

            _ringtoneService = ringtoneService;

            // The listener stays registered for the object's lifetime, so Drager On and Off
            // changes start and stop the check even before Run or after Stop.
            StateMachine.Manager.AddListener(StateKind.DragerStateChanged, stateChangedCallback);
        }

        void stateChangedCallback()
        {
            if (StateMachine.StateHolder.CurrentDragerState == DragerState.On)
            {
                _signalCheckTimerService.StopTimer();
                // The timer is stopped first so a repeated On state never leaves two signal
                // checks running.
                _signalCheckTimerService.StartTimer((long)_signalCheckInterval.TotalMilliseconds, singalCheck);
            }
            else
            {
                _signalCheckTimerService.StopTimer();
            }
        }

        public void Run()
        {
            // Reloads the address from config, so a device chosen since the last Run is the one
            // watched.
            UpdateConnectedDevice();
            _alarmDetected = false;
            _isAlarmStarted = false;
            _dragerScanCallbackHandler.OnDataReceived += onDataReceived;
            if (StateMachine.StateHolder.CurrentDragerState == DragerState.On)
                _signalCheckTimerService.StartTimer((long)_signalCheckInterval.TotalMilliseconds, singalCheck);
        }

        void singalCheck()
        {
            if (!String.IsNullOrEmpty(_connectedDeviceAddress))
            {
                // Example: with the last packet at 10:00:00, a check at 10:00:31 sees 10:00:30 <
                // 10:00:31 and reports a loss.
                if (_prevSignalDateTime + _signalCheckInterval < DateTime.Now)
                {
                    _isSignalLost = true;
                    // The check timer stops on loss, so OnSignalLost fires once per loss;
                    // signalResume starts the check again.
                    _signalCheckTimerService.StopTimer();
                    startWarningSound();
                    OnSignalLost?.Invoke(this, new EventArgs());
                  
                }
            }
        }

        void startWarningSound()
        {
            playBeep();
            // Beeps at once, then hands playBeep to the warning timer with a 30-second interval.
            _warningTimerService.StartTimer((long)TimeSpan.FromSeconds(30).TotalMilliseconds, playBeep);
        }

        private void playBeep()
        {
            _ringtoneService.PlayNoInetAudio();
        }

        void stopWarningSound()
        {
            _warningTimerService.StopTimer();
        }

        void signalResume()
        {
            // Every packet from the watched device refreshes the timestamp, not only the first one
            // after a loss.
            _prevSignalDateTime = DateTime.Now;
            if (_isSignalLost)
            {
                _isSignalLost = false;
                stopWarningSound();

                // The check restarts only while the state is On, matching stateChangedCallback.
                if (StateMachine.StateHolder.CurrentDragerState == DragerState.On)
                {
                    _signalCheckTimerService.StartTimer((long)_signalCheckInterval.TotalMilliseconds, singalCheck);
                }
                OnSignalResume?.Invoke(this, new EventArgs());
            }
        }

        public virtual void Stop()
        {
            _signalCheckTimerService.StopTimer();
            stopWarningSound();
            // Unsubscribing pairs with the += in Run; the DragerStateChanged listener from the
            // constructor stays registered.
            _dragerScanCallbackHandler.OnDataReceived -= onDataReceived;
            _alarmDetected = false;
            _isAlarmStarted = false;
        }

        public void UpdateConnectedDevice()
        {
            _connectedDeviceAddress = Config.Application.DragerAddress;
        }

        async void onDataReceived(object sender, DragerDevice device)
        {
            // Packets from any other address are ignored for both signal and alarm tracking.
            if (device.Address == _connectedDeviceAddress)
            {
                signalResume();

                // OK and STATUS_NOT_COMPLIANT count as no alarm; any other state starts one
                // event, and _alarmDetected keeps repeated alarm packets from starting more. An
                // event that could not be started lets the next alarm packet try again.
                if (!_alarmDetected && device.State != DragerEventType.OK && device.State != DragerEventType.STATUS_NOT_COMPLIANT)
                {
                    _alarmDetected = true;
                    _isAlarmStarted = await StateMachine.Manager.ChangeDragerEventState().Start(device);
                    _alarmDetected = _isAlarmStarted;
                }
                else if (_alarmDetected && _isAlarmStarted)
                {
                    // The stop path needs a started alarm. The flags are cleared before Stop is
                    // awaited, so a packet arriving meanwhile is treated as a fresh reading.
                    if (device.State == DragerEventType.OK || device.State == DragerEventType.STATUS_NOT_COMPLIANT)
                    {
                        _alarmDetected = false;
                        _isAlarmStarted = false;
                        await StateMachine.Manager.ChangeDragerEventState().Stop(device);
                    }
                }
            }
        }
    }
}
