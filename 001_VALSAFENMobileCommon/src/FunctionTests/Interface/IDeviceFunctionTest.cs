/*
 * A function test that shows Text and reports its outcome through the passed and failed events.
 */
using System;

namespace VALSAFEN.Mobile.Common.FunctionTests.Interface
{
    public interface IDeviceFunctionTest : IFunctionTest
    {
        string Text { get; }
        event EventHandler OnTestPassed;
        event EventHandler OnTestFailed;
    }
}
