/*
 * One Drager device reading: address, event state with its hex text, byte battery and signal
 * strength.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Models
{
    public class DragerDevice
    {
        public string Address { get; set; }
        public DragerEventType State { get; set; }
        public string StateHex { get; set; }
        public byte Battery { get; set; }
        public int Rssi { get; set; }
    }
}
