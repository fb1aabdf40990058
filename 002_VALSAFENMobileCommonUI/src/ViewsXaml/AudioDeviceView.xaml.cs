/*
 * Code-behind for a build-time compiled XAML view whose generic base is typed to
 * AudioDeviceViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioDeviceView : BaseView<AudioDeviceViewModel> {
        
        public AudioDeviceView() {
            // Builds the controls declared in the XAML markup; without it the view shows nothing.
            this.InitializeComponent();
        }
    }
}
