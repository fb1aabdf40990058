using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// The phone's accelerometer. While man-down is on its samples go to the DevicePositionHandler;
    /// a function test runs it in the test's mode, feeding the FunctionTestDevicePositionHandler.
    /// </summary>
    public interface IAccelerometerService
    {
        void StartFunctionTest(AccelerometerMode mode);

        void StopFunctionTest();
    }
}
