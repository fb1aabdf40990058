/*
 * A ContentView that shows one of three buttons (emergency, cancelation, gray) at a time and
 * exposes their titles, commands, enabled flags and two hint texts as bindable properties. The
 * constructor chooses a row height and hint visibility from the platform and an app-wide screen
 * flag. It then makes the control itself the binding context of ButtonGrid, so elements inside
 * that grid resolve bindings against these properties rather than the page's view model.
 * ButtonVisibility and the two hint texts are applied to the named child elements directly,
 * through property-changed callbacks.
 */
using VALSAFEN.Mobile.Common.Enums;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergencyButtonControl : ContentView
    {
        /// <summary>
        /// Starts with a star-sized row and visible hints, and switches to an auto-sized row with
        /// hidden hints only on Android when App.Instance reports a small screen.
        /// </summary>
        public EmergencyButtonControl()
        {
            InitializeComponent();
            RowDefinition = GridLength.Star;
            IsHintVisible = true;

            if (App.Instance.IsSmallEcomScreen && Device.RuntimePlatform == Device.Android)
            {
                RowDefinition = GridLength.Auto;
                IsHintVisible = false;
            }

            // Done last because RowDefinition and IsHintVisible are plain properties that raise no
            // change notification. Bindings evaluated when this context is set read their final
            // values, and later changes would never reach the view.
            ButtonGrid.BindingContext = this;
        }

        /// <summary>
        /// Chosen once in the constructor: GridLength.Star normally, GridLength.Auto on small
        /// Android screens.
        /// </summary>
        public GridLength RowDefinition { get; private set; }

        /// <summary>
        /// False only on small Android screens, true otherwise. Like RowDefinition it is fixed
        /// after construction.
        /// </summary>
        public bool IsHintVisible { get; private set; }

        /// <summary>
        /// Defaults to an empty string and binds TwoWay, so a binding on it can write changes back
        /// to its source.
        /// </summary>
        public static readonly BindableProperty CancelationButtonTitleProperty =
            BindableProperty.Create(nameof(CancelationButtonTitle), typeof(string), typeof(EmergencyButtonControl), string.Empty, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => cancelationButtonPropertyChanged(bindable, (string)oldValue, (string)newValue));

        static void cancelationButtonPropertyChanged(BindableObject bindable, string oldValue, string newValue)
        {
        }

        public string CancelationButtonTitle
        {
            get => (string)GetValue(CancelationButtonTitleProperty);
            set => SetValue(CancelationButtonTitleProperty, value);
        }

        /// <summary>
        /// Same shape as the cancelation title: empty default, TwoWay binding, empty change
        /// callback.
        /// </summary>
        public static readonly BindableProperty EmergencyButtonTitleProperty =
            BindableProperty.Create(nameof(EmergencyButtonTitle), typeof(string), typeof(EmergencyButtonControl), string.Empty, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => emergencyButtonPropertyChanged(bindable, (string)oldValue, (string)newValue));

        static void emergencyButtonPropertyChanged(BindableObject bindable, string oldValue, string newValue)
        {
        }

        public string EmergencyButtonTitle
        {
            get => (string)GetValue(EmergencyButtonTitleProperty);
            set => SetValue(EmergencyButtonTitleProperty, value);
        }

        /// <summary>
        /// Same shape as the other two titles: empty default, TwoWay binding, empty change
        /// callback.
        /// </summary>
        public static readonly BindableProperty GrayButtonTitleProperty =
            BindableProperty.Create(nameof(GrayButtonTitle), typeof(string), typeof(EmergencyButtonControl), string.Empty, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => grayButtonPropertyChanged(bindable, (string)oldValue, (string)newValue));

        static void grayButtonPropertyChanged(BindableObject bindable, string oldValue, string newValue)
        {
        }

        public string GrayButtonTitle
        {
            get => (string)GetValue(GrayButtonTitleProperty);
            set => SetValue(GrayButtonTitleProperty, value);
        }


        /// <summary>
        /// Defaults to Shown. Xamarin.Forms runs propertyChanged only when the value actually
        /// changes, so setting Shown on a fresh control runs no callback, and the buttons keep
        /// whatever visibility the XAML gives them until another state is set.
        /// </summary>
        public static readonly BindableProperty ButtonVisibilityProperty =
            BindableProperty.Create(nameof(ButtonVisibility), typeof(ButtonVisibility), typeof(EmergencyButtonControl), ButtonVisibility.Shown, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ButtonVisibilityPropertyChanged(bindable, (ButtonVisibility)oldValue, (ButtonVisibility)newValue));

        /// <summary>
        /// Makes exactly one of the three buttons visible for each known state. For example, moving
        /// from Shown to Canceling hides EmergencyButton and shows CancelationButton. An enum value
        /// outside these three cases leaves all visibility untouched.
        /// </summary>
        static void ButtonVisibilityPropertyChanged(BindableObject bindable, ButtonVisibility oldValue, ButtonVisibility newValue)
        {
            // The pattern check guards against the callback running for any other BindableObject,
            // in which case nothing happens.
            if (bindable is EmergencyButtonControl control)
            {
                switch (newValue)
                {
                    case ButtonVisibility.Shown:
                        control.EmergencyButton.IsVisible = true;
                        control.CancelationButton.IsVisible = false;
                        control.GrayButton.IsVisible= false;
                        break;
                    case ButtonVisibility.Canceling:
                        control.EmergencyButton.IsVisible = false;
                        control.CancelationButton.IsVisible = true;
                        control.GrayButton.IsVisible = false;
                        break;
                    case ButtonVisibility.Gray:
                        control.EmergencyButton.IsVisible = false;
                        control.CancelationButton.IsVisible = false;
                        control.GrayButton.IsVisible = true;
                        break;

                }
            }
        }

        public ButtonVisibility ButtonVisibility
        {
            get => (ButtonVisibility)GetValue(ButtonVisibilityProperty);
            set => SetValue(ButtonVisibilityProperty, value);
        }

        /// <summary>
        /// The six emergency and gray command properties have no default value, so each stays null
        /// until assigned or bound. They use the default binding mode for BindableProperty.Create,
        /// which is OneWay.
        /// </summary>
        public static readonly BindableProperty EmergencyTouchDownCommandProperty =
            BindableProperty.Create(nameof(EmergencyTouchDownCommand), typeof(Command), typeof(EmergencyButtonControl));

        public Command EmergencyTouchDownCommand
        {
            get => (Command)GetValue(EmergencyTouchDownCommandProperty);
            set => SetValue(EmergencyTouchDownCommandProperty, value);
        }

        /// <summary>
        /// Same shape as EmergencyTouchDownCommand: null until assigned or bound, default OneWay
        /// binding.
        /// </summary>
        public static readonly BindableProperty EmergencyTapCommandProperty =
            BindableProperty.Create(nameof(EmergencyTapCommand), typeof(Command), typeof(EmergencyButtonControl));

        public Command EmergencyTapCommand
        {
            get => (Command)GetValue(EmergencyTapCommandProperty);
            set => SetValue(EmergencyTapCommandProperty, value);
        }

        /// <summary>
        /// Same shape as the other emergency commands: null until assigned or bound, default OneWay
        /// binding.
        /// </summary>
        public static readonly BindableProperty EmergencyLongTapCommandProperty =
            BindableProperty.Create(nameof(EmergencyLongTapCommand), typeof(Command), typeof(EmergencyButtonControl));

        public Command EmergencyLongTapCommand
        {
            get => (Command)GetValue(EmergencyLongTapCommandProperty);
            set => SetValue(EmergencyLongTapCommandProperty, value);
        }

        /// <summary>
        /// First of the three gray-button commands, which mirror the emergency ones: touch-down,
        /// tap and long tap, all null until set.
        /// </summary>
        public static readonly BindableProperty GrayTouchDownCommandProperty =
            BindableProperty.Create(nameof(GrayTouchDownCommand), typeof(Command), typeof(EmergencyButtonControl));

        public Command GrayTouchDownCommand
        {
            get => (Command)GetValue(GrayTouchDownCommandProperty);
            set => SetValue(GrayTouchDownCommandProperty, value);
        }

        public static readonly BindableProperty GrayTapCommandProperty =
            BindableProperty.Create(nameof(GrayTapCommand), typeof(Command), typeof(EmergencyButtonControl));

        public Command GrayTapCommand
        {
            get => (Command)GetValue(GrayTapCommandProperty);
            set => SetValue(GrayTapCommandProperty, value);
        }

        public static readonly BindableProperty GrayLongTapCommandProperty =
            BindableProperty.Create(nameof(GrayLongTapCommand), typeof(Command), typeof(EmergencyButtonControl));

        public Command GrayLongTapCommand
        {
            get => (Command)GetValue(GrayLongTapCommandProperty);
            set => SetValue(GrayLongTapCommandProperty, value);
        }

        /// <summary>
        /// Unlike the other commands, only a tap command exists for the cancelation button, and
        /// OneWay is stated explicitly rather than left to the default.
        /// </summary>
        public static readonly BindableProperty CancelationTapCommandProperty =
            BindableProperty.Create(nameof(CancelationTapCommand), typeof(Command), typeof(EmergencyButtonControl), defaultBindingMode: BindingMode.OneWay);

        public Command CancelationTapCommand
        {
            get => (Command)GetValue(CancelationTapCommandProperty);
            set => SetValue(CancelationTapCommandProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string. Because callbacks fire only on change, FirstHintLabel keeps
        /// its XAML text until a different, non-empty value arrives.
        /// </summary>
        public static readonly BindableProperty FirstHintTextProperty =
            BindableProperty.Create(nameof(FirstHintText), typeof(string), typeof(EmergencyButtonControl), string.Empty, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => firstHintTextPropertyChanged(bindable, (string)oldValue, (string)newValue));

        /// <summary>
        /// Copies the new text straight into FirstHintLabel instead of relying on a binding. The
        /// label therefore ends up showing the most recently set value, even an empty string.
        /// </summary>
        static void firstHintTextPropertyChanged(BindableObject bindable, string oldValue, string newValue)
        {
            if (bindable is EmergencyButtonControl control)
            {
                control.FirstHintLabel.Text = newValue;
            }
        }

        public string FirstHintText
        {
            get => (string)GetValue(FirstHintTextProperty);
            set => SetValue(FirstHintTextProperty, value);
        }

        /// <summary>
        /// Mirrors FirstHintTextProperty for the second label, with the same empty default.
        /// </summary>
        public static readonly BindableProperty SecondHintTextProperty =
            BindableProperty.Create(nameof(SecondHintText), typeof(string), typeof(EmergencyButtonControl), string.Empty, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => secondHintTextPropertyChanged(bindable, (string)oldValue, (string)newValue));

        /// <summary>
        /// Copies the new text into SecondHintLabel. It does not touch the label's visibility,
        /// which depends separately on IsHintVisible.
        /// </summary>
        static void secondHintTextPropertyChanged(BindableObject bindable, string oldValue, string newValue)
        {
            if (bindable is EmergencyButtonControl control)
            {
                control.SecondHintLabel.Text = newValue;
            }
        }

        public string SecondHintText
        {
            get => (string)GetValue(SecondHintTextProperty);
            set => SetValue(SecondHintTextProperty, value);
        }

        /// <summary>
        /// Defaults to false. Any binding to this flag in the XAML therefore sees the button as
        /// disabled until the host sets it to true.
        /// </summary>
        public static readonly BindableProperty IsEmergencyButtonEnabledProperty =
            BindableProperty.Create(nameof(IsEmergencyButtonEnabled), typeof(bool), typeof(EmergencyButtonControl), false, BindingMode.TwoWay);

        public bool IsEmergencyButtonEnabled
        {
            get => (bool)GetValue(IsEmergencyButtonEnabledProperty);
            set => SetValue(IsEmergencyButtonEnabledProperty, value);
        }

        /// <summary>
        /// Defaults to false like the emergency flag, and binds TwoWay so changes can flow back to
        /// the source.
        /// </summary>
        public static readonly BindableProperty IsCancelationButtonEnabledProperty =
            BindableProperty.Create(nameof(IsCancelationButtonEnabled), typeof(bool), typeof(EmergencyButtonControl), false, BindingMode.TwoWay);

        public bool IsCancelationButtonEnabled
        {
            get => (bool)GetValue(IsCancelationButtonEnabledProperty);
            set => SetValue(IsCancelationButtonEnabledProperty, value);
        }

        /// <summary>
        /// Defaults to false like the other two enabled flags, and binds TwoWay.
        /// </summary>
        public static readonly BindableProperty IsGrayButtonEnabledProperty =
            BindableProperty.Create(nameof(IsGrayButtonEnabled), typeof(bool), typeof(EmergencyButtonControl), false, BindingMode.TwoWay);

        public bool IsGrayButtonEnabled
        {
            get => (bool)GetValue(IsGrayButtonEnabledProperty);
            set => SetValue(IsGrayButtonEnabledProperty, value);
        }
    }
}
