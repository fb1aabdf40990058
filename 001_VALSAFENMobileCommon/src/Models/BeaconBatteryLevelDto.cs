/*
 * One beacon's battery level and time, which can be matched against other beacon records by
 * identity.
 */
namespace VALSAFEN.Mobile.Common.Models
{
    public class BeaconBatteryLevelDto
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public string Uuid { get; set; }

        public int BatteryLevel { get; set; }

        public long UtcTime { get; set; }

        /// <summary>
        /// Identity is Uuid, Major and Minor only, with an ordinal string comparison. Battery and
        /// time are ignored, and a null argument throws.
        /// </summary>
        public bool IsEqualTo(BeaconBatteryLevelDto beacon)
        {
            return Uuid == beacon.Uuid && Major == beacon.Major && Minor == beacon.Minor;
        }

        public bool IsEqualTo(BeaconData beacon)
        {
            return Uuid == beacon.Uuid && Major == beacon.Major && Minor == beacon.Minor;
        }
    }
}
