/*
 * Bluetooth radio state; Off is zero and so the default value.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum BluetoothState
    {
        Off,
        On
    }
}
