/*
 * Wraps a picker built from XAML in a reusable view that pairs it with a title. It exposes
 * bindable properties for the selected index, the enabled state, the title text, two column widths
 * and a small-device flag, and stores their values on this view. IsSmallDevice is the only one
 * that a change callback copies straight onto the inner picker. InitializeComponent must run in
 * the constructor before PickerControl or that callback can reach the named picker.
 */
using System;
using XLabs;
using XLabs.Enums;
using XLabs.Forms.Behaviors;
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public partial class LabelPickerEx : ContentView
    {
        public LabelPickerEx()
        {
            // Builds the child controls from the XAML and assigns pickerElement, so PickerControl
            // returns null until this call has run.
            InitializeComponent();
        }
        /// <summary>
        /// Exposes the inner picker itself, so callers can reach members that this wrapper does not
        /// offer as bindable properties.
        /// </summary>
        public PickerEx PickerControl
        {
            get
            {
                return pickerElement;
            }
        }
        #region SelectedIndexProperty

        /// <summary>
        /// The generic overload takes the property name, SelectedIndex, from the lambda. The TwoWay
        /// default means that a binding created without an explicit mode also writes the picker's
        /// choice back to its source.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create<LabelPickerEx, int>(p => p.SelectedIndex, 0, BindingMode.TwoWay);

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


        #endregion SelectedIndexProperty

        #region IsPickerEnabledProperty

        /// <summary>
        /// Defaults to false and binds OneWay, so the view reads the source value but never pushes
        /// a change back to it.
        /// </summary>
        public static readonly BindableProperty IsPickerEnabledProperty = BindableProperty.Create<LabelPickerEx, bool>(p => p.IsPickerEnabled, false, BindingMode.OneWay);

        public bool IsPickerEnabled
        {
            get
            {
                return (bool)this.GetValue(IsPickerEnabledProperty);

            }
            set
            {
                this.SetValue(IsPickerEnabledProperty, value);
            }
        }


        #endregion IsPickerEnabledProperty
        #region TitleProperty

        /// <summary>
        /// Defaults to an empty string, so the title starts blank until something sets or binds it.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create<LabelPickerEx, string>(p => p.Title, "", BindingMode.TwoWay);

        /// <summary>
        /// This property becomes two way as you can change it within the app.
        /// </summary>
        public String Title
        {
            get
            {
                return (String)this.GetValue(TitleProperty);

            }
            set
            {
                this.SetValue(TitleProperty, value);

            }
        }

        #endregion TitleProperty

        #region TitleWidthProperty

        static void titleWidthPropertyChanged(BindableObject bindable, GridLength oldvalue, GridLength newvalue)
        {
        }

        /// <summary>
        /// Defaults to 7 star units. Against TextWidth's default of 3, two star columns in one grid
        /// split the free space 7:3, so 300 free pixels give the title 210 and the text 90.
        /// </summary>
        public static readonly BindableProperty TitleWidthProperty = BindableProperty.Create<LabelPickerEx, GridLength>(
            x => x.TitleWidth, new GridLength(7, GridUnitType.Star), BindingMode.TwoWay,
            propertyChanged: titleWidthPropertyChanged);

        /// <summary>
        /// This property becomes two way as you can change it within the app.
        /// </summary>
        public GridLength TitleWidth
        {
            get
            {
                return (GridLength)this.GetValue(TitleWidthProperty);

            }
            set
            {
                this.SetValue(TitleWidthProperty, value);

            }
        }

        #endregion TitleWidthProperty
        #region TextWidthProperty

        static void textWidthPropertyChanged(BindableObject bindable, GridLength oldvalue, GridLength newvalue)
        {
        }

        public static readonly BindableProperty TextWidthProperty = BindableProperty.Create<LabelPickerEx, GridLength>(
            x => x.TextWidth, new GridLength(3, GridUnitType.Star), BindingMode.TwoWay,
            propertyChanged: textWidthPropertyChanged);

        /// <summary>
        /// This property becomes two way as you can change it within the app.
        /// </summary>
        public GridLength TextWidth
        {
            get
            {
                return (GridLength)this.GetValue(TextWidthProperty);

            }
            set
            {
                this.SetValue(TextWidthProperty, value);

            }
        }

        #endregion TextWidthProperty
        /// <summary>
        /// Unlike the other properties, this one uses the non-generic overload, so the name string
        /// must match the IsSmallDevice property exactly.
        /// </summary>
        public static readonly BindableProperty IsSmallDeviceProperty = BindableProperty.Create("IsSmallDevice", typeof(bool), typeof(LabelPickerEx), false, BindingMode.TwoWay, propertyChanged: isSmallDevicePropertyChanged);

        /// <summary>
        /// Xamarin calls this only when the stored value changes, so with the default of false the
        /// inner picker is left untouched until the flag first becomes true. The as-cast and null
        /// check skip any bindable object that is not a LabelPickerEx.
        /// </summary>
        private static void isSmallDevicePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var ctrl = bindable as LabelPickerEx;
            if (ctrl != null)
            {
                ctrl.PickerControl.IsSmallDevice = (bool)newvalue;
            }
        }

        public bool IsSmallDevice
        {
            get { return (bool)GetValue(IsSmallDeviceProperty); }
            set { SetValue(IsSmallDeviceProperty, value); }
        }
    }
}
