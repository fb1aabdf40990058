/*
 * Declares a view with no drawing of its own that carries a selected index and a list of labelled
 * time spans as two-way bindable properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class LifecheckTimePickerView : View
    {
        /// <summary>
        /// Defaults to 0, which points at the first pair in Items whenever that list is not empty.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create<LifecheckTimePickerView, int>(p => p.SelectedIndex, 0, BindingMode.TwoWay);
        /// <summary>
        /// This property becomes two way as you can change it within the app.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return (int)this.GetValue(SelectedIndexProperty);

            }
            set
            {
                this.SetValue(SelectedIndexProperty, value);
            }
        }

        /// <summary>
        /// The default list is created once in this static initializer, so every instance that is
        /// never given its own Items shares that same list object. Each pair joins a display string
        /// to its TimeSpan.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create<LifecheckTimePickerView, IList<KeyValuePair<string, TimeSpan>>>(p => p.Items, new List<KeyValuePair<string, TimeSpan>>(), BindingMode.TwoWay);
        public IList<KeyValuePair<string, TimeSpan>> Items
        {
            get
            {
                return (IList<KeyValuePair<string, TimeSpan>>)this.GetValue(ItemsProperty);

            }
            set
            {
                this.SetValue(ItemsProperty, value);
            }
        }
    }
}
