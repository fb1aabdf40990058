/*
 * Code-behind for a compiled XAML alarms view, where tapping a list item runs the view model's
 * alarm-details command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmsView : BaseView<ViewModels.AlarmsViewModel>
    {
        public AlarmsView ()
        {
            InitializeComponent ();
        }

        void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Runs the command with a null parameter instead of the tapped item from e.
            ViewModel.OpenAlarmDetailsCommand.Execute(null);
        }
    }
}
