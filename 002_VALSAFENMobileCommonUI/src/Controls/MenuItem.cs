using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// One entry of the menu or a settings list: a flat button (Text, Command, Clicked). HasIcon leaves
    /// room on the left for the icon laid over it; IsSelected shows the current entry in bold.
    /// </summary>
    public class MenuItem : Button
    {
        private const int _IconSpace = 40;

        public static readonly BindableProperty HasIconProperty =
            BindableProperty.Create(nameof(HasIcon), typeof(bool), typeof(MenuItem), false,
                propertyChanged: (b, o, n) => ((MenuItem)b).Padding = new Thickness((bool)n ? _IconSpace : 10, 0, 10, 0));

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(MenuItem), false,
                propertyChanged: (b, o, n) => ((MenuItem)b).FontAttributes = (bool)n ? FontAttributes.Bold : FontAttributes.None);

        public MenuItem()
        {
            BackgroundColor = Color.Transparent;
            TextColor = Color.Black;
            Padding = new Thickness(10, 0, 10, 0);
        }

        public bool HasIcon
        {
            get => (bool)GetValue(HasIconProperty);
            set => SetValue(HasIconProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
