/*
 * Shows a PDF in a web view; the two handlers show the progress bar when a navigation starts and
 * hide it when that navigation ends.
 */
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfReaderView : BaseView<PdfReaderViewModel>
    {
        public PdfReaderView()
        {
            InitializeComponent();
        }

        private void onNavigating(object sender, WebNavigatingEventArgs e)
        {
            _progressBarEx.IsVisible = true;
        }

        private void onNavigated(object sender, WebNavigatedEventArgs e)
        {
            _progressBarEx.IsVisible = false;
        }
    }
}
