/*
 * Lets the view model make the timer label blink. Each time the binding context changes, the view
 * gives the current view model start and stop delegates. Start sets the view model's
 * IsBlinkingRunned flag and starts a timer with a 150 ms interval. Stop clears that flag, stops
 * the timer and resets the label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergencyView : BaseView<EmergencyViewModel>
    {
        private ITimerService _countdownBlinkingTimer;
        private Color _grayColor = Color.FromHex("#9F9F9F");
        private Color _darkRedColor = Color.FromHex("#B50A0A");
        private Color _redColor = Color.FromHex("#ED0D0D");
        private const int _timerBlinkingIntervalMs = 150;

        public EmergencyView()
        {
            _countdownBlinkingTimer = Ioc.Resolve<ITimerService>();
            InitializeComponent();

            // Runs on every binding context change, so the delegates always point at the view
            // model that is current at that moment.
            BindingContextChanged += (sender, e) =>
            {
                var model = this.ViewModel;

                model.StartCountdown = () =>
                {
                    model.IsBlinkingRunned = true;

                    _countdownBlinkingTimer?.StartTimer(_timerBlinkingIntervalMs, () =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // A tick queued before StopCountdown ran can still arrive after the
                            // flag clears. This branch then restores gray instead of toggling.
                            if (!model.IsBlinkingRunned)
                            {
                                this.timerLabel.TextColor = this._grayColor;
                                this.timerLabel.Style = (Style)Application.Current.Resources["EventTimerStyle"];
                            }
                            else
                            {
                                // Any colour other than dark red, including the starting gray,
                                // becomes dark red. So the first tick turns gray into dark red,
                                // and later ticks swap between dark red and red.
                                this.timerLabel.TextColor = this.timerLabel.TextColor == this._darkRedColor ? this._redColor : this._darkRedColor;
                            }
                        });
                    });
                };

                model.StopCountdown = () =>
                {
                    model.IsBlinkingRunned = false;

                    _countdownBlinkingTimer?.StopTimer();
                    this.timerLabel.TextColor = this._grayColor;
                    this.timerLabel.Style = (Style)Application.Current.Resources["EventTimerStyle"];
                };
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears the toolbar items every time the page appears.
            ToolbarItems.Clear();
        }
    }
}
