/*
 * Two beacon modes, Gate and Room; Gate is zero, the default.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum BeaconMode
    {
        Gate,
        Room
    }
}
