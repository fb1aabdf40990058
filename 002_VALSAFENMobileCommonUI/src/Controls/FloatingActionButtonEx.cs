/*
 * Image button fixed at 56 by 56 with a corner radius of 28, half its size, which makes it a
 * circle. ImageName and IsVisibleEx are bindable properties whose change handlers copy their
 * values onto Source and IsVisible.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Round button floating over a list: shows the image ImageName, runs Command, and is shown while
    /// IsVisibleEx is true.
    /// </summary>
    public class FloatingActionButtonEx : Xamarin.Forms.ImageButton
    {
        public static readonly BindableProperty ImageNameProperty =
            BindableProperty.Create(nameof(ImageName), typeof(string), typeof(FloatingActionButtonEx), null,
                propertyChanged: (b, o, n) => ((FloatingActionButtonEx)b).Source = (string)n);

        public static readonly BindableProperty IsVisibleExProperty =
            BindableProperty.Create(nameof(IsVisibleEx), typeof(bool), typeof(FloatingActionButtonEx), true,
                propertyChanged: (b, o, n) => ((FloatingActionButtonEx)b).IsVisible = (bool)n);

        public FloatingActionButtonEx()
        {
            WidthRequest = 56;
            HeightRequest = 56;
            CornerRadius = 28;
        }

        public string ImageName
        {
            get => (string)GetValue(ImageNameProperty);
            set => SetValue(ImageNameProperty, value);
        }

        public bool IsVisibleEx
        {
            get => (bool)GetValue(IsVisibleExProperty);
            set => SetValue(IsVisibleExProperty, value);
        }
    }
}
