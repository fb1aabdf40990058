/*
 * States an audio device can report; Unplug is zero, the default.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum AudioDeviceState
    {
        Unplug,
        WiredConnected,
        WirelessConnected,
        Enabled,
        Disabled
    }
}
