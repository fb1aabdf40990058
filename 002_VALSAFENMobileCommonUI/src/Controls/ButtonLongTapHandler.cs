/*
 * Turns touch-down and touch-up events into either a tap or a long-press command. TouchDown resets
 * the shared flags and runs the optional touch-down command. When a long-press command exists, it
 * also starts a repeating timer that beeps at the start and on each tick before the last while
 * sound is on. On the third tick the timer itself calls TouchUp with the long-press flag set, so
 * the later TouchUp from the finger release runs nothing. Commands run on the main thread, and
 * only when CanExecute allows.
 */
using System;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class ButtonLongTapHandler
    {
        /// <summary>
        /// The timer tick on which the tick handler completes the long press.
        /// </summary>
        public const int LongTapDelaySeconds = 3;

        public event EventHandler OnTouchDown;

        public Command TouchDownCommand { get; set; }

        public Command TapCommand { get; set; }

        public Command LongTapCommand { get; set; }

        /// <summary>
        /// True from TouchDown until the first TouchUp; TouchUp runs a command only while it is
        /// set, so each press yields at most one tap or long-press command.
        /// </summary>
        protected bool _isTimerEnabled = false;

        protected bool _isLongTapCalled = false;

        /// <summary>
        /// Timer ticks since the last TouchDown, compared against LongTapDelaySeconds.
        /// </summary>
        protected int _timerSecondsCount = 0;

        private readonly ISoundPlayerBuilder _soundPlayerBuilder;

        protected readonly ITimerService _timerService;

        /// <summary>
        /// Copied from withSound; while true, TouchUp stops the current beep. It is cleared once
        /// the notification starts, so the notification's finish handler stops the beep instead.
        /// </summary>
        private bool _needSetOriginalSound;

        private ISoundPlayer _beepPlayer;

        /// <summary>
        /// Leaves every command null for derived classes to assign through the properties.
        /// </summary>
        protected ButtonLongTapHandler(
            ITimerService timerService,
            ISoundPlayerBuilder soundPlayerBuilder)
        {
            _timerService = timerService;
            _soundPlayerBuilder = soundPlayerBuilder;
        }

        /// <summary>
        /// Without longTapCommand no timer starts, and every release runs tapCommand.
        /// </summary>
        public ButtonLongTapHandler(
            ITimerService timerService,
            ISoundPlayerBuilder soundPlayerBuilder,
            Command tapCommand,
            Command longTapCommand = null,
            Command touchDownCommand = null)
        {
            _timerService = timerService;
            _soundPlayerBuilder = soundPlayerBuilder;
            TouchDownCommand = touchDownCommand;
            TapCommand = tapCommand;
            LongTapCommand = longTapCommand;
        }

        /// <summary>
        /// Writes only when local logging is enabled in Config.Application.
        /// </summary>
        private void writeLog(string text)
        {
            if(Config.Application.IsLogLocal)
                Lo.Info(nameof(ButtonLongTapHandler), text);
        }

        public virtual void TouchDown(bool withSound = true)
        {
            // Raised before the flags are reset, whether or not any command is set.
            OnTouchDown?.Invoke(this, EventArgs.Empty);

            _isLongTapCalled = false;
            _isTimerEnabled = true;
            _timerSecondsCount = 0;
            _needSetOriginalSound = withSound;

            writeLog($"TouchDownCommand != null {TouchDownCommand != null}");
            writeLog($"TapCommand != null {TapCommand != null}");
            writeLog($"LongTapCommand != null {LongTapCommand != null}");
            
            if (TouchDownCommand != null)
            {
                executeCommand(TouchDownCommand);
            }

            if (LongTapCommand != null)
            {
                Lo.Error("SP1","TouchDown");
                var beepPlayer = _beepPlayer = _soundPlayerBuilder
                    .SetPlaySound(c => c.PlayBeepAudio())
                    .SetSoundSettings(true, true, false)
                    .Build();

                var notificationPlayer = _soundPlayerBuilder
                    .SetPlaySound(c => c.PlayCustomNotificationAudio())
                    .Build();

                // The beep is stopped only when the notification finishes, so beeps and
                // notification can briefly overlap. It is this press's beep, not that of a press
                // begun since.
                notificationPlayer.OnAudioFinished += (sender, args) => 
                {
                    beepPlayer.Stop();
                };
                
                if (withSound)
                    _beepPlayer.Play();

                writeLog("LongTapCommand start timer");
                _timerService.StartTimer(1100, () => 
                {
                    _timerSecondsCount++;
                    writeLog($"Timer {_timerSecondsCount}");

                    // Example: the third tick sets the long-press flag and plays the notification
                    // if sound is on. It then calls TouchUp, which runs LongTapCommand because
                    // _isTimerEnabled is still true and stops the timer. The return skips the beep
                    // for that tick.
                    if (_timerSecondsCount == LongTapDelaySeconds)
                    {
                        _isLongTapCalled = true;
                        
                        if (withSound)
                        {
                            notificationPlayer.Play();
                            _needSetOriginalSound = false;
                        }

                        TouchUp();
                        return;
                    }

                    // Ticks one and two replay the beep unless the press has already ended.
                    if (_isTimerEnabled && withSound)
                        _beepPlayer.Play();
                });
            }
        }

        protected virtual void TouchUpHandler()
        {
            writeLog($"_isLongTapCalled = {_isLongTapCalled}; {LongTapCommand != null}; {TapCommand != null}");
            executeCommand(_isLongTapCalled ? LongTapCommand : TapCommand);
        }

        public virtual void TouchUp()
        {
            // After a completed long press with sound this is skipped, leaving the beep to the
            // notification's finish handler.
            if (_needSetOriginalSound && LongTapCommand != null)
            {
                _beepPlayer.Stop();
                _needSetOriginalSound = false;
            }

            // False when the timer already completed the press or no TouchDown came first, so the
            // release then runs no command.
            if (_isTimerEnabled)
            {
                TouchUpHandler();
            }

            // The flags are reset even when no command ran, and StopTimer is called even if no
            // timer was started.
            _isLongTapCalled = false;
            _isTimerEnabled = false;
            _timerService.StopTimer();
        }

        /// <summary>
        /// A null command, or one whose CanExecute(null) is false, is skipped. Execution is queued
        /// on the main thread rather than run on the caller's thread.
        /// </summary>
        private void executeCommand(Command command)
        {
            writeLog($"executeCommand: {command != null}; {command != null && command.CanExecute(null)}");

            if (command != null && command.CanExecute(null))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    command.Execute(null);
                });
            }
        }
    }
}
