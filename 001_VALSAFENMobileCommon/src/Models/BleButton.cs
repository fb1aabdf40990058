/*
 * Describes a paired BLE button and derives a display id from its address, in a format that
 * depends on the running platform. Aliase joins the name and that id.
 */
using System;
using Xamarin.Forms;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Models
{
    public class BleButton
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public ButtonState State { get; set; }

        public string Aliase
        {
            get
            {
                if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Address))
                {
                    return "";
                }

                return Name + ": " + ButtonID;
            }
        }

        public string ButtonID
        {
            get
            {
                // On Android the colon-separated hex address is parsed as one number and shown in
                // decimal: 0A:0B becomes 0A0B, which is 2571. Non-hex text throws FormatException.
                if (Device.RuntimePlatform == Device.Android)
                {
                    if (string.IsNullOrEmpty(Address))
                    {
                        return "***";
                    }

                    return Int64.Parse(Address.Replace(":", ""), System.Globalization.NumberStyles.HexNumber)
                        .ToString();
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (string.IsNullOrEmpty(Address))
                    {
                        return "***";
                    }

                    // On iOS the id is the first six characters of the address; an address shorter
                    // than six throws ArgumentOutOfRangeException.
                    return Address.Substring(0, 6);
                }

                return "***";
            }
        }

        public int Battery { get; set; }
        public DateTime UtcTime { get; set; }
    }
}
