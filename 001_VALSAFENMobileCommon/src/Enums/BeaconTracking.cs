/*
 * Beacon tracking switch; On is zero here, so the default is On.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum BeaconTracking
    {
        On,
        Off
    }
}
