/*
 * Pulses the lifecheck hint label while the view model reports that the lifecheck failed to start,
 * and stops the pulse when that report clears. Each binding-context change attaches one cached
 * handler: true starts a loop with the current token source, and false cancels it. The token
 * source and _isStarted are shared between that handler and the animation loop. Pressing the
 * button sets the start button's text from the translate manager, and appearing clears the toolbar
 * items.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LifecheckView : BaseView<LifecheckViewModel>
    {
        private ITranslateManager _translateManager;
        private bool _isStarted;

        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        EventHandler<bool> _onFaildToStartLifecheckStateChanged;

        public LifecheckView()
        {
            this.InitializeComponent();
            this.BindingContextChanged += LifecheckView_BindingContextChanged;

            _translateManager = Ioc.Resolve<ITranslateManager>();
        }

        private void LifecheckView_BindingContextChanged(object sender, EventArgs e)
        {
            // Raising this change makes bindings on CountdownTimeIndex read it again from the
            // newly bound view model.
            OnPropertyChanged("CountdownTimeIndex");
            // Hooked once: a view model bound again keeps a single handler.
            this.ViewModel.OnFaildToStartLifecheckStateChanged -= _onFaildToStartLifecheckStateChanged;
            this.ViewModel.OnFaildToStartLifecheckStateChanged += _onFaildToStartLifecheckStateChanged ??= (o, arg) =>
            {
                if (arg)
                {
                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        // A cancelled source cannot be un-cancelled, so a fresh one is needed for
                        // a new loop to run after a stop.
                        _cancellationTokenSource = new CancellationTokenSource();
                    }
                    // A pulse still running goes on alone: a second one would fight it.
                    else if (_isStarted)
                    {
                        return;
                    }
                    scaleAnimation(_cancellationTokenSource.Token);
                }
                else
                {
                    // _isStarted is set only in scaleAnimation, so a false arriving before any
                    // pulse has begun does nothing.
                    if (_isStarted)
                    {
                        _cancellationTokenSource.Cancel();
                    }
                }
            };
        }
       
        async Task scaleAnimation(CancellationToken cancellationToken)
        {
            _isStarted = true;
            // Each cycle grows the label to 1.05 over 500 ms and shrinks it back over 500 ms. The
            // token is checked only after a full cycle, so a stop takes effect up to about 1 s
            // later, with the label back at scale 1.
            do
            {
                await _labelLifecheckHint.ScaleTo(1.05, 500);
                await _labelLifecheckHint.ScaleTo(1, 500);
            }
            while (!cancellationToken.IsCancellationRequested);
        }

        public void OnButtonPressed(object o, EventArgs e)
        {
            this.updateButtonLabel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            base.ToolbarItems.Clear();
        }

        private void updateButtonLabel()
        {
            startLifecheckButton.Text = _translateManager.Translate("StartRemoteLifecheckTitle");
        }
    }
}
