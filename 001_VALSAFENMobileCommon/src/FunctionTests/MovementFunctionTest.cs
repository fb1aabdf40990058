/*
 * Connects the movement events of the test position handler to the base test. OnStart subscribes
 * and puts the accelerometer in its moving-test mode, OnStop undoes both, and a reported movement
 * passes the test.
 */
using System;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Handlers;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.FunctionTests
{
    /// <summary>
    /// Passes when the accelerometer reports a movement within a minute.
    /// </summary>
    public class MovementFunctionTest : DeviceFunctionTest
    {
        private readonly FunctionTestDevicePositionHandler _positionHandler;
        private readonly IAccelerometerService _accelerometer;

        public MovementFunctionTest(FunctionTestDevicePositionHandler positionHandler, IAccelerometerService accelerometer, ITimerService timeoutTimer)
            : base(timeoutTimer, TimeSpan.FromMinutes(1))
        {
            _positionHandler = positionHandler;
            _accelerometer = accelerometer;
        }

        public override string Name => Resources.MandownTitle;

        public override string Text => Resources.MandownTitle;

        protected override void OnStart()
        {
            // Subscribed before the accelerometer starts, so the first movement event is not lost.
            _positionHandler.MovementChanged += onMovementChanged;
            _accelerometer.StartFunctionTest(AccelerometerMode.MovingFunctionTest);
        }

        protected override void OnStop()
        {
            _accelerometer.StopFunctionTest();
            _positionHandler.MovementChanged -= onMovementChanged;
        }

        private void onMovementChanged(object sender, bool isMoving)
        {
            // A false value is ignored, so the test keeps waiting until movement is reported or
            // the timeout fails it.
            if (isMoving)
            {
                Passed();
            }
        }
    }
}
