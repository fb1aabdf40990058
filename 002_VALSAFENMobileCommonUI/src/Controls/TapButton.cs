using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Button that tells a tap from a long press (held for three timer ticks) through
    /// <see cref="ButtonLongTapHandler"/>: pressing runs TouchDownCommand, releasing runs TapCommand,
    /// holding runs LongTapCommand.
    /// </summary>
    public class TapButton : Button
    {
        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(Command), typeof(TapButton));

        public static readonly BindableProperty LongTapCommandProperty =
            BindableProperty.Create(nameof(LongTapCommand), typeof(Command), typeof(TapButton));

        public static readonly BindableProperty TouchDownCommandProperty =
            BindableProperty.Create(nameof(TouchDownCommand), typeof(Command), typeof(TapButton));

        public static readonly BindableProperty IsPressedProperty =
            BindableProperty.Create(nameof(IsPressed), typeof(bool), typeof(TapButton), false);

        private ButtonLongTapHandler _handler;

        public TapButton()
        {
            Pressed += (s, e) => onPressed();
            Released += (s, e) => onReleased();
        }

        public Command TapCommand
        {
            get => (Command)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public Command LongTapCommand
        {
            get => (Command)GetValue(LongTapCommandProperty);
            set => SetValue(LongTapCommandProperty, value);
        }

        public Command TouchDownCommand
        {
            get => (Command)GetValue(TouchDownCommandProperty);
            set => SetValue(TouchDownCommandProperty, value);
        }

        /// <summary>
        /// True while the button is held.
        /// </summary>
        public bool IsPressed
        {
            get => (bool)GetValue(IsPressedProperty);
            set => SetValue(IsPressedProperty, value);
        }

        private void onPressed()
        {
            if (_handler == null)
            {
                _handler = new ButtonLongTapHandler(Ioc.Resolve<ITimerService>(), Ioc.Resolve<ISoundPlayerBuilder>(), TapCommand);
            }

            // The commands are read at each press, so a rebinding between presses is followed.
            _handler.TapCommand = TapCommand;
            _handler.LongTapCommand = LongTapCommand;
            _handler.TouchDownCommand = TouchDownCommand;
            IsPressed = true;
            _handler.TouchDown();
        }

        private void onReleased()
        {
            IsPressed = false;
            _handler?.TouchUp();
        }
    }
}
