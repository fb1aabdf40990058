/*
 * Mirrors a slider's position into InverseValue, computed as Maximum - (Value - Minimum). The
 * first bound InverseValue positions the slider and sets _isInit. From then on, slider moves write
 * the mirrored value back, and later bound values no longer move the slider.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Helpers;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class NoiseSlider : SliderEx
    {
        // The default is a value no binding brings (NaN), so the first bound value, 0 too, is a
        // change that moves the slider.
        public static readonly BindableProperty InverseValueProperty =
            BindableProperty.Create<NoiseSlider, double>(x => x.InverseValue, double.NaN, BindingMode.OneWay, null,
                inverseValuePropertyChanged);

        /// <summary>
        /// Stays false until the first InverseValue arrives, so slider changes before that are not
        /// written back.
        /// </summary>
        private bool _isInit;

        public double InverseValue
        {
            get => (double) GetValue(InverseValueProperty);
            set => SetValue(InverseValueProperty, value);
        }

        protected override void LoadResources(ITranslateManager translateManager)
        {
            _outputs.AddRange(SliderOutputHelper.NoiseValueList);
        }

        protected override void OnSliderValueChanged()
        {
            // With Minimum 0, Maximum 10 and Value 3, InverseValue becomes 7.
            if (_isInit) InverseValue = Maximum - (Value - Minimum);
        }

        static void inverseValuePropertyChanged(BindableObject bindable, double oldValue, double newValue)
        {
            var control = bindable as NoiseSlider;
            if (control != null && !control._isInit)
            {
                control.Value = control.Maximum - newValue + control.Minimum;
                control._isInit = true;
            }
        }
    }
}
