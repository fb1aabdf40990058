// Stand-in for ZXing.Net.Mobile.Forms (not served by NuGet): the scanner view the QR page shows. There is no
// camera renderer here; whatever supplies camera frames hands them to ProcessFrame, and ZXing.Net decodes them.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// Scans barcodes from camera frames while <see cref="IsScanning"/> is set.
    /// </summary>
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        private readonly BarcodeReaderGeneric _reader = new BarcodeReaderGeneric();

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        /// <summary>
        /// Decodes one camera frame while scanning and raises <see cref="OnScanResult"/> for a barcode found.
        /// </summary>
        public void ProcessFrame(LuminanceSource frame)
        {
            if (!IsScanning)
            {
                return;
            }

            var result = _reader.Decode(frame);
            if (result != null)
            {
                OnScanResult?.Invoke(result);
            }
        }
    }
}
