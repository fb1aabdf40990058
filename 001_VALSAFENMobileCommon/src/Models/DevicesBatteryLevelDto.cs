/*
 * Groups battery reports: a list of beacons plus a single button.
 */
using System.Collections.Generic;

namespace VALSAFEN.Mobile.Common.Models
{
    public class DevicesBatteryLevelDto
    {
        public List<BeaconBatteryLevelDto> Beacons { get; set; }

        public ButtonDto Button { get; set; }
    }
}
