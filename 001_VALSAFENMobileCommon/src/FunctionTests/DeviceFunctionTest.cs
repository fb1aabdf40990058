/*
 * Runs a device check against a timeout. Start arms the timer and calls the subclass's OnStart,
 * and the subclass calls Passed when its condition is met. Whichever of Passed or the timer comes
 * first raises its event, and the later one is ignored.
 */
using System;
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.FunctionTests
{
    /// <summary>
    /// Base of the device tests: passes once, or fails when the timeout runs out first.
    /// </summary>
    public abstract class DeviceFunctionTest : IDeviceFunctionTest
    {
        private readonly ITimerService _timeoutTimer;
        private readonly TimeSpan _timeout;
        private bool _isRunning;

        protected DeviceFunctionTest(ITimerService timeoutTimer, TimeSpan timeout)
        {
            _timeoutTimer = timeoutTimer;
            _timeout = timeout;
        }

        public event EventHandler OnTestPassed;

        public event EventHandler OnTestFailed;

        public abstract string Name { get; }

        public abstract string Text { get; }

        public void Start()
        {
            // Set before OnStart, so that a Passed call made during OnStart is not ignored.
            _isRunning = true;
            _timeoutTimer.StartTimer((long)_timeout.TotalMilliseconds, () => finish(false));
            OnStart();
        }

        public void Stop()
        {
            _isRunning = false;
            _timeoutTimer.StopTimer();
            OnStop();
        }

        protected abstract void OnStart();

        protected abstract void OnStop();

        protected void Passed()
        {
            finish(true);
        }

        private void finish(bool passed)
        {
            // After a Stop, whether from an earlier outcome or from the caller, later outcomes are
            // dropped, so a timer firing after Passed raises nothing.
            if (!_isRunning)
            {
                return;
            }

            // Stopping first unhooks the subclass and halts the timer before any handler runs.
            Stop();
            (passed ? OnTestPassed : OnTestFailed)?.Invoke(this, EventArgs.Empty);
        }
    }
}
