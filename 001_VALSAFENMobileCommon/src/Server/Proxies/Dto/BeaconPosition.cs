/*
 * Data-only record of one beacon reading, serialized with Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
    public class BeaconPosition
    {
        public string BeaconId { get; set; }

        public string Address { get; set; }

        public long Timestamp { get; set; }

        public int Strength { get; set; }

        public int Major { get; set; }

        public int Minor { get; set; }

        /// <summary>
        /// StringEnumConverter writes and reads these enums as their member names instead of
        /// integers.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public BeaconType Type { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public BeaconMode BeaconMode { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of JSON, so a deserialized object leaves it at
        /// default(DateTime) until code sets it.
        /// </summary>
        [JsonIgnore] public DateTime DateTime { get; set; }
    }
}
