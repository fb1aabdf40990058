/*
 * Provides a bindable slider view whose Output text is built by SliderOutputHelper from a list of
 * label strings, the current range and the current value. The constructor subscribes the control
 * to its own ValueChanged event and then calls the virtual LoadResources hook, where subclasses
 * fill _outputs. Value is clamped into the Minimum–Maximum range whenever it is set, and changing
 * either bound re-clamps the current Value and rebuilds Output. Each stored change of Value raises
 * ValueChanged, which refreshes Output and then calls the OnSliderValueChanged hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Helpers;
using Xamarin.CommunityToolkit.Core;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
	public class SliderEx : View
	{
		public event EventHandler<ValueChangedEventArgs> ValueChanged;

		/// <summary>
		/// Label strings added by LoadResources overrides and passed to SliderOutputHelper together
		/// with the range and value.
		/// </summary>
		protected List<string> _outputs = new List<string>();

		public SliderEx()
		{
			ValueChanged += sliderValueChanged;
			// Virtual call from the constructor: the override runs before any subclass constructor
			// body, so it can rely only on state set by field initializers, such as _outputs.
			LoadResources(Ioc.Resolve<ITranslateManager>());
		}

		public double Minimum
		{
			get { return (double)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public double Maximum
		{
			get { return (double)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public double StepValue
		{
			get { return (double)GetValue(StepValueProperty); }
			set { SetValue(StepValueProperty, value); }
		}

		public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Coercion clamps Value against the incoming minimum before that minimum is stored, so
        /// Value 5 with a new Minimum of 10 becomes 10; a minimum that is not below Maximum fails
        /// validation.
        /// </summary>
        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SliderEx), default(double),
                BindingMode.OneWay,
                coerceValue: (obj, min) =>
                {
                    var slider = (SliderEx)obj;
                    slider.Value = slider.Coerce(slider.Value, (double)min, slider.Maximum);

                    return min;
                },
                validateValue: (obj, min) => (double)min < ((SliderEx)obj).Maximum,
                propertyChanged: rangeChanged);

        /// <summary>
        /// Mirrors Minimum: Value 80 with a new Maximum of 50 becomes 50, and a maximum not above
        /// Minimum fails validation.
        /// </summary>
        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SliderEx), 100.0,
                BindingMode.OneWay,
                coerceValue: (obj, max) =>
                {
                    var slider = (SliderEx)obj;
                    slider.Value = slider.Coerce(slider.Value, slider.Minimum, (double)max);

                    return max;
                },
                validateValue: (obj, max) => (double)max > ((SliderEx)obj).Minimum,
                propertyChanged: rangeChanged);

        /// <summary>
        /// SliderEx itself never reads StepValue.
        /// </summary>
        public static readonly BindableProperty StepValueProperty =
            BindableProperty.Create(nameof(StepValue), typeof(double), typeof(SliderEx), 1.0,
                BindingMode.OneWay);

        /// <summary>
        /// With the defaults the range is 0 to 100, so setting 150 stores 100; ValueChanged is
        /// raised from propertyChanged with the old and new values.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(SliderEx), 0.0,
                BindingMode.TwoWay,
                propertyChanged: (obj, oldValue, newValue) =>
                {
                    var slider = (SliderEx)obj;
                    slider.ValueChanged?.Invoke(slider, new ValueChangedEventArgs((double)oldValue, (double)newValue));
                },
                coerceValue: (obj, value) =>
                {
                    var slider = (SliderEx)obj;
                    return slider.Coerce((double)value, slider.Minimum, slider.Maximum);
                });

        public static readonly BindableProperty OutputProperty =
            BindableProperty.Create<SliderEx, string>(x => x.Output, string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// Rebuilds Output from the stored bounds; the helper takes Maximum before Minimum.
        /// </summary>
        static void rangeChanged(BindableObject obj, object oldValue, object newValue)
        {
            var slider = (SliderEx)obj;
            slider.Output = SliderOutputHelper.SliderOutputText(slider._outputs, slider.Maximum, slider.Minimum, slider.Value);
        }

        double Coerce(double value, double min, double max)
        {
            // Clamps value into [min, max], so Coerce(-3, 0, 100) gives 0 and Coerce(42, 0, 100)
            // gives 42.
            return Math.Max(min, Math.Min(value, max));
        }

        protected virtual void OnSliderValueChanged()
        {
        }

        public string Output
        {
            get { return (string)GetValue(OutputProperty); }
            set { SetValue(OutputProperty, value); }
        }
        void sliderValueChanged(object sender, ValueChangedEventArgs e)
        {
			// A new range alone refreshes Output in rangeChanged.
			Output = SliderOutputHelper.SliderOutputText(_outputs, Maximum, Minimum, Value);

            // Runs after Output is updated, so overrides see the new text.
            OnSliderValueChanged();
		}

		/// <summary>
		/// Called once, from the constructor; overrides add label strings to _outputs.
		/// </summary>
		protected virtual void LoadResources(ITranslateManager translateManager)
		{
		}
	}
}
