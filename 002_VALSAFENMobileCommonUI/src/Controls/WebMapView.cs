using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// A web map page (the railway map) with the beacon scanning view over it while
    /// IsBeaconScanningViewVisible.
    /// </summary>
    public class WebMapView : WebView
    {
        public static readonly BindableProperty IsBeaconScanningViewVisibleProperty =
            BindableProperty.Create(nameof(IsBeaconScanningViewVisible), typeof(bool), typeof(WebMapView), false);

        public bool IsBeaconScanningViewVisible
        {
            get => (bool)GetValue(IsBeaconScanningViewVisibleProperty);
            set => SetValue(IsBeaconScanningViewVisibleProperty, value);
        }
    }
}
