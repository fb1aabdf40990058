/*
 * Page for a rescue-plan view model whose progress bar is visible from the start of a web
 * navigation until it finishes.
 */
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RescuePlanView : BaseView<RescuePlanViewModel>
	{
        public RescuePlanView()
		{
			// Must run first, since it assigns _progressBarEx, which the navigation handlers use.
			InitializeComponent();
		}
        private void onNavigating(object sender, WebNavigatingEventArgs e)
        {
            _progressBarEx.IsVisible = true;
        }

        private void onNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Navigated is raised for failed or cancelled loads too, so the bar is also hidden
            // after an error.
            _progressBarEx.IsVisible = false;
        }
    }
}
