using System;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Handlers
{
    /// <summary>
    /// Turns accelerometer samples into the device tilt (roll and pitch in degrees) and tells
    /// movement (acceleration beyond gravity by more than MaxNoiseValue) from rest.
    /// </summary>
    public class DevicePositionHandler
    {
        private const double _Gravity = 9.81;

        public event EventHandler<TiltData> PositionChanged;

        /// <summary>
        /// Raised with true for a sample that moves, false for one at rest.
        /// </summary>
        public event EventHandler<bool> MovementChanged;

        public TiltData Position { get; private set; } = TiltData.Default;

        public void Handle(AccelerometerData data)
        {
            if (data == null || data.IsEmpty)
            {
                return;
            }

            double x = data.X, y = data.Y, z = data.Z;
            Position = new TiltData
            {
                Roll = Math.Atan2(y, z) * 180 / Math.PI,
                Pitch = Math.Atan2(-x, Math.Sqrt(y * y + z * z)) * 180 / Math.PI
            };
            PositionChanged?.Invoke(this, Position);

            var noise = Math.Abs(Math.Sqrt(x * x + y * y + z * z) - _Gravity);
            MovementChanged?.Invoke(this, noise > Config.Application.MaxNoiseValue);
        }
    }
}
