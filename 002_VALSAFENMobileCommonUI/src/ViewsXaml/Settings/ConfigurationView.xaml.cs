using VALSAFEN.Mobile.Common.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings
{
    /// <summary>
    /// The portal's configuration of this device: who manages it, and reloading it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigurationView : BaseView<ConfigurationViewModel>
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }
    }
}
