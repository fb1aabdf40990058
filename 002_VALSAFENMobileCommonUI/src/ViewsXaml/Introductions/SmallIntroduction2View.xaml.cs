/*
 * Code-behind for a Xamarin.Forms view whose layout comes from build-time compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmallIntroduction2View : Xamarin.Forms.ContentView
    {
        public SmallIntroduction2View()
        {
            // Loads the XAML-declared content into this view.
            InitializeComponent();
        }
    }
}
