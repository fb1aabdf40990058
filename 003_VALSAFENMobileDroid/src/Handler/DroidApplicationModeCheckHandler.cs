/*
 * Controls a scheduled mode check. In Test package mode, `Check` builds a broadcast
 * `PendingIntent` for `DroidApplicationModeReceiver` and then sets a wakeup alarm for the active
 * expiration time. If that time has already passed while the app is active, it switches the mode
 * to Running at once. In any other package mode, it resets CountingDown, Running or PendingRun to
 * Undefined and cancels the alarm. `initStatusEventNotifier` must run before
 * `startFunctionTestNotifier`, because the alarm uses `_pendingIntent`.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Droid.Receivers;

namespace VALSAFEN.Mobile.Droid.Handler {
	public class DroidApplicationModeCheckHandler : IApplicationModeCheckHandler {

		/// <summary>
		/// This is the request code of the broadcast intent. Reusing it with `CancelCurrent`
		/// replaces the earlier intent.
		/// </summary>
		const int AlarmID = 451;
		PendingIntent _pendingIntent;

		/// <summary>
		/// The alarm service is looked up from the current activity on every access.
		/// </summary>
		AlarmManager alarmManager => (AlarmManager)getContext().GetSystemService(Context.AlarmService);

		Context getContext()
		{
			return CrossCurrentActivity.Current.Activity;
		}

		public void Check()
		{
			var state = StateMachine.StateHolder.CurrentPackageMode;

			if (state == PackageMode.Test)
			{
				initStatusEventNotifier();
				startFunctionTestNotifier();
			}
			else
			{
				var current = StateMachine.StateHolder.CurrentApplicationMode;

				if (current == ApplicationMode.CountingDown || current == ApplicationMode.Running || current == ApplicationMode.PendingRun)
				{
					StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Undefined, true);
				}

				StopCkecking();
			}
		}

		public void StopCkecking()
		{
			// The alarm is cancelled only if this instance created an intent; otherwise the call
			// does nothing.
			if (_pendingIntent != null)
			{
				alarmManager.Cancel(_pendingIntent);
			}
		}

		void initStatusEventNotifier()
		{
			var intent = new Intent(getContext(), typeof(DroidApplicationModeReceiver));

			// `CancelCurrent` cancels any existing matching intent first, which drops an alarm set
			// on the earlier one.
			_pendingIntent = PendingIntent.GetBroadcast(getContext(), AlarmID, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
		}

		void startFunctionTestNotifier()
		{
			// For example, an expiration 90 seconds ahead gives 90000, and the alarm fires at
			// `ElapsedRealtime() + 90000`. That clock is unaffected by wall-clock changes, and the
			// wakeup type wakes the device.
			var remainingTime = (long)(Config.Application.ActiveExpirationDate - DateTime.Now).TotalMilliseconds;

			if (remainingTime > 0 && ApplicationModeHelper.IsActive)
			{
				alarmManager.Set(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + remainingTime, _pendingIntent);
			}
			else if (StateMachine.StateHolder.CurrentPackageMode == PackageMode.Test && ApplicationModeHelper.IsActive)
			{
				// The expiration has already passed (`remainingTime` <= 0) while the app is still
				// active, so the mode goes to Running directly.
				StateMachine.Manager.ChangeApplicationModeState()
							.To(ApplicationMode.Running, true);
			}
		}
	}
}
