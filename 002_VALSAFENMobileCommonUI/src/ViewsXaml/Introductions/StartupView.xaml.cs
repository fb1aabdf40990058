using VALSAFEN.Mobile.Common.ViewModels.Introductions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions
{
    /// <summary>
    /// StartupView
    /// </summary>
    /// <seealso cref="BaseView{StartupViewModel}" />
    /// <remarks>https://docs.microsoft.com/en-us/xamarin/xamarin-forms/user-interface/carouselview/creating-intro-screens</remarks>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartupView : BaseView<StartupViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartupView"/> class.
        /// </summary>
        public StartupView()
        {
            // Builds the carousel and its indicator from XAML; the indicator is linked by name, so
            // renaming either element breaks the page dots.
            InitializeComponent();
        }

        /// <summary>
        /// The introduction slides, in the order the carousel shows them.
        /// </summary>
        public void SetItems(params ContentView[] items)
        {
            CarouselView.ItemsSource = items;
        }

        /// <summary>
        /// Called when [appearing].
        /// </summary>
        protected override void OnAppearing()
        {
            // Kept as a hook point; it adds nothing beyond the base appearing behaviour.
            base.OnAppearing();
        }
    }
}
