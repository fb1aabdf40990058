/*
 * Limited switch; On is zero and so the default value.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum LimitedMode
    {
        On,
        Off
    }
}
