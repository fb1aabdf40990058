using VALSAFEN.Mobile.Common.ViewModels.Registration;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration
{
    /// <summary>
    /// The registration form after the e-mail validation, filled with what the resolver knows.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationView : BaseRegistrationView<RegistrationViewModel>
    {
        public RegistrationView()
        {
            InitializeComponent();
            PickerRegion = _pickerRegion;
            InitWelcomeView();
        }
    }
}
