/*
 * Sends a location report once per configured interval while the device is inactive and permanent
 * tracking is on. Each cycle may switch tracking on and then waits out a 30-second window. At the
 * end of the window it sends tracking data, raises OnPermamentTrackingDataSend, may switch
 * tracking off and schedules the next cycle. A good fix inside the window only switches tracking
 * off early. Run registers the location listener that Stop removes.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class PermamentLocationTrackingObserver : IPermamentLocationTrackingObserver
    {
        public event EventHandler OnPermamentTrackingDataSend;

        private readonly ITimerService _intervalTimerService;

        private readonly ITimerService _timeoutTimerService;

        private readonly ITrackingService _trackingService;

        /// <summary>
        /// Length of each waiting window. It is also subtracted from the interval, so consecutive
        /// sends fall about one configured interval apart.
        /// </summary>
        private TimeSpan _timeoutSec = TimeSpan.FromSeconds(30);

        private DateTime _timeoutTimerServiceStartDateTime;
        /// <summary>
        /// True only between the start of a window and either the first good fix or the end of the
        /// window, so at most one fix per window reacts.
        /// </summary>
        private bool _isTimeoutTimerServiceStartSet;

        /// <summary>
        /// Every start and stop of tracking here is gated by this: no event has fired, and tracking
        /// is not already enabled through the state machine.
        /// </summary>
        private bool canSwitchOffTracking =>
             !EventHelper.IsFired && !StateMachine.Manager.ChangeLocationTrackingStatus().IsTrackingEnabled;

        private readonly IGpsDataProvider _gpsDataProvider;

        public PermamentLocationTrackingObserver(ITimerService intervalTimerService, ITimerService timeoutTimerService, ITrackingService trackingService, IGpsDataProvider gpsDataProvider)
        {
            _intervalTimerService = intervalTimerService;
            _timeoutTimerService = timeoutTimerService;
            _trackingService = trackingService;
            _gpsDataProvider = gpsDataProvider;
        }

        private void onLocationUpdate(GpsLocationEventArgs e)
        { 
            Lo.Error(Definitions.PermamentLocation,$"A: {e.NewLocation.Accuracy}; T: {DateTime.Now.ToString("T")}; S: {_isTimeoutTimerServiceStartSet}");
            // A good fix means an accuracy between 1 and 50.
            if (e.NewLocation.IsGoodAccuracy(50) && _isTimeoutTimerServiceStartSet)
            {
                TelegramLogger.Instance.SentMessage("PermamentLocation", "Get good position");
                _isTimeoutTimerServiceStartSet = false;
                if (canSwitchOffTracking)
                {
                    StateMachine.Manager.ChangeLocationTrackingStatus().StopTracking();
                }

                _timeoutTimerService.StopTimer();
                // Restarts the timeout for the remaining time, so the send still falls at the 30 s
                // mark: a fix after 12 s leaves an 18 s timer.
                var delta = DateTime.Now - _timeoutTimerServiceStartDateTime;
                var timoutTime = _timeoutSec - delta;
                _timeoutTimerService.StartTimer((long) timoutTime.TotalMilliseconds, onWaitingLocationTimeout);
            }
        }

        public async void Run()
        {
            // Removing before adding keeps a single registration even when Run is called
            // repeatedly.
            StateMachine.Manager.RemoveListener<GpsLocationEventArgs>(StateKind.PermamentLocationUpdate, onLocationUpdate);
            StateMachine.Manager.AddListener<GpsLocationEventArgs>(StateKind.PermamentLocationUpdate, onLocationUpdate);

            Lo.Error(Definitions.PermamentLocation, "try Run");

            if ((StateMachine.StateHolder.CurrentPackageMode == PackageMode.BGR139 ||
                 StateMachine.StateHolder.CurrentPackageMode == PackageMode.Normal)
                && StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.Inactive
                && StateMachine.StateHolder.CurrentPermamentLocationTracking == PermamentLocationTracking.On)
            {
                TelegramLogger.Instance.SentMessage("PermamentLocation", "Run");
                await sendTrackingData();
                return;
            }

            // In any other mode the cycle shuts down, including a window or interval already
            // pending.
            this.Stop();
        }

        private async Task sendTrackingData()
        {
            // Cancels a pending interval timer, so a Run during the wait does not start a second
            // cycle.
            _intervalTimerService.StopTimer();

            TelegramLogger.Instance.SentMessage("PermamentLocation", "sendTrackingData");
            TelegramLogger.Instance.SentMessage("PermamentLocation", "Try start tracking");

            if (canSwitchOffTracking)
            {
                TelegramLogger.Instance.SentMessage("PermamentLocation", "Start tracking");
                StateMachine.Manager.ChangeLocationTrackingStatus().StartTracking();
            }

            _timeoutTimerServiceStartDateTime = DateTime.Now;
            _isTimeoutTimerServiceStartSet = true;

            _timeoutTimerService.StartTimer((long) _timeoutSec.TotalMilliseconds, onWaitingLocationTimeout);
        }

        private async void onWaitingLocationTimeout()
        {
            _timeoutTimerService.StopTimer();
            // The window is over: a fix during the interval wait starts no timeout of its own.
            _isTimeoutTimerServiceStartSet = false;

            TelegramLogger.Instance.SentMessage("PermamentLocation", "onWaitingLocationTimeout");
            await _trackingService.SendTrackingData(true);
            OnPermamentTrackingDataSend?.Invoke(this, EventArgs.Empty);
            TelegramLogger.Instance.SentMessage("PermamentLocation", "Try stop tracking");

            if (canSwitchOffTracking)
            {
                TelegramLogger.Instance.SentMessage("PermamentLocation", "Stop tracking");
                StateMachine.Manager.ChangeLocationTrackingStatus().StopTracking();
            }

            // With a 5-minute interval, 300 s minus 30 s means the next window opens 270000 ms
            // later.
            var permamentTimeout =
                TimeSpan.FromMinutes(Config.Application
                        .PermamentLocationTrackingInterval)
                    .Add(-_timeoutSec);

            _intervalTimerService.StartTimer((long) permamentTimeout.TotalMilliseconds,
                () => { sendTrackingData(); });
        }

        public void Stop()
        {
            StateMachine.Manager.RemoveListener<GpsLocationEventArgs>(StateKind.PermamentLocationUpdate, onLocationUpdate);
            _timeoutTimerService.StopTimer();
            _intervalTimerService.StopTimer();

            if (canSwitchOffTracking)
            {
                StateMachine.Manager.ChangeLocationTrackingStatus().StopTracking();
            }
        }
    }
}
