/*
 * Keeps a function-test reminder in step with the application mode. Run and every ApplicationMode
 * change ask the check handler to re-evaluate and then read the current mode. In FTPending a
 * notification is shown and a background loop plays a sound every 30 seconds. Any other mode
 * cancels that loop and clears the notification. The single cancellation source field is the
 * shared state: a non-null value means a reminder loop may be running, and the field is set to
 * null whenever that loop is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class ApplicationModeObserver : IApplicationModeObserver
    {
        private readonly INotificationService _notificationService;
        private readonly IApplicationModeCheckHandler _applicationModeCheckHandler;

        /// <summary>
        /// A fixed id, so ShowNotificationById and ClearNotification address the same notification.
        /// </summary>
        private const int FunctionTestRequireNotificationId = 78;

        private CancellationTokenSource _ftRequireCancellationTokenSource;
        private ISoundPlayer _playFunctionTestRequirePlayer;

        public ApplicationModeObserver(INotificationService notificationService, ISoundPlayerBuilder soundPlayerBuilder, IApplicationModeCheckHandler applicationModeCheckHandler)
        {
            _notificationService = notificationService;
            _applicationModeCheckHandler = applicationModeCheckHandler;

            // The player is built once here and reused by every reminder loop.
            _playFunctionTestRequirePlayer = soundPlayerBuilder.
                SetPlaySound(r => r.PlayFunctionTestRequireAudio()).
                Build();
        }

        public void Run()
        {
            _applicationModeCheckHandler.Check();
            // Removing before adding leaves a single registration when Run is called again.
            StateMachine.Manager.RemoveListener(StateKind.ApplicationMode, applicationModeChanged);
            StateMachine.Manager.AddListener(StateKind.ApplicationMode, applicationModeChanged);

            // While the mode is FTPending the reminder runs, so one that Stop ended starts again.
            if (StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.FTPending && _ftRequireCancellationTokenSource == null)
            {
                runFunctionTestRequireNotification();
            }
        }

        /// <summary>
        /// Ends the reminder with the listener that would have ended it.
        /// </summary>
        public void Stop()
        {
            _applicationModeCheckHandler.StopCkecking();
            StateMachine.Manager.RemoveListener(StateKind.ApplicationMode, applicationModeChanged);
            stopFunctionTestRequireNotification();
        }

        private void applicationModeChanged()
        {
            _applicationModeCheckHandler.Check();
            if (StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.FTPending)
            {
                runFunctionTestRequireNotification();
                return;
            }

            // Only a live reminder is stopped, so changes between other modes leave the
            // notification service untouched.
            if (_ftRequireCancellationTokenSource != null && !_ftRequireCancellationTokenSource.IsCancellationRequested)
            {
                stopFunctionTestRequireNotification();
            }
        }

        private void runFunctionTestRequireNotification()
        {
            // A previous loop is cancelled before the field is replaced, so a repeated FTPending
            // change never leaves two loops playing.
            if (_ftRequireCancellationTokenSource != null && !_ftRequireCancellationTokenSource.IsCancellationRequested)
            {
                _ftRequireCancellationTokenSource.Cancel();
                _ftRequireCancellationTokenSource = null;
            }

            _ftRequireCancellationTokenSource = new CancellationTokenSource();

            _notificationService.ShowNotificationById(string.Format(Resources.ApplicationModeText, Resources.Inactive), Resources.YouShouldRunFunctionTest, FunctionTestRequireNotificationId);
            // The token is copied out so the loop keeps watching its own source after the field is
            // cleared or replaced.
            var token = _ftRequireCancellationTokenSource.Token;
            Task.Run(() => functionTestNotification(token));
        }

        private void stopFunctionTestRequireNotification()
        {
            if (_ftRequireCancellationTokenSource != null)
            {
                _ftRequireCancellationTokenSource.Cancel();
                _ftRequireCancellationTokenSource = null;
                // Clearing happens only inside the null check, so Stop with no reminder running
                // does not touch the notification.
                _notificationService?.ClearNotification(FunctionTestRequireNotificationId);
            }
        }

        private async Task functionTestNotification(CancellationToken token)
        {
            // Cancellation makes Task.Delay throw, the catch swallows it, and the loop condition
            // then ends the task. An exception from Play is also swallowed, and the loop waits
            // another 30 seconds.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(30 * 1000, token);
                    // The token is checked again after the delay, so a cancel that lands as the
                    // delay finishes plays nothing.
                    if (_playFunctionTestRequirePlayer != null && !token.IsCancellationRequested)
                    {
                        _playFunctionTestRequirePlayer.Play();
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
