/*
 * Code-behind tying a XAML page to TrafficLightSettingsViewModel through the generic BaseView; its
 * XAML is compiled at build time instead of parsed at run time.
 */
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using VALSAFEN.Mobile.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrafficLightSettingsView : BaseView<TrafficLightSettingsViewModel>
    {
        #region Constructors

        public TrafficLightSettingsView()
        {
            // Loads the compiled layout.
            InitializeComponent();
        }

        #endregion
    }
}
