/*
 * Device tilt as roll and pitch. IsEmpty treats both values within 0.01 of zero as no tilt, so
 * 0.005 and -0.009 count as empty.
 */
using System;

namespace VALSAFEN.Mobile.Common.Models
{
    public struct TiltData
    {
        static readonly double _tolerance = 0.01;

        public double Roll { get; set; }

        public double Pitch { get; set; }

        public bool IsEmpty => Math.Abs(Roll) < _tolerance && Math.Abs(Pitch) < _tolerance;

        public static TiltData Default => new TiltData
        {
            Roll = 0,
            Pitch = 0
        };
    }
}
