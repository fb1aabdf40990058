/*
 * A Button carrying a nullable, two-way bindable Checked value whose changes are forwarded to the
 * CheckedPropertyChanged event.
 */
using System;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class ImageButton : Button
    {
        public event EventHandler<bool?> CheckedPropertyChanged;

        /// <summary>
        /// Starts as null, so Checked is unset until assigned or bound.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create<ImageButton, bool?>(x => x.Checked, default(bool?), BindingMode.TwoWay, null, OnCheckedPropertyChanged, null, null, null);

        private static void OnCheckedPropertyChanged(BindableObject bindable, bool? oldvalue, bool? newvalue)
        {
            // Only the new value reaches subscribers; the old value is dropped.
            if (bindable is ImageButton b && b.CheckedPropertyChanged != null)
            {
                b.CheckedPropertyChanged(b, newvalue);
            }
        }

        public bool? Checked
        {
            get { return (bool?)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }
    }
}
