/*
 * Demo switch with On as zero, so an unset value reads On.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum DemoMode
    {
        On,
        Off
    }
}
