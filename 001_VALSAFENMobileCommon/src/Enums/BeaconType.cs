/*
 * Beacon technologies: WiFi is pinned to zero, Rfid is one, Bluetooth two.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum BeaconType
    {
        WiFi = 0,
        Rfid,
        Bluetooth
    }
}
