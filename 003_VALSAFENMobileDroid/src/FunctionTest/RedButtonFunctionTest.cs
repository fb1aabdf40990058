using System;
using VALSAFEN.Mobile.Common.FunctionTests;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.FunctionTest
{
    /// <summary>
    /// The red-button self-test: while it runs, red-key presses go to the test handler, and a
    /// release passes it; without one within a minute it fails.
    /// </summary>
    public class RedButtonFunctionTest : DeviceFunctionTest
    {
        private static RedButtonFunctionTest _running;

        public RedButtonFunctionTest(ITimerService timeoutTimer)
            : base(timeoutTimer, TimeSpan.FromMinutes(1))
        {
        }

        public static bool IsTestRunning => _running != null;

        public override string Name => Resources.RedButtonTitle;

        public override string Text => Resources.RedButtonTestText;

        public static void TestPassed()
        {
            _running?.Passed();
        }

        protected override void OnStart()
        {
            _running = this;
        }

        protected override void OnStop()
        {
            _running = null;
        }
    }
}
