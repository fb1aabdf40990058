using System;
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

        public MovementFunctionTest(FunctionTestDevicePositionHandler positionHandler, ITimerService timeoutTimer)
            : base(timeoutTimer, TimeSpan.FromMinutes(1))
        {
            _positionHandler = positionHandler;
        }

        public override string Name => Resources.MandownTitle;

        public override string Text => Resources.MandownTitle;

        protected override void OnStart()
        {
            _positionHandler.MovementChanged += onMovementChanged;
        }

        protected override void OnStop()
        {
            _positionHandler.MovementChanged -= onMovementChanged;
        }

        private void onMovementChanged(object sender, bool isMoving)
        {
            if (isMoving)
            {
                Passed();
            }
        }
    }
}
