/*
 * A Xamarin.Forms page that, when its tap handler fires, shows the slider's current value as a
 * toast through a dialog service resolved at construction.
 */
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MandownRestPositionView : BaseView<MandownRestPositionViewModel>
  {
    private IDialogService _dialogService;

    public MandownRestPositionView()
    {
      InitializeComponent();

      _dialogService = Ioc.Resolve<IDialogService>();
    }

    private void restTapAction(object sender, System.EventArgs args)
    {
      // Appending an empty string turns the slider value into text for the toast.
      _dialogService.ShowToast(restSliderEx.Value + "");
    }
  }
}
