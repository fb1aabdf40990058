/*
 * A reusable row that shows a text label in one grid column and a switch in the other, with each
 * part driven by the control's own bindable properties. Because the switch binds two ways, a user
 * tap flows back into IsToggled and on to whatever the page has bound to it. The width of each
 * column can be set from outside.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// A title with a switch beside it; IsToggled binds two-way to the switch.
    /// </summary>
    public class SwitchEx : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SwitchEx), string.Empty);

        /// <summary>
        /// The default mode is two-way, so a page binding IsToggled without naming a mode still
        /// receives the user's taps.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(SwitchEx), false, BindingMode.TwoWay);

        public static readonly BindableProperty TitleWidthProperty =
            BindableProperty.Create(nameof(TitleWidth), typeof(GridLength), typeof(SwitchEx), GridLength.Star);

        public static readonly BindableProperty SwitchWidthProperty =
            BindableProperty.Create(nameof(SwitchWidth), typeof(GridLength), typeof(SwitchEx), GridLength.Auto);

        public SwitchEx()
        {
            var title = new Label { VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
            // Every inner binding uses this control as its source rather than the BindingContext,
            // so the page's BindingContext is left free for the page's own bindings.
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            var toggle = new Switch { VerticalOptions = LayoutOptions.Center };
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(nameof(IsToggled), BindingMode.TwoWay, source: this));
            // The title keeps the default column 0, and the switch goes to column 1.
            Grid.SetColumn(toggle, 1);

            var titleColumn = new ColumnDefinition();
            // The column widths are bound rather than copied, so changing TitleWidth or
            // SwitchWidth after construction resizes the columns. With the defaults, the title
            // takes all the space the auto-sized switch leaves.
            titleColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(nameof(TitleWidth), source: this));
            var switchColumn = new ColumnDefinition();
            switchColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(nameof(SwitchWidth), source: this));

            Content = new Grid { ColumnDefinitions = { titleColumn, switchColumn }, Children = { title, toggle } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        public GridLength TitleWidth
        {
            get => (GridLength)GetValue(TitleWidthProperty);
            set => SetValue(TitleWidthProperty, value);
        }

        public GridLength SwitchWidth
        {
            get => (GridLength)GetValue(SwitchWidthProperty);
            set => SetValue(SwitchWidthProperty, value);
        }
    }
}
