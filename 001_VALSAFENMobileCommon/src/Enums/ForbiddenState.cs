/*
 * Forbidden switch; On is zero and therefore the default value.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum ForbiddenState
    {
        On,
        Off
    }
}
