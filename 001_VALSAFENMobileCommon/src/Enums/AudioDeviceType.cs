/*
 * Two kinds of audio device: a headset or a car system.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum AudioDeviceType
    {
        Headset,
        CarSystem
    }
}
