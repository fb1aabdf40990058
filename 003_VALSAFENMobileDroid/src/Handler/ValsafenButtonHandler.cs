/*
 * Turns hardware button press and release into long-tap handler calls. While the red-button
 * function test runs, it hands them to one static test handler instead. `TouchDown` and `TouchUp`
 * act only when the app is active or an event has fired, and they broadcast countdown started or
 * stopped messages. On release, `TouchUpHandler` compares activity visibility, the long-tap flag
 * and the fired state. It then starts `SplashScreen` or `MainActivity`, first storing the red-key
 * or stop-emergency flag in persistent settings.
 */
using Xamarin.Forms;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Droid.Services;
using System;
using Android.Content;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using Plugin.Settings;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Droid.FunctionTest;

namespace VALSAFEN.Mobile.Droid.Handler
{
    public class ValsafenButtonHandler : ButtonLongTapHandler
    {
        private readonly Func<int> _emergencyCountdownFunc;
        private Context _context;
        private DroidLogger _logger;

        /// <summary>
        /// This handler is static, so every instance shares it and its long-tap state.
        /// </summary>
        private static readonly FunctionTestValsafenButtonHandler _functionTestValsafenButtonHandler = new FunctionTestValsafenButtonHandler();
        private EventSettings _eventSettings;

        public ValsafenButtonHandler(Func<int> emergencyCountdownFunc = null) : base(
            new DroidTimerService(),
            new SoundPlayerBuilder(
                DroidSoundPlayManager.Instance,
                DroidRingtoneService.Instance,
                AudioDeviceManager.Instance)
            )
        {
            _emergencyCountdownFunc = emergencyCountdownFunc;
            _eventSettings = new EventSettings(CrossSettings.Current);
            _logger = new DroidLogger(new FileService(DroidFolder.Instance));

            // The long-tap command does nothing itself. A long tap matters only through
            // `_isLongTapCalled`, which is read on release.
            LongTapCommand = new Command(() =>
            {
            });
        }

        public int EmergencyCountdown
        {
            // If no function is given the countdown is 3; a function returning 5 gives 5.
            get { return _emergencyCountdownFunc?.Invoke() ?? 3; }
        }

        public void TriggerButtonAction(Context context, bool isButtonPressed)
        {
            // The context is kept because the activity launches on release use it.
            _context = context;

            if (isButtonPressed)
            {
                if (!RedButtonFunctionTest.IsTestRunning)
                {
                    // The press sound plays only while no event has fired. Every press outside the
                    // test also stops a pre-alarm.
                    TouchDown(!EventHelper.IsFired);

                    stopPreAlarm();
                }
                else
                {
                    _functionTestValsafenButtonHandler.TouchDown(true);
                }
            }
            else
            {
                // Release is routed by `IsTestRunning` at the moment of release.
                if (!RedButtonFunctionTest.IsTestRunning)
                    TouchUp();
                else
                    _functionTestValsafenButtonHandler.TouchUp();
            }
        }

        private void stopPreAlarm()
        {
            try
            {
                StateMachine.Manager.ChangeMandownState().StopPreAlarm();
            }
            catch (Exception ex)
            {
                // Errors from the state machine are only logged, so button handling continues.
                Lo.Error("ValsafenButtonHandler", ex.ToString());
            }
        }

        private void showActivity()
        {
            _logger.Info("ValsafenButtonHandler", "showActivity");

            var intent = new Intent(_context, typeof(SplashScreen));

            // This clears the red-key flag, so the splash screen opens without starting an
            // emergency.
            valsafenKeyButtonAction = false;

            // `NewTask` is required by Android when an activity is started from a non-activity
            // context.
            intent.AddFlags(ActivityFlags.NewTask);

            _context.StartActivity(intent);
        }

        /// <summary>
        /// This is used when the main activity is not visible: it opens the splash screen with the
        /// red-key flag set.
        /// </summary>
        private void showActivityAndStartEmergency()
        {
            if (!EventHelper.IsFired)
            {
                _logger.Info("ValsafenButtonHandler", "startEmergency");

                var intent = new Intent(_context, typeof(SplashScreen));

                valsafenKeyButtonAction = true;

                intent.AddFlags(ActivityFlags.NewTask);

                _context.StartActivity(intent);
            }
        }

        private void startEmergency()
        {
            if (!EventHelper.IsFired)
            {
                _logger.Info("ValsafenButtonHandler", "startEmergency");

                var intent = new Intent(_context, typeof(MainActivity));

                valsafenKeyButtonAction = true;

                intent.AddFlags(ActivityFlags.NewTask);

                _context.StartActivity(intent);
            }
        }

        private void stopEmergency()
        {
            // A forced stop is skipped in Test package mode even when an event has fired.
            if (EventHelper.IsFired && StateMachine.StateHolder.CurrentPackageMode != PackageMode.Test)
            {
                _logger.Info("ValsafenButtonHandler", "forceStopEmergency");

                var intent = new Intent(_context, typeof(MainActivity));
                stopEmergencyAction = true;
                intent.AddFlags(ActivityFlags.NewTask);

                _context.StartActivity(intent);
            }
        }

        /// <summary>
        /// These properties read and write settings-backed flags, so the values outlast this
        /// handler.
        /// </summary>
        private bool valsafenKeyButtonAction
        {
            get { return _eventSettings.IsRedKeyPressed; }
            set { _eventSettings.IsRedKeyPressed = value; }
        }

        private bool stopEmergencyAction
        {
            get { return _eventSettings.IsStopEmergencyAction; }
            set { _eventSettings.IsStopEmergencyAction = value; }
        }

        protected override void TouchUpHandler()
        {
            // The fired state is read once, so every branch below tests the same value.
            var fired = EventHelper.IsFired;

            _logger.Info("ValsafenButtonHandler", "KeyUp {0} {1}", MainActivity.IsActive, _isLongTapCalled, fired);

            // For example, main activity visible and event fired means stop. Visible, long tap and
            // not fired means start. Not visible with a long tap and not fired means splash plus
            // start. Not visible without a long tap means splash only. Other combinations do
            // nothing.
            if (MainActivity.IsActive && fired)
            {
                stopEmergency();
            }
            else if (MainActivity.IsActive && _isLongTapCalled && !fired)
            {
                startEmergency();
            }
            else if (!MainActivity.IsActive && _isLongTapCalled && !fired)
            {
                showActivityAndStartEmergency();
            }
            else if (!MainActivity.IsActive && !_isLongTapCalled)
            {
                showActivity();
            }

            // The flag is reset so that the next press starts without a long tap recorded.
            _isLongTapCalled = false;
        }

        public bool IsActive => StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.Active 
            || EventHelper.IsFired;

        public override void TouchUp()
        {
            if (IsActive)
            {
                // When inactive, the release is ignored entirely, including the base handling.
                MessagingCenter.Send(new XLabs.EventArgs<EventKind>(EventKind.ValsafenEvent), "CountdownStopped");

                base.TouchUp();
            }
        }

        public override void TouchDown(bool withSound = true)
        {
            if (IsActive)
            {
                // The payload pairs the event kind with the countdown, for example 3 by default.
                MessagingCenter.Send(new Tuple<EventKind, int>(EventKind.ValsafenEvent, EmergencyCountdown), "CountdownStarted");

                base.TouchDown(withSound);
            }
        }
    }
}
