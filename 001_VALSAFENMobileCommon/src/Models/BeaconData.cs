/*
 * One beacon sighting with signal strength, proximity, identity, address, battery and UTC time.
 * IsEqualTo matches by Uuid, Major and Minor only, so Rssi, Address and time never affect it.
 */
using System;

namespace VALSAFEN.Mobile.Common.Models
{
    public class BeaconData
    {
        public int Rssi { get; set; }
        public int Proximity { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public string Uuid { get; set; }
        public string Address { get; set; }
        public int BatteryLevel { get; set; }
        public DateTime UtcTime { get; set; }

        public bool IsEqualTo(BeaconData beacon)
        {
            return Uuid == beacon.Uuid && Major == beacon.Major && Minor == beacon.Minor;
        }
    }
}
