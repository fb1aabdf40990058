/*
 * Presents the lifecheck tab from the state machine's lifecheck state and hands user actions back
 * to it. The constructor builds the countdown choices, wires the commands and registers listeners.
 * State changes refresh every binding. Each countdown tick updates the remaining time, and updates
 * the hint text when the implied end time moves by a second or more. The forbidden state, events
 * of other kinds and the screen width decide which controls show and how large they are.
 */
using System;
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The lifecheck tab: pick a countdown and start it, confirm (reset) it while it runs, cancel
    /// it or the lifecheck alarm it raised; while the app is locked only the test lifecheck is sent.
    /// </summary>
    public class LifecheckViewModel : BaseViewModel
    {
        private const int _SmallScreenWidth = 320;

        private readonly ILifecheckService _lifecheckService;
        private readonly IDeviceInfoService _deviceInfoService;
        private DateTime _endsAt;

        public LifecheckViewModel(ILifecheckService lifecheckService, IDeviceInfoService deviceInfoService)
        {
            _lifecheckService = lifecheckService;
            _deviceInfoService = deviceInfoService;

            CountdownOptions = new List<KeyValuePair<string, TimeSpan>>();
            // Each choice is labelled with hours and minutes, so 480 minutes gives "08:00". The
            // format shows only the hours component, so choices must stay under 24 hours.
            foreach (var minutes in new[] { 15, 30, 60, 120, 240, 480 })
            {
                var interval = TimeSpan.FromMinutes(minutes);
                CountdownOptions.Add(new KeyValuePair<string, TimeSpan>(interval.ToString(@"hh\:mm"), interval));
            }

            FireLifecheckCommand = new Command(async () =>
            {
                // Uses the duration at CountdownTimeIndex, which is 15 minutes at index 0 until
                // the view changes it. The event argument is true when the start failed.
                var isStarted = await StateMachine.Manager.ChangeLifecheckState().RunLifecheck(CountdownOptions[CountdownTimeIndex].Value);
                OnFaildToStartLifecheckStateChanged?.Invoke(this, !isStarted);
            });
            ResetLifecheckTimerCommand = new Command(async () => await StateMachine.Manager.ChangeLifecheckState().ResetLifecheckCountdown());
            CancelLifecheckCommand = new Command(async () => await StateMachine.Manager.ChangeLifecheckState().CancelEvent());
            SendTestLifecheckCommand = new Command(async () => await _lifecheckService.FireTestLifecheck());

            foreach (var stateKind in new[] { StateKind.LifecheckCountdownStart, StateKind.LifecheckReset, StateKind.LifecheckFired, StateKind.LifecheckCanceled,
                StateKind.EmergencyFired, StateKind.EmergencyCanceled, StateKind.MandownFired, StateKind.MandownCanceled, StateKind.ForbiddenStateChanged })
            {
                StateMachine.Manager.AddListener(stateKind, () => NotifyPropertyChanged(string.Empty), true);
            }

            StateMachine.Manager.AddListener<TimeSpan>(StateKind.LifecheckCountdownTick, timeLeft =>
            {
                LifecheckTimeLeft = timeLeft;
                NotifyPropertyChanged(nameof(LifecheckTimeLeft));
                // The end moves when the countdown starts or is confirmed.
                var endsAt = DateTime.Now.Add(timeLeft);
                // Between ticks, Now moves forward by about as much as the time left shrinks, so
                // the end stays nearly fixed; the one-second tolerance absorbs that jitter. Ticks
                // at 10:00:00 with 15:00 left and at 10:00:01 with 14:59 left both end at
                // 10:15:00, so HintText is not announced again.
                if (Math.Abs((endsAt - _endsAt).TotalSeconds) >= 1)
                {
                    _endsAt = endsAt;
                    NotifyPropertyChanged(nameof(HintText));
                }
            }, true);
        }

        public event EventHandler<bool> OnFaildToStartLifecheckStateChanged;

        public Command FireLifecheckCommand { get; }

        public Command ResetLifecheckTimerCommand { get; }

        public Command CancelLifecheckCommand { get; }

        public Command SendTestLifecheckCommand { get; }

        public IList<KeyValuePair<string, TimeSpan>> CountdownOptions { get; }

        public int CountdownTimeIndex { get; set; }

        public TimeSpan LifecheckTimeLeft { get; private set; }

        private LifecheckState state => StateMachine.StateHolder.CurrentLifecheckState;

        public bool LifecheckRunning => state != LifecheckState.None;

        public bool IsLifecheckFired => state == LifecheckState.Alarm;

        public bool IsResetTimerEnabled => state == LifecheckState.Countdown;

        public bool IsCancelationButtonEnabled => LifecheckRunning;

        public bool EmergencyFired => EventHelper.IsFired;

        public bool IsForbidden => StateMachine.StateHolder.CurrentForbiddenState == ForbiddenState.On;

        public bool IsEmergencyButtonEnabled => !EventHelper.IsFired;

        /// <summary>
        /// A width of 320 or less counts as small. Small screens get 60-high buttons instead of 80
        /// and a 2* timer row instead of 3*.
        /// </summary>
        public bool IsSmallDisplay => _deviceInfoService.GetScreenResolution().Width <= _SmallScreenWidth;

        public GridLength ButtonHeight => new GridLength(IsSmallDisplay ? 60 : 80);

        public GridLength TimerHight => new GridLength(IsSmallDisplay ? 2 : 3, GridUnitType.Star);

        public string LifecheckHint => Resources.StartLifecheckTitle;

        /// <summary>
        /// Before the first tick, _endsAt holds the default DateTime, and the running text shows
        /// that value formatted with the culture's long time pattern.
        /// </summary>
        public string HintText => IsLifecheckFired ? Resources.LIfecheckFiredNotification
            : string.Format(Resources.LifecheckIsRunning, _endsAt.ToString("T"));

        public string CancelButtonTitle => Resources.Cancel;
    }
}
