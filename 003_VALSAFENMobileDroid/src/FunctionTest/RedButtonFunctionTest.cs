namespace VALSAFEN.Mobile.Droid.FunctionTest
{
    /// <summary>
    /// The red-button self-test: while it runs, button presses go to the test handler, and a
    /// release passes it. The function test screen that starts it is not in the fragment.
    /// </summary>
    public static class RedButtonFunctionTest
    {
        public static bool IsTestRunning { get; private set; }

        public static void TestPassed()
        {
            IsTestRunning = false;
        }
    }
}
