/*
 * A GPS fix whose equality compares only latitude and longitude, within a fixed tolerance. It can
 * also test its accuracy against a filter, treats the point 0,0 as empty and converts to the
 * GpsPosition transfer type.
 */
using System;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;

namespace VALSAFEN.Mobile.Common.Models
{
    public class GpsLocation
    {
        /// <summary>
        /// Equality tolerance in coordinate units: points closer than 2e-11 on both axes count as
        /// the same.
        /// </summary>
        private const double _Precision = 0.00000000002;

        protected bool Equals(GpsLocation other)
        {
            if (other == null)
            {
                return false;
            }

            return Math.Abs(this.Latitude - other.Latitude) < _Precision
                   && Math.Abs(this.Longitude - other.Longitude) < _Precision;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a subclass never equals a plain
            // GpsLocation.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((GpsLocation) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (this.Latitude.GetHashCode() * 397) ^ this.Longitude.GetHashCode();
            }
        }

        public GpsLocation()
        {
        }

        public GpsLocation(double latitude, double longitude, int accuracy)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Accuracy = accuracy;
        }

        public int Accuracy { get; set; }
        public DateTime DateTime { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public override string ToString()
        {
            return string.Format("Latitude={0},Longitude={1}", this.Latitude, this.Longitude);
        }

        public static GpsLocation Default => new GpsLocation(0, 0, 0);

        public static bool IsNullOrEmpty(GpsLocation location)
        {
            // Empty means both coordinates lie within the tolerance of 0,0; accuracy and DateTime
            // are ignored.
            return location == null || location.Equals(Default);
        }

        public bool IsGoodAccuracy(double filterValue)
        {
            // Zero accuracy is rejected as no reading. With filter 50, accuracy 30 passes, 60
            // fails and 0 fails.
            return Accuracy <= filterValue && Accuracy != 0;
        }

        public GpsPosition ToGpsPosition()
        {
            var gpsPosition = new GpsPosition();
            gpsPosition.Accuracy = Accuracy;
            gpsPosition.Latitude = Latitude;
            gpsPosition.Longitude = Longitude;
            // An unset DateTime is converted as default(DateTime).
            gpsPosition.Timestamp = DateTime.ToUnixTimeMilliseconds();
            return gpsPosition;
        }
    }
}
