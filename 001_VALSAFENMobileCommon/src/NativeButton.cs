/*
 * BleButton subtype that also holds a peripheral object and its RSSI.
 */
using VALSAFEN.Mobile.Common.Models;

public class NativeButton : BleButton
{
    public object Peripheral { get; set; }
    public int RSSI { get; set; }
}
