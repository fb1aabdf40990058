/*
 * Sends beacon battery levels to the server while the package mode is Lone. Run registers a
 * BeaconUpdate listener that refreshes the levels at most once every 5 seconds. It also starts a
 * timer whose callback refreshes the levels, sends them through the device proxy and clears them
 * after a successful send. A one-slot semaphore keeps the listener and the timer callback from
 * reading levels at the same time.
 */
using System;
using System.Threading;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Observers
{
    /// <summary>
    /// In Lone package mode, reads beacon battery levels and sends them to the server every
    /// 10 seconds with continuous scan or every 60 minutes without it.
    /// </summary>
    public class BeaconObserver : IBeaconObserver
    {
        private readonly IBeaconDataProvider _beaconDataProvider;
        private readonly ITimerService _timerService;
        private readonly IDeviceProxy _deviceProxy;
        /// <summary>
        /// Guards Run so a second call while running does not add another listener or timer.
        /// </summary>
        private bool _isRunning;

        public bool IsContinuousScan { get; private set; }

        /// <summary>
        /// Starting at construction time delays the first listener refresh by 5 seconds.
        /// </summary>
        private DateTime _lastBatteryCheck = DateTime.Now;

        private SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        public BeaconObserver(IBeaconDataProvider beaconDataProvider, ITimerService timerService, IDeviceProxy deviceProxy)
        {
            _beaconDataProvider = beaconDataProvider;
            _timerService = timerService;
            _deviceProxy = deviceProxy;
        }

        public void Run()
        {
            TimeSpan interval;
            if (IsContinuousScan)
            {
                interval = TimeSpan.FromSeconds(10);
            }
            else
            {
                interval = TimeSpan.FromMinutes(60);
            }

            // Outside Lone mode Run does nothing, so SetContinuousScan in another mode leaves the
            // observer stopped.
            if (StateMachine.StateHolder.CurrentPackageMode == PackageMode.Lone && !_isRunning)
            {
                Lo.Info("BeaconBatteryLvl", $"Run {interval}");
                _isRunning = true;

                StateMachine.Manager.AddListener(StateKind.BeaconUpdate, checkBatteryLvl);
                _timerService.StartTimer((long)interval.TotalMilliseconds, elapsedAction);
            }
        }

        private async void checkBatteryLvl()
        {
            // A zero timeout tries once without waiting. When the timer callback or another
            // refresh holds the semaphore, this update is skipped.
            var isLocked = await _semaphore.WaitAsync(0);
            try
            {
                // Throttle example: after a refresh at 10:00:00, an update at 10:00:04 is skipped
                // and one at 10:00:06 refreshes.
                if (isLocked && _lastBatteryCheck.AddSeconds(5) < DateTime.Now)
                {
                    Lo.Info("BeaconBatteryLvl", "checkBatteryLvl");
                    _beaconDataProvider.CheckBeaconsBatteryLevel();
                    _lastBatteryCheck = DateTime.Now;
                }
            }
            finally
            {
                if (isLocked)
                    _semaphore.Release();
            }
        }

        private async void elapsedAction()
        {
            // Unlike the listener, the timer callback waits for the semaphore, so a scheduled send
            // is never skipped for contention.
            await _semaphore.WaitAsync();
            try
            {
                Lo.Info("BeaconBatteryLvl", $"elapsedAction {DateTime.Now:T}");
                _beaconDataProvider.CheckBeaconsBatteryLevel();
                var result = await _deviceProxy.SendDevicesBatteryLevel(_beaconDataProvider.BeaconsBatteryLevel);
                // Levels are cleared only when the send reports success; a failed send leaves them
                // uncleared.
                if (result)
                {
                    _beaconDataProvider.ClearBeaconsBatteryLevel();
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void Stop()
        {
            Lo.Info("BeaconBatteryLvl", "Stop");

            _isRunning = false;
            StateMachine.Manager.RemoveListener(StateKind.BeaconUpdate, checkBatteryLvl);
            _timerService.StopTimer();
        }

        public void SetContinuousScan(bool isContinuousScan)
        {
            IsContinuousScan = isContinuousScan;
            // Stop then Run applies the new interval, since Run chooses it only when starting.
            Stop();
            Run();
        }
    }
}
