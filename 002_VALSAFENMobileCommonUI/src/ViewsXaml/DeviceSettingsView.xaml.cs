/*
 * Device settings page whose generic base class is typed with DeviceSettingsViewModel; XAML is
 * compiled ahead of time.
 */
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DeviceSettingsView : BaseView<DeviceSettingsViewModel>
  {
    public DeviceSettingsView()
    {
      // Builds the controls declared in the paired XAML markup.
      InitializeComponent();
    }
  }
}
