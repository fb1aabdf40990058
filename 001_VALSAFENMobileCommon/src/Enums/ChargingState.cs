/*
 * Charging switch; On is zero, so default(ChargingState) is On.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum ChargingState
    {
        On,
        Off
    }
}
