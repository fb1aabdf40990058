/*
 * Feature-bar icon built from an image over a thin underline in a stack. showState paints the
 * resting look: full opacity and a ColorActive underline while IsActive, otherwise a dimmed image
 * and a transparent underline. A tap goes to TapCommand when one is set, and otherwise shows Hint
 * as a toast. Either animation flag starts one shared 500 ms timer. The timer flips the chosen
 * part between full and dimmed opacity, and once both flags are off it stops and restores the
 * resting look.
 */
using System;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// A feature's icon in the feature bar, underlined in ColorActive while the feature is active.
    /// Tapping runs TapCommand, or else shows the Hint; EnableAnimationTop and EnableAnimationBottom make
    /// the icon and its underline blink.
    /// </summary>
    public class StatusIcon : ContentView
    {
        /// <summary>
        /// Opacity of an inactive icon and the low point of each blink.
        /// </summary>
        private const double _DimmedOpacity = 0.4;

        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(StatusIcon), null,
                propertyChanged: (b, o, n) => ((StatusIcon)b)._image.Source = (string)n);

        public static readonly BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(StatusIcon), false,
                propertyChanged: (b, o, n) => ((StatusIcon)b).showState());

        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(StatusIcon), null);

        public static readonly BindableProperty ColorActiveProperty =
            BindableProperty.Create(nameof(ColorActive), typeof(Color), typeof(StatusIcon), Color.FromHex("#4CAF50"),
                propertyChanged: (b, o, n) => ((StatusIcon)b).showState());

        public static readonly BindableProperty UnderlineSizeProperty =
            BindableProperty.Create(nameof(UnderlineSize), typeof(double), typeof(StatusIcon), 4.0,
                propertyChanged: (b, o, n) => ((StatusIcon)b)._underline.HeightRequest = (double)n);

        public static readonly BindableProperty IconSizeProperty =
            BindableProperty.Create(nameof(IconSize), typeof(double), typeof(StatusIcon), 32.0,
                propertyChanged: (b, o, n) => ((StatusIcon)b)._image.WidthRequest = ((StatusIcon)b)._image.HeightRequest = (double)n);

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(StatusIcon));

        public static readonly BindableProperty EnableAnimationTopProperty =
            BindableProperty.Create(nameof(EnableAnimationTop), typeof(bool), typeof(StatusIcon), false,
                propertyChanged: (b, o, n) => ((StatusIcon)b).blink());

        public static readonly BindableProperty EnableAnimationBottomProperty =
            BindableProperty.Create(nameof(EnableAnimationBottom), typeof(bool), typeof(StatusIcon), false,
                propertyChanged: (b, o, n) => ((StatusIcon)b).blink());

        private readonly Image _image;
        private readonly BoxView _underline;
        private bool _isBlinking;

        public StatusIcon()
        {
            // At construction the properties still hold their defaults, 32 for the icon and 4 for
            // the underline, since their handlers run only on a change.
            _image = new Image { WidthRequest = IconSize, HeightRequest = IconSize, HorizontalOptions = LayoutOptions.Center };
            _underline = new BoxView { HeightRequest = UnderlineSize, HorizontalOptions = LayoutOptions.Fill };
            Content = new StackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center, Children = { _image, _underline } };
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(onTapped) });
            // Called once so the default inactive look, dimmed with no underline, shows before
            // IsActive is ever set.
            showState();
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        public Color ColorActive
        {
            get => (Color)GetValue(ColorActiveProperty);
            set => SetValue(ColorActiveProperty, value);
        }

        public double UnderlineSize
        {
            get => (double)GetValue(UnderlineSizeProperty);
            set => SetValue(UnderlineSizeProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public bool EnableAnimationTop
        {
            get => (bool)GetValue(EnableAnimationTopProperty);
            set => SetValue(EnableAnimationTopProperty, value);
        }

        public bool EnableAnimationBottom
        {
            get => (bool)GetValue(EnableAnimationBottomProperty);
            set => SetValue(EnableAnimationBottomProperty, value);
        }

        /// <summary>
        /// The kind of message the icon's hint is (e.g. Info).
        /// </summary>
        public string MessageType { get; set; }

        private void showState()
        {
            _image.Opacity = IsActive ? 1 : _DimmedOpacity;
            _underline.Color = IsActive ? ColorActive : Color.Transparent;
        }

        private void onTapped()
        {
            // A command that is set takes the tap even when CanExecute is false; then nothing
            // happens and the hint is not shown.
            if (TapCommand != null)
            {
                if (TapCommand.CanExecute(null))
                {
                    TapCommand.Execute(null);
                }
            }
            else if (!string.IsNullOrEmpty(Hint))
            {
                // Resolved on each tap; if Ioc returns null, no toast is shown.
                Ioc.Resolve<IDialogService>()?.ShowToast(Hint);
            }
        }

        /// <summary>
        /// Blinks twice a second while either animation is on.
        /// </summary>
        private void blink()
        {
            // Turning on both flags, or toggling one, does not start a second timer; the running
            // one reads both flags on every tick.
            if (_isBlinking)
            {
                return;
            }

            // Also reached when a flag turns off. If no timer is running then, one tick sees both
            // flags off, restores the resting look and stops.
            _isBlinking = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                // Re-read on each tick, so the timer stops on the first tick after both flags are
                // off, up to 500 ms later.
                _isBlinking = EnableAnimationTop || EnableAnimationBottom;
                // With EnableAnimationTop on, opacity 1 becomes 0.4 and then back to 1 on the next
                // tick, so one full blink takes a second. With it off, the image is held at 1.
                _image.Opacity = EnableAnimationTop && _image.Opacity == 1 ? _DimmedOpacity : 1;
                _underline.Opacity = EnableAnimationBottom && _underline.Opacity == 1 ? _DimmedOpacity : 1;
                if (!_isBlinking)
                {
                    // Needed because the two lines above leave both parts at full opacity, even
                    // for an inactive icon.
                    showState();
                }

                // Returning false ends the Device.StartTimer loop.
                return _isBlinking;
            });
        }
    }
}
