using Autofac;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using XLabs.Ioc;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.ViewModels.Registration;
using VALSAFEN.Mobile.Common.UI.Controls;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("ViewsXaml\\Registration\\SimpleRegistrationView.xaml")]
    public partial class SimpleRegistrationView : BaseRegistrationView<SimpleRegistrationViewModel>
    {
        private Label _labelRegionManual;
        private RegionPicker _pickerRegion;

        /// <summary>
        /// Builds the layout, then wires the shared registration logic.
        /// Binds to SimpleRegistrationViewModel through BaseRegistrationView, so shared
        /// registration behaviour comes from the base class.
        /// </summary>
        public SimpleRegistrationView()
        {
            // Builds the layout in code (SimpleRegistrationView.Layout.cs) and creates its named controls.
            InitializeComponent();
            // The base class reads PickerRegion, so it must be assigned after InitializeComponent
            // creates _pickerRegion and before InitWelcomeView runs.
            PickerRegion = _pickerRegion;
            InitWelcomeView();
        }
    }
}
