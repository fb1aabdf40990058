using System;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Handlers
{
    /// <summary>
    /// Tells movement (acceleration beyond gravity by more than MaxNoiseValue) from rest in
    /// accelerometer samples.
    /// </summary>
    public class DevicePositionHandler
    {
        private const double _Gravity = 9.81;

        /// <summary>
        /// Raised with true for a sample that moves, false for one at rest.
        /// </summary>
        public event EventHandler<bool> MovementChanged;

        public void Handle(AccelerometerData data)
        {
            if (data == null || data.IsEmpty)
            {
                return;
            }

            double x = data.X, y = data.Y, z = data.Z;
            var noise = Math.Abs(Math.Sqrt(x * x + y * y + z * z) - _Gravity);
            MovementChanged?.Invoke(this, noise > Config.Application.MaxNoiseValue);
        }
    }
}
