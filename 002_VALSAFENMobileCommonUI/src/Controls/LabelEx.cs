/*
 * Composite control built in code: a two-column grid with a black title label on the left and a
 * grey, end-aligned value label on the right. Every inner piece is bound back to the control's own
 * bindable properties, with the control as binding source. So the labels, the column widths and
 * the tap command follow those properties without depending on the binding context. IsOneLine
 * switches the value label between tail truncation and word wrap.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// A title with a value beside it; tapping runs Command. IsOneLine cuts the value to one line.
    /// </summary>
    public class LabelEx : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(LabelEx), string.Empty);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LabelEx), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LabelEx));

        /// <summary>
        /// Both columns default to Star, so title and value share the width equally. Setting
        /// TitleWidth to Auto gives the title its natural width and the value the rest.
        /// </summary>
        public static readonly BindableProperty TitleWidthProperty =
            BindableProperty.Create(nameof(TitleWidth), typeof(GridLength), typeof(LabelEx), GridLength.Star);

        public static readonly BindableProperty TextWidthProperty =
            BindableProperty.Create(nameof(TextWidth), typeof(GridLength), typeof(LabelEx), GridLength.Star);

        public static readonly BindableProperty IsOneLineProperty =
            BindableProperty.Create(nameof(IsOneLine), typeof(bool), typeof(LabelEx), false,
                propertyChanged: (b, o, n) => ((LabelEx)b)._text.LineBreakMode = (bool)n ? LineBreakMode.TailTruncation : LineBreakMode.WordWrap);

        private readonly Label _text;

        public LabelEx()
        {
            var title = new Label { VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
            // source: this makes the binding read from the control itself rather than from its
            // binding context.
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            _text = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Gray, LineBreakMode = LineBreakMode.WordWrap };
            _text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            // Column 1 places the value in the second column; the title stays in column 0 by
            // default.
            Grid.SetColumn(_text, 1);

            var titleColumn = new ColumnDefinition();
            titleColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(nameof(TitleWidth), source: this));
            var textColumn = new ColumnDefinition();
            textColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(nameof(TextWidth), source: this));

            var tap = new TapGestureRecognizer();
            // The recognizer is on the whole control, so a tap on either the title or the value
            // runs Command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tap);

            Content = new Grid { ColumnDefinitions = { titleColumn, textColumn }, Children = { title, _text } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public GridLength TitleWidth
        {
            get => (GridLength)GetValue(TitleWidthProperty);
            set => SetValue(TitleWidthProperty, value);
        }

        public GridLength TextWidth
        {
            get => (GridLength)GetValue(TextWidthProperty);
            set => SetValue(TextWidthProperty, value);
        }

        public bool IsOneLine
        {
            get => (bool)GetValue(IsOneLineProperty);
            set => SetValue(IsOneLineProperty, value);
        }
    }
}
