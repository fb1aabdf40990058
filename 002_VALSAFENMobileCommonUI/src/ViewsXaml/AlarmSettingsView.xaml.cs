/*
 * Alarm settings screen, built from XAML compiled at build time and typed to
 * AlarmSettingsViewModel through BaseView.
 */
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmSettingsView : BaseView<AlarmSettingsViewModel>
    {
        public AlarmSettingsView()
        {
            // Builds the paired XAML controls, so named elements stay null until this call.
            InitializeComponent();
        }
    }
}
