/*
 * Xamarin.Forms view typed to LogViewModel through BaseView, with its layout defined in paired
 * XAML.
 */
namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using VALSAFEN.Mobile.Common.UI;
    using VALSAFEN.Mobile.Common.ViewModels;
    public partial class LogView : BaseView<LogViewModel>
    {
        public LogView()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
