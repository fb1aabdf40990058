/*
 * Network device switch; On is zero and so the default.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum NetworkDeviceMode
    {
        On,
        Off
    }
}
