using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions
{
    /// <summary>
    /// The first introduction slide: the app's name and what it is for.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Introduction1View : ContentView
    {
        public Introduction1View()
        {
            InitializeComponent();
        }
    }
}
