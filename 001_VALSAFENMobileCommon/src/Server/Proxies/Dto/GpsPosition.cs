/*
 * Data-only GPS fix: a long timestamp, integer accuracy and double latitude and longitude.
 */
using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
    public class GpsPosition
    {
        public long Timestamp { get; set; }

        public int Accuracy { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
