/*
 * Each time the binding context changes, the picker is refilled with the keys of the view model's
 * duration options and the view model's current index is selected.
 */
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LifecheckSettingsView : BaseView<LifecheckSettingsViewModel>
    {
        public LifecheckSettingsView()
        {
            InitializeComponent();

            BindingContextChanged += (sender, e) =>
            {
                // Clearing first keeps repeated context changes from stacking duplicate entries.
                _labelPickerEx.PickerControl.Items.Clear();
                ViewModel.LifecheckDurationOptions.ForEach(item =>
                {
                    _labelPickerEx.PickerControl.Items.Add(item.Key);
                });

                // Set only after the items exist, so the index maps to the option at the same
                // position.
                _labelPickerEx.PickerControl.SelectedIndex = ViewModel.LifecheckDurationIndex;
            };
        }
    }
}
