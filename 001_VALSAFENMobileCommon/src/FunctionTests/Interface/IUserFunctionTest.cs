/*
 * A function test that asks the user a Question, with Yes and No texts.
 */
namespace VALSAFEN.Mobile.Common.FunctionTests.Interface
{
    public interface IUserFunctionTest : IFunctionTest
    {
        string Question { get; }
        string Yes { get; }
        string No { get; }
    }
}
