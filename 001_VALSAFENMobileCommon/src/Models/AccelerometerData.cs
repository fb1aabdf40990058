/*
 * One accelerometer reading on three axes, with a fresh Default (Z 9.81, gravity at rest) and a
 * fresh all-zero Empty on each read.
 */
namespace VALSAFEN.Mobile.Common.Models
{
    public class AccelerometerData
    {
        private static float _Z = 9.81f;

        public static AccelerometerData Default =>
            new AccelerometerData
            {
                X = 0,
                Y = 0,
                Z = _Z
            };

        public static AccelerometerData Empty =>
            new AccelerometerData
            {
                X = 0,
                Y = 0,
                Z = 0
            };

        public  float X { get; set; }
        public  float Y { get; set; }
        public  float Z { get; set; }

        public bool IsEmpty
        {
            get
            {
                // The cast truncates the sum before the multiply, so any sum strictly between -1
                // and 1 is empty: 0.4 + 0.3 gives 0.
                return (int) (X + Y + Z) * 10 == 0;
            }
        }
    }
}
