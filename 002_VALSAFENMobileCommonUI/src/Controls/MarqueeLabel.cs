using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Label whose text scrolls along (MarqueeEnabled) instead of being cut, for the platform renderer.
    /// </summary>
    public class MarqueeLabel : Label
    {
        public static readonly BindableProperty MarqueeEnabledProperty =
            BindableProperty.Create(nameof(MarqueeEnabled), typeof(bool), typeof(MarqueeLabel), false);

        public MarqueeLabel()
        {
            LineBreakMode = LineBreakMode.NoWrap;
        }

        public bool MarqueeEnabled
        {
            get => (bool)GetValue(MarqueeEnabledProperty);
            set => SetValue(MarqueeEnabledProperty, value);
        }
    }
}
