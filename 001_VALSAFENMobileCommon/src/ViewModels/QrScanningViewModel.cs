using System;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The QR scanner: scans while shown; a scanned web address is opened in the browser, any other
    /// text is shown. Scanning pauses on a result, so one code is handled once.
    /// </summary>
    public class QrScanningViewModel : BaseViewModel
    {
        private readonly IPlatformFeatureService _platformFeatureService;
        private readonly IDialogService _dialogService;
        private bool _isScanning;

        public QrScanningViewModel(IPlatformFeatureService platformFeatureService, IDialogService dialogService)
        {
            _platformFeatureService = platformFeatureService;
            _dialogService = dialogService;
        }

        public bool IsScanning
        {
            get => _isScanning;
            set => SetProperty(ref _isScanning, value);
        }

        /// <summary>
        /// Called by the scanner view, off the main thread.
        /// </summary>
        public void QrCodeScanned(string qrCode)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!IsScanning)
                {
                    return;
                }

                IsScanning = false;
                if (Uri.TryCreate(qrCode, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    _platformFeatureService.Browse(qrCode);
                }
                else
                {
                    _dialogService.ShowToast(qrCode);
                }
            });
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            IsScanning = true;
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            IsScanning = false;
        }
    }
}
