/*
 * Names the three modes the accelerometer can run in; Mandown is zero.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum AccelerometerMode
    {
        Mandown,
        RestFunctionTest,
        MovingFunctionTest
    }
}
