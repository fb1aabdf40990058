using System;

namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// What Bluetooth LE scanning is on for; modes combine.
    /// </summary>
    [Flags]
    public enum BleScanMode
    {
        Off = 0,
        Beacon = 1,
        Emergency = 2,
        Lifecheck = 4,
        Drager = 8,
        BeaconControl = 16,
        All = Beacon | Emergency | Lifecheck | Drager | BeaconControl
    }
}
