namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// A PDF document shown in a web view under its title (the help manual of the menu).
    /// </summary>
    public class PdfReaderViewModel : BaseViewModel
    {
        private bool _isOpened;

        public string Title { get; private set; }

        public string PdfUri { get; private set; }

        /// <summary>
        /// The document is being opened: from Init until its page appears, where the web view
        /// shows its own loading.
        /// </summary>
        public bool IsOpened
        {
            get => _isOpened;
            private set => SetProperty(ref _isOpened, value);
        }

        public void Init(string url, string title)
        {
            PdfUri = url;
            Title = title;
            NotifyPropertyChanged(string.Empty);
            IsOpened = true;
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            IsOpened = false;
        }
    }
}
