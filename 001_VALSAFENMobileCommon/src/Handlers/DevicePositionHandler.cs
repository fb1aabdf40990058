using System;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Handlers
{
    /// <summary>
    /// Tells movement (acceleration beyond gravity by more than MaxNoiseValue) from rest in
    /// accelerometer samples, and whether a sample at rest lies in the calibrated rest position.
    /// </summary>
    public class DevicePositionHandler
    {
        private const double _Gravity = 9.81;

        /// <summary>
        /// Raised with true for a sample that moves, false for one at rest.
        /// </summary>
        public event EventHandler<bool> MovementChanged;

        /// <summary>
        /// The latest sample handled.
        /// </summary>
        public AccelerometerData Data { get; private set; }

        /// <summary>
        /// Whether the latest sample lies still within MaxNoiseValue (m/s² on the three axes) of
        /// <see cref="RestPosition"/>; never without one.
        /// </summary>
        public bool IsRestPosition { get; private set; }

        /// <summary>
        /// The calibrated rest position while the rest position is enabled, else null.
        /// </summary>
        public static AccelerometerData RestPosition => Config.Application.IsRestPositionEnabled && Config.Application.IsCalibrated ? Config.Application.RestPosition : null;

        public void Handle(AccelerometerData data)
        {
            if (data == null || data.IsEmpty)
            {
                return;
            }

            double x = data.X, y = data.Y, z = data.Z;
            var noise = Math.Abs(Math.Sqrt(x * x + y * y + z * z) - _Gravity);
            var rest = RestPosition;
            Data = data;
            IsRestPosition = noise <= Config.Application.MaxNoiseValue && rest != null
                && Math.Sqrt((x - rest.X) * (x - rest.X) + (y - rest.Y) * (y - rest.Y) + (z - rest.Z) * (z - rest.Z)) <= Config.Application.MaxNoiseValue;
            MovementChanged?.Invoke(this, noise > Config.Application.MaxNoiseValue);
        }
    }
}
