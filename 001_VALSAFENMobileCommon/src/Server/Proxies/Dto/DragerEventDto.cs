/*
 * Data-only event record; Battery as a byte holds 0–255, and Location stays null unless assigned.
 */
namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
    public class DragerEventDto
    {
        public byte Battery { get; set; }

        public long EventTimestamp { get; set; }

        public string ExtraData { get; set; }

        public string Kind { get; set; }

        public LocationData Location { get; set; }
    }
}
