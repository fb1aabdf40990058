using Autofac;

using XLabs.Forms.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XLabs.Ioc;

using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels.Registration;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleRegistrationView : BaseRegistrationView<SimpleRegistrationViewModel>
    {
        /// <summary>
        /// Binds to SimpleRegistrationViewModel through BaseRegistrationView, so shared
        /// registration behaviour comes from the base class.
        /// </summary>
        public SimpleRegistrationView()
        {
            // Loads the XAML compiled at build time and creates its named controls.
            InitializeComponent();
        }
    }
}
