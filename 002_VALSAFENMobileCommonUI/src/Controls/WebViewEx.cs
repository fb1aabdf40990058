using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Web view that tells whether a page is loading (IsLoading, from Navigating to Navigated);
    /// IsPdf asks the platform renderer to show the source as a PDF document.
    /// </summary>
    public class WebViewEx : WebView
    {
        public static readonly BindableProperty IsPdfProperty =
            BindableProperty.Create(nameof(IsPdf), typeof(bool), typeof(WebViewEx), false);

        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(WebViewEx), false);

        public WebViewEx()
        {
            Navigating += (s, e) => IsLoading = true;
            Navigated += (s, e) => IsLoading = false;
        }

        public bool IsPdf
        {
            get => (bool)GetValue(IsPdfProperty);
            set => SetValue(IsPdfProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }
    }
}
