/*
 * Code-behind for a compiled-XAML page, whose view model type is given as BaseView's generic
 * argument.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceSettingsView : BaseView<VALSAFEN.Mobile.Common.ViewModels.Settings.DeviceSettingsViewModel> {
        public DeviceSettingsView() {
            // Builds the XAML-defined layout, so named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
