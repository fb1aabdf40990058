/*
 * Starts a disconnect lifecheck when an inactive device stays offline. Run arms a four-minute
 * timer if the lifecheck mode, the network and the application state allow it. When the timer
 * expires, the main thread alerts the user and asks the state machine for a timed lifecheck. A
 * flag records that this observer started the lifecheck, so Stop, which also runs on the
 * LifecheckCanceled state event, cancels it only in that case.
 */
using System;
using Autofac;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class LifecheckDisconnectObserver : ILifecheckDisconnectObserver
    {
        private readonly ITimerService _timerService;
        private readonly ITimerService _soundTimerService;
        private readonly IRingtoneService _ringtoneService;
        /// <summary>
        /// In minutes; converted to 240000 ms when the timer is armed.
        /// </summary>
        private const int _Delay = 4;

        private bool _isDisconnectLifecheckRunning;

        public LifecheckDisconnectObserver(ITimerService timerService, ITimerService soundTimerService,
            IRingtoneService ringtoneService)
        {
            _timerService = timerService;
            _soundTimerService = soundTimerService;
            _ringtoneService = ringtoneService;
            StateMachine.Manager.AddListener(StateKind.LifecheckCanceled, Stop);
        }

        public void Run()
        {
            if (
                StateMachine.StateHolder.CurrentLifecheckDisconnectMode == LifecheckDisconnectMode.On &&
                NetworkStateListener.Instance.CurrentNetworkState == NetworkState.Disconnected &&
                StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.Inactive &&
                !_timerService.IsRunning)
            {
                _timerService.StartTimer((long) TimeSpan.FromMinutes(_Delay).TotalMilliseconds, elapsedAction);
            }
        }

        private async void elapsedAction()
        {
            _timerService.StopTimer();
            // The lifecheck work runs on the UI thread, not on the timer's thread.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(tryRunDisconnectLifecheck);
        }

        private async void tryRunDisconnectLifecheck()
        {
            // Skips when any lifecheck is already under way, so two never overlap.
            if (StateMachine.StateHolder.CurrentLifecheckState == LifecheckState.None)
            {
                _ringtoneService.Vibration(VibrationPower.Default);
                _ringtoneService.PlayLifecheckPreAlarmAudio();
                // Set before the state change, so a Stop during the await cancels it.
                _isDisconnectLifecheckRunning = true;
                await StateMachine.Manager.ChangeLifecheckState()
                    .RunDisconnectLifecheck(TimeSpan.FromMinutes(Config.Application
                        .LifecheckOnDisconnectionInterval));
            }
        }

        public void Stop()
        {
            _timerService.StopTimer();

            if (_isDisconnectLifecheckRunning)
            {
                _isDisconnectLifecheckRunning = false;

                // A lifecheck that has already fired is left alone; only one still pending is
                // canceled.
                if (!EventHelper.IsLifecheckFired)
                {
                    StateMachine.Manager.ChangeLifecheckState().CancelEvent();
                }
            }
        }
    }
}
