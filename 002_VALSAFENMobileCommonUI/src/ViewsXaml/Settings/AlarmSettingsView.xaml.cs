/*
 * Code-behind for a compiled XAML page whose base view is typed to the alarm settings view model.
 */
namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings
{
    using Properties;
    using ViewModels.Settings;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmSettingsView : BaseView<AlarmSettingsViewModel>
    {
        public AlarmSettingsView()
        {
            // Builds the controls declared in XAML; this must run before any of them are used.
            InitializeComponent();
        }
    }
}
