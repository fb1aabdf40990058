/*
 * Switch with On as zero, so an unset value reads On.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum DragerState
    {
        On,
        Off
    }
}
