/*
 * Extends the Xamarin.Forms Picker with one bindable boolean, IsSmallDevice, which defaults to
 * false and binds two-way; the class itself never reads it.
 */
using Xamarin.Forms;


namespace VALSAFEN.Mobile.Common.UI.Controls
{
	public class RegionPicker : Picker
	{
        public static readonly BindableProperty IsSmallDeviceProperty
            = BindableProperty.Create(nameof(IsSmallDevice), typeof(bool), typeof(RegionPicker), false, BindingMode.TwoWay);

        public bool IsSmallDevice
        {
            get { return (bool)GetValue(IsSmallDeviceProperty); }
            set { SetValue(IsSmallDeviceProperty, value); }
        }
    }
}
