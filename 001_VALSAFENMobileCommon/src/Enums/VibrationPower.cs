/*
 * Vibration strength: Default (zero) or High.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum VibrationPower
    {
        Default,
        High
    }
}
