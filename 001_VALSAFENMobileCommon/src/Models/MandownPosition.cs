namespace VALSAFEN.Mobile.Common.Models
{
    /// <summary>
    /// The device position the man-down detection reads; Default is a device lying face up.
    /// </summary>
    public class MandownPosition
    {
        public static MandownPosition Default => new MandownPosition { AccelerometerZ = 9.81 };

        /// <summary>
        /// Acceleration on the Z axis in m/s².
        /// </summary>
        public double AccelerometerZ { get; set; }
    }
}
