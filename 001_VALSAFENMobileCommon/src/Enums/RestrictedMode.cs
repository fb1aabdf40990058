/*
 * Restricted switch; On is zero and so the default value.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum RestrictedMode
    {
        On,
        Off
    }
}
