/*
 * Counts consecutive rest events from the test position handler while the accelerometer runs in
 * its rest-test mode, and passes the test once the count reaches _RestSamples.
 */
using System;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Handlers;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.FunctionTests
{
    /// <summary>
    /// Passes when the device lies at rest for ten samples in a row within a minute: in its
    /// calibrated rest position when there is one, else still anywhere.
    /// </summary>
    public class RestPositionFunctionTest : DeviceFunctionTest
    {
        private const int _RestSamples = 10;

        private readonly FunctionTestDevicePositionHandler _positionHandler;
        private readonly IAccelerometerService _accelerometer;
        private int _restCount;

        public RestPositionFunctionTest(FunctionTestDevicePositionHandler positionHandler, IAccelerometerService accelerometer, ITimerService timeoutTimer)
            : base(timeoutTimer, TimeSpan.FromMinutes(1))
        {
            _positionHandler = positionHandler;
            _accelerometer = accelerometer;
        }

        public override string Name => Resources.RestPositionTitle;

        public override string Text => Resources.RestPositionTitle;

        protected override void OnStart()
        {
            // Reset on each start, so a rerun counts from zero.
            _restCount = 0;
            _positionHandler.MovementChanged += onMovementChanged;
            _accelerometer.StartFunctionTest(AccelerometerMode.RestFunctionTest);
        }

        protected override void OnStop()
        {
            _accelerometer.StopFunctionTest();
            _positionHandler.MovementChanged -= onMovementChanged;
        }

        private void onMovementChanged(object sender, bool isMoving)
        {
            // A sample counts as rest when the device is not moving and either
            // DevicePositionHandler has no RestPosition set or the handler reports the device in
            // it.
            var isRest = !isMoving && (DevicePositionHandler.RestPosition == null || _positionHandler.IsRestPosition);
            // Any non-rest sample resets the run: nine rest samples followed by one moving sample
            // give 0, and ten fresh rest samples are then needed.
            _restCount = isRest ? _restCount + 1 : 0;
            if (_restCount >= _RestSamples)
            {
                Passed();
            }
        }
    }
}
