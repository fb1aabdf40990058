/*
 * Keeps the single main notification in step with the man-down and life-check state. The
 * constructor subscribes handlers to state machine events, and each handler replaces the
 * notification's title, text and status type through the notification service. Countdown and fired
 * events show alarm-specific text with the Prealarm, Mandown or Lifecheck type. Cancel and reset
 * events, and an explicit Update call, fall back to the application mode hint with type None.
 */
using System;
using System.Timers;


using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Service
{
    public class StatusNotificationManager : IStatusNotificationManager
    {
        private readonly INotificationService _notificationService;
        private readonly IAlarmManager _alarmManager;

        private string ApplicationNameTitle => Resources.ApplicationNameTitle;

        public StatusNotificationManager(INotificationService notificationService, IAlarmManager alarmManager)
        {
            _notificationService = notificationService;
            _alarmManager = alarmManager;

            // Listeners are registered only here, so notifications follow state changes once this
            // manager has been constructed.
            StateMachine.Manager.AddListener<int>(StateKind.MandownCountdownTick, onMandownCountdownStart, false);
            StateMachine.Manager.AddListener(StateKind.MandownFired, onMandownFired, false);
	        StateMachine.Manager.AddListener(StateKind.MandownCanceled, ()=> defaultState(StateKind.MandownCanceled.ToString()), false);
	        StateMachine.Manager.AddListener(StateKind.MandownResetTimer, () => defaultState(StateKind.MandownResetTimer.ToString()), false);

			StateMachine.Manager.AddListener(StateKind.LifecheckFired, onLifecheckFired, false);
	        StateMachine.Manager.AddListener<DateTime>(StateKind.LifecheckCountdownStart, onLifecheckCountdownStarted, false);
	        StateMachine.Manager.AddListener(StateKind.LifecheckCanceled, () => defaultState(StateKind.LifecheckCanceled.ToString()), false);
	        StateMachine.Manager.AddListener(StateKind.LifecheckReset, () => defaultState(StateKind.LifecheckReset.ToString()), false);
        }

        private string fromTime(TimeSpan span)
        {
            // Pads minutes and seconds to two digits, so 125 seconds gives 02:05; hours are
            // dropped, so 3725 seconds also gives 02:05.
            return $"{span.Minutes:00}:{span.Seconds:00}";
        }

        private string fromTime(int time)
        {
            return fromTime(TimeSpan.FromSeconds(time));
        }

        private void onLifecheckFired()
        {
            _notificationService.ShowMainNotification(ApplicationNameTitle, Resources.LIfecheckFiredNotification, StatusNotificationType.Lifecheck);
        }

        private void onMandownFired()
        {
            _notificationService.ShowMainNotification(ApplicationNameTitle, Resources.MandownFiredNotification, StatusNotificationType.Mandown);
        }

        private void onLifecheckCountdownStarted(DateTime triggerAt)
        {
            // The trigger time is inserted into the LifecheckIsRunning format string as a 24-hour
            // clock time, for example 14:05:30.
            _notificationService.ShowMainNotification(ApplicationNameTitle, string.Format(Resources.LifecheckIsRunning, triggerAt.ToString("HH:mm:ss")), StatusNotificationType.Lifecheck);
        }

        private string formatMessage(string message, string time)
        {
            // On Android the time follows the message after a space; other platforms show the
            // message alone.
            if (Device.RuntimePlatform == Device.Android)
                return $"{message} {time}";

            return message;
        }

        private void onMandownCountdownStart(int time)
        {
            // TimeSpan.ToString uses the constant format, so a tick of 90 seconds appears as
            // 00:01:30.
            var span =  TimeSpan.FromSeconds(time);
            _notificationService.ShowMainNotification(ApplicationNameTitle, formatMessage(Resources.MandownCoundownNotification, span.ToString()), StatusNotificationType.Prealarm);
        }

		private void defaultState(string reason)
        {
			// The text is read from ApplicationModeHelper.NotificationHint at call time, so it
			// matches the mode current when the event arrives.
			var hint = ApplicationModeHelper.NotificationHint;
			_notificationService.ShowMainNotification(ApplicationNameTitle, hint, StatusNotificationType.None);
		}

		/// <summary>
		/// Lets callers reset the notification to the mode hint without any state machine event.
		/// </summary>
		public void Update()
        {
            defaultState("Update");
        }
    }
}
