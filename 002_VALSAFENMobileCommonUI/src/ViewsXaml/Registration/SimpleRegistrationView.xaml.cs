using Xamarin.Forms;
using VALSAFEN.Client.Config;
using VALSAFEN.Mobile.Common.Adapters;
using VALSAFEN.Mobile.Common.ViewModels.Registration;
using VALSAFEN.Mobile.Common.UI.LocalModels;
using VALSAFEN.Mobile.Common.BL;
using VALSAFEN.Mobile.Common.UI.Controls;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("ViewsXaml\\Registration\\SimpleRegistrationView.xaml")]
    public partial class SimpleRegistrationView : BaseRegistrationView<SimpleRegistrationViewModel>
    {
        /// <summary>
        /// Builds the XAML layout, then wires the shared registration logic.
        /// </summary>
        public SimpleRegistrationView()
        {
            InitializeComponent();
            // The base class reads PickerRegion, so it must be assigned after InitializeComponent
            // creates _pickerRegion and before InitWelcomeView runs.
            PickerRegion = _pickerRegion;
            InitWelcomeView();
        }
    }
}
