using System;
using Android.OS;

namespace VALSAFEN.Mobile.Droid.FunctionTest
{
    /// <summary>
    /// The red-button self-test: while it runs, button presses go to the test handler, and a
    /// release passes it; without a release before the timeout it fails.
    /// </summary>
    public static class RedButtonFunctionTest
    {
        private static int _run;

        public static bool IsTestRunning { get; private set; }

        /// <summary>
        /// True when passed, false when timed out.
        /// </summary>
        public static event EventHandler<bool> TestFinished;

        public static void Start(TimeSpan timeout)
        {
            var run = ++_run;
            IsTestRunning = true;
            new Android.OS.Handler(Looper.MainLooper).PostDelayed(() =>
            {
                if (run == _run)
                {
                    finish(false);
                }
            }, (long)timeout.TotalMilliseconds);
        }

        public static void TestPassed()
        {
            finish(true);
        }

        private static void finish(bool passed)
        {
            if (!IsTestRunning)
                return;

            _run++;
            IsTestRunning = false;
            TestFinished?.Invoke(null, passed);
        }
    }
}
