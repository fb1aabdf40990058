/*
 * Adds to Picker a bindable IsSmallDevice flag, false by default; the class only stores the flag
 * and does not act on it.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class PickerEx : Picker
    {
        public static readonly BindableProperty IsSmallDeviceProperty =
            BindableProperty.Create(nameof(IsSmallDevice), typeof(bool), typeof(PickerEx), false);
        public bool IsSmallDevice
        {
            get => (bool)GetValue(IsSmallDeviceProperty);
            set => SetValue(IsSmallDeviceProperty, value);
        }
    }
}
