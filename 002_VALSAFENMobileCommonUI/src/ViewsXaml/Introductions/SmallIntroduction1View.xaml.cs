using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions
{
    /// <summary>
    /// The first introduction slide on small screens.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmallIntroduction1View : ContentView
    {
        public SmallIntroduction1View()
        {
            InitializeComponent();
        }
    }
}
