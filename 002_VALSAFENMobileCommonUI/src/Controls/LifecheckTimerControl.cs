/*
 * Shows a countdown as a large hh:mm:ss label above an OK button. Timer and EmergencyFired have
 * change handlers that write straight into the label's text and colour. The button's command,
 * visibility and enabled state are bound to the control's own properties. Only hours, minutes and
 * seconds are formatted, so whole days are not shown.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// The lifecheck countdown: the time left (red once an alarm is fired) and the button that confirms
    /// the lifecheck (ResetCommand), shown and enabled as the page says.
    /// </summary>
    public class LifecheckTimerControl : ContentView
    {
        /// <summary>
        /// Light grey while counting, and restored when EmergencyFired goes back to false; red
        /// while it is true.
        /// </summary>
        private static readonly Color _TimerColor = Color.FromHex("#DADCE0");
        private static readonly Color _FiredColor = Color.FromHex("#ED0D0D");

        public static readonly BindableProperty TimerProperty =
            BindableProperty.Create(nameof(Timer), typeof(TimeSpan), typeof(LifecheckTimerControl), TimeSpan.Zero,
                propertyChanged: (b, o, n) => ((LifecheckTimerControl)b)._time.Text = ((TimeSpan)n).ToString(@"hh\:mm\:ss"));

        public static readonly BindableProperty EmergencyFiredProperty =
            BindableProperty.Create(nameof(EmergencyFired), typeof(bool), typeof(LifecheckTimerControl), false,
                propertyChanged: (b, o, n) => ((LifecheckTimerControl)b)._time.TextColor = (bool)n ? _FiredColor : _TimerColor);

        public static readonly BindableProperty ResetCommandProperty =
            BindableProperty.Create(nameof(ResetCommand), typeof(ICommand), typeof(LifecheckTimerControl));

        public static readonly BindableProperty IsButtonVisibleProperty =
            BindableProperty.Create(nameof(IsButtonVisible), typeof(bool), typeof(LifecheckTimerControl), true);

        public static readonly BindableProperty IsButtonEnabledProperty =
            BindableProperty.Create(nameof(IsButtonEnabled), typeof(bool), typeof(LifecheckTimerControl), true);

        private readonly Label _time;

        public LifecheckTimerControl()
        {
            _time = new Label
            {
                Text = TimeSpan.Zero.ToString(@"hh\:mm\:ss"),
                TextColor = _TimerColor,
                FontSize = 48,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };

            // The text is read from the resources once, at construction.
            var button = new Button { Text = Properties.Resources.OK, FontSize = 22, HorizontalOptions = LayoutOptions.Center, WidthRequest = 160 };
            // Bound with the control as source, so the page binds ResetCommand, IsButtonVisible
            // and IsButtonEnabled on this control, not on the inner button.
            button.SetBinding(Button.CommandProperty, new Binding(nameof(ResetCommand), source: this));
            button.SetBinding(IsVisibleProperty, new Binding(nameof(IsButtonVisible), source: this));
            button.SetBinding(IsEnabledProperty, new Binding(nameof(IsButtonEnabled), source: this));

            Content = new StackLayout { Spacing = 20, VerticalOptions = LayoutOptions.Center, Children = { _time, button } };
        }

        public TimeSpan Timer
        {
            get => (TimeSpan)GetValue(TimerProperty);
            set => SetValue(TimerProperty, value);
        }

        public bool EmergencyFired
        {
            get => (bool)GetValue(EmergencyFiredProperty);
            set => SetValue(EmergencyFiredProperty, value);
        }

        public ICommand ResetCommand
        {
            get => (ICommand)GetValue(ResetCommandProperty);
            set => SetValue(ResetCommandProperty, value);
        }

        public bool IsButtonVisible
        {
            get => (bool)GetValue(IsButtonVisibleProperty);
            set => SetValue(IsButtonVisibleProperty, value);
        }

        public bool IsButtonEnabled
        {
            get => (bool)GetValue(IsButtonEnabledProperty);
            set => SetValue(IsButtonEnabledProperty, value);
        }
    }
}
