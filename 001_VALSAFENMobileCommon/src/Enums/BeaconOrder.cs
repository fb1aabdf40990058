/*
 * Keys a beacon list can be ordered by: signal strength, name or time.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum BeaconOrder
    {
        Rssi,
        Name,
        Time
    }
}
