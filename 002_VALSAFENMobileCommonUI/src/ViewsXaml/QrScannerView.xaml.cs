/*
 * Hosts a ZXing barcode scanner page and passes the decoded text of each scan to its view model.
 */
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QrScannerView : BaseView<QrScanningViewModel> {
		public QrScannerView() {
			this.InitializeComponent();
		}

		/// <summary>
		/// Only the decoded text reaches the view model; the rest of the scan result is dropped.
		/// </summary>
		void ZXingScannerView_OnOnScanResult(Result result) {
			var qrCode = result.Text;
			
			this.ViewModel.QrCodeScanned( qrCode );
		}
	}
}
