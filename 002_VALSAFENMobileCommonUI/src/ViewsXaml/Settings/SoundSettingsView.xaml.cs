/*
 * Code-behind tying a XAML page to SoundSettingsViewModel through the generic BaseView.
 */
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings
{
    public partial class SoundSettingsView : BaseView<SoundSettingsViewModel>
    {
        #region Constructors

        public SoundSettingsView()
        {
            // Builds the controls declared in the XAML before any use.
            InitializeComponent();
        }

        #endregion
    }
}
