/*
 * Shows the lifecheck settings screen, filling a picker with the keys of the bound view model's
 * duration options and selecting its stored duration index.
 */
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LifecheckSettingsView : BaseView<LifecheckSettingsViewModel>
	{
		public LifecheckSettingsView()
		{
			InitializeComponent();

			// Runs on every context change and fills the items anew each time.
			BindingContextChanged += (sender, e) =>
			{
				_labelPickerEx.PickerControl.Items.Clear();
				ViewModel.LifecheckDurationOptions.ForEach(item => _labelPickerEx.PickerControl.Items.Add(item.Key));
				// The index is set after the items are added, so it refers to the option keys in
				// LifecheckDurationOptions order.
				_labelPickerEx.PickerControl.SelectedIndex = ViewModel.LifecheckDurationIndex;
			};
		}
	}
}
