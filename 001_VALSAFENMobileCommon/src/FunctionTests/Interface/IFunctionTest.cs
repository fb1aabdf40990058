/*
 * Base of the device and user function tests: a Name plus Start and Stop.
 */
namespace VALSAFEN.Mobile.Common.FunctionTests.Interface
{
    public interface IFunctionTest
    {
        string Name { get; }
        void Start();
        void Stop();
    }
}
