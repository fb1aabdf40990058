/*
 * Every bound value of the emergency tab is read live from the state machine's holder, EventHelper
 * and the account profile rather than kept here, so a change only needs a notification. Listeners
 * on the emergency, lifecheck and man-down states and on the forbidden, package, application and
 * restricted modes call refresh, which notifies every property. The fired alarm is chosen in one
 * order, emergency before lifecheck before man-down, for its title, its start time and the state
 * whose cancel the button runs. While an alarm is fired, a one-second timer updates the elapsed
 * time.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The emergency tab: the emergency button (long press raises the alarm), the cancel button of
    /// whichever alarm is fired with its elapsed time, and the grey test button while the app is
    /// locked (forbidden). Without an alarm it shows the package and application mode.
    /// </summary>
    public class EmergencyViewModel : BaseViewModel
    {
        private readonly IEmergencyService _emergencyService;
        private readonly IDateTimeService _dateTimeService;
        /// <summary>
        /// Stopped and started again by every refresh; it ticks only while an alarm is fired.
        /// </summary>
        private readonly ITimerService _elapsedTimer;

        public EmergencyViewModel(IEmergencyService emergencyService, IDateTimeService dateTimeService, ITimerService elapsedTimer)
        {
            _emergencyService = emergencyService;
            _dateTimeService = dateTimeService;
            _elapsedTimer = elapsedTimer;

            // The emergency button goes through the state machine's emergency state, while the
            // grey test button below calls the emergency service directly with true and the
            // current UTC time in Unix milliseconds.
            FireEmergencyCommand = new Command(async () => await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
            CancelEmergencyCommand = new Command(async () => await cancelFiredEvent());
            SendTestEmergencyCommand = new Command(async () => await _emergencyService.FireEmergency(true, _dateTimeService.GetUtcNowUnixMilliseconds()));
            // Touch-down and the warning only call the view's callbacks; before the view sets them
            // the null check makes these commands do nothing.
            StartEmergencyTouchDownCommand = new Command(() => StartCountdown?.Invoke());
            StartDemoEmergencyTouchDownCommand = new Command(() => StartCountdown?.Invoke());
            ShowWarningActivateCommand = new Command(() => StopCountdown?.Invoke());
            // The message is sent with this view model as sender; the command's CanExecute follows
            // IsProfileEnabled.
            ProfileChangeCommand = new Command(() => MessagingCenter.Send<object>(this, ProfileChangeMessage), () => IsProfileEnabled);

            foreach (var stateKind in new[] { StateKind.EmergencyFired, StateKind.EmergencyCanceled, StateKind.LifecheckFired, StateKind.LifecheckCanceled,
                StateKind.MandownFired, StateKind.MandownCanceled, StateKind.ForbiddenStateChanged, StateKind.PackageMode, StateKind.ApplicationMode,
                StateKind.RestrictedMode })
            {
                // Each listed kind runs refresh on its change.
                StateMachine.Manager.AddListener(stateKind, refresh, true);
            }

            // A profile update renotifies everything, so ProfileName and the restricted-mode flags
            // follow it.
            Config.Account.UserProfile.UserProfileUpdated += (s, e) => NotifyPropertyChanged(string.Empty);
            // Runs once at construction so an alarm already fired then gets its timer and
            // bindings.
            refresh();
        }

        public Command FireEmergencyCommand { get; }

        public Command StartEmergencyTouchDownCommand { get; }

        public Command ShowWarningActivateCommand { get; }

        public Command CancelEmergencyCommand { get; }

        public Command SendTestEmergencyCommand { get; }

        public Command StartDemoEmergencyTouchDownCommand { get; }

        /// <summary>
        /// Opens the profile (the menu, which owns the navigation, listens to <see cref="ProfileChangeMessage"/>).
        /// </summary>
        public Command ProfileChangeCommand { get; }

        public const string ProfileChangeMessage = "OnProfileChange";

        /// <summary>
        /// Set by the view: start and stop the blinking of the timer while the button is held.
        /// </summary>
        public Action StartCountdown { get; set; }

        public Action StopCountdown { get; set; }

        public bool IsBlinkingRunned { get; set; }

        public bool IsWidgetVisible => true;

        public bool EmergencyFired => EventHelper.IsFired;

        public bool IsShowStateInfo => !EmergencyFired;

        private bool isForbidden => StateMachine.StateHolder.CurrentForbiddenState == ForbiddenState.On;

        public string PackageMode => StateMachine.StateHolder.CurrentPackageMode.ToString();

        public string PackageModeHint => ApplicationModeHelper.NotificationHint;

        public bool IsAppActive => ApplicationModeHelper.IsActive;

        /// <summary>
        /// Trim drops the space when a name part is empty, e.g. first name "Ann" and last name ""
        /// give "Ann".
        /// </summary>
        public string ProfileName => $"{Config.Account.UserProfile.FirstName} {Config.Account.UserProfile.LastName}".Trim();

        /// <summary>
        /// The user may change the profile (not in restricted mode).
        /// </summary>
        public bool IsProfileEnabled => !StateMachineHelper.IsRestrictedMode;

        public string CountdownHint => EventType;

        public string EventType => EventHelper.IsEmergencyFired ? Resources.EmergencyTitle
            : EventHelper.IsLifecheckFired ? Resources.LifecheckTitle
            : EventHelper.IsMandownFired ? Resources.MandownTitle
            : string.Empty;

        /// <summary>
        /// The start time is Unix milliseconds turned into a date; an alarm started 90 seconds ago
        /// gives 00:01:30, and no alarm gives zero.
        /// </summary>
        public TimeSpan TimeElapsed => EmergencyFired ? DateTime.UtcNow - firedTimestamp.ToUnixTime() : TimeSpan.Zero;

        public string CancelButtonTitle => Resources.Cancel;

        /// <summary>
        /// A fired alarm wins over the locked state: fired and forbidden together show the cancel
        /// button, not the grey one.
        /// </summary>
        public ButtonVisibility ButtonVisibility => EmergencyFired ? ButtonVisibility.Canceling
            : isForbidden ? ButtonVisibility.Gray
            : ButtonVisibility.Shown;

        public bool IsEmergencyButtonEnabled => !EmergencyFired && !isForbidden;

        public bool IsCancelationButtonEnabled => EmergencyFired;

        public bool IsGrayButtonEnabled => isForbidden && !EmergencyFired;

        public string FirstHintText => EmergencyFired ? EventType : isForbidden ? Resources.SendTestEmergencyHint : Resources.StartEmergencyTitle;

        public string EventDateText => EmergencyFired ? firedTimestamp.ToUnixTime().ToLocalTime().ToString("G") : string.Empty;

        /// <summary>
        /// Falls through to man-down's start time when neither emergency nor lifecheck is fired;
        /// the properties using it check EmergencyFired first.
        /// </summary>
        private long firedTimestamp => EventHelper.IsEmergencyFired ? StateMachine.StateHolder.EmergencyStartedTimeSpan
            : EventHelper.IsLifecheckFired ? StateMachine.StateHolder.LifecheckStartedTimeSpan
            : StateMachine.StateHolder.MandownStartedTimeSpan;

        /// <summary>
        /// Same order as EventType, so the button cancels the alarm whose title is shown.
        /// </summary>
        private Task<bool> cancelFiredEvent()
        {
            return EventHelper.IsEmergencyFired ? StateMachine.Manager.ChangeEmergencyState().CancelEvent()
                : EventHelper.IsLifecheckFired ? StateMachine.Manager.ChangeLifecheckState().CancelEvent()
                : StateMachine.Manager.ChangeMandownState().CancelEvent();
        }

        /// <summary>
        /// Every bound value is read from the state, so one change notification refreshes them all;
        /// the elapsed time ticks each second while an alarm is fired.
        /// </summary>
        private void refresh()
        {
            // Stopping first keeps repeated refreshes from running more than one timer at a time.
            _elapsedTimer.StopTimer();
            if (EmergencyFired)
            {
                _elapsedTimer.StartTimer(1000, () => NotifyPropertyChanged(nameof(TimeElapsed)));
            }

            // An empty property name tells the bindings that every property may have changed.
            NotifyPropertyChanged(string.Empty);
        }
    }
}
