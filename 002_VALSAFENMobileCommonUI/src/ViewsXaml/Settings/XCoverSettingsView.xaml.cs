/*
 * A settings page whose layout comes from compiled XAML, typed to XCoverSettingsViewModel through
 * the generic BaseView.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class XCoverSettingsView : BaseView<ViewModels.Settings.XCoverSettingsViewModel> {
        public XCoverSettingsView () {
            // Builds the page's controls from the XAML markup, so named elements exist only after
            // this call.
            InitializeComponent ();
        }
    }
}
