using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    /// <summary>
    /// The message settings screen (see <see cref="MessageSettingsViewModel"/>).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageSettingsView : BaseView<MessageSettingsViewModel>
    {
        public MessageSettingsView()
        {
            InitializeComponent();
        }
    }
}
