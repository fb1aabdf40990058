/*
 * Connectivity settings page that fills four pickers from option lists on the view model each time
 * the binding context changes: package mode, connectivity interval, connection-lost interval and
 * active timeout. Each picker goes through the same three steps in turn. Its items are cleared,
 * each option's Key is added in list order, and then SelectedIndex is set from the matching
 * view-model index. Every index is therefore read as a position in its own option list.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms.Xaml;


namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	public partial class ConnectivityView : BaseView<ConnectivityViewModel>
	{
		public ConnectivityView ()
		{
			// This creates the named pickers from the XAML, which the handler below relies on.
			InitializeComponent ();

			// Runs on every binding context change. Items are cleared before they are added, so a
			// new context does not add the options again. A null context would throw on the first
			// ViewModel access.
			this.BindingContextChanged += (sender, e) =>
                                          {
	                                          PackageModeOptionPicker.PickerControl.Items.Clear ();
	                                          // For example, if the options have the keys A, B and
	                                          // C, the picker shows them in that order at
	                                          // positions 0 to 2.
	                                          ViewModel.PackageModeOptions.ForEach ( item =>
	                                                                                 {
			                                                                                 PackageModeOptionPicker.PickerControl.Items.Add ( item.Key );
		                                                                                 }
					                                                      );

	                                          // With the example above, an index of 2 selects C.
	                                          // The selection is set only after the items exist.
	                                          PackageModeOptionPicker.PickerControl.SelectedIndex = ViewModel.PackageModeOptionIndex;
	                                          
	                                          // Same steps for the connectivity interval picker,
	                                          // which uses the package-mode interval options.
	                                          ConnectivityIntervalPicker.PickerControl.Items.Clear ();
	                                          ViewModel.PackageModeIntervalOptions.ForEach ( item =>
	                                                                                         {
			                                                                                         ConnectivityIntervalPicker.PickerControl.Items.Add ( item.Key );
		                                                                                         }
					                                                              );

	                                          // PackageModeIntervalIndex is a position in
	                                          // PackageModeIntervalOptions.
	                                          ConnectivityIntervalPicker.PickerControl.SelectedIndex = ViewModel.PackageModeIntervalIndex;
	                                          
	                                          // Same steps for the connection-lost interval
	                                          // picker.
	                                          ConnectionLostIntervalPicker.PickerControl.Items.Clear ();
	                                          ViewModel.ConnectionLostIntervalOptions.ForEach ( item =>
	                                                                                            {
			                                                                                            ConnectionLostIntervalPicker.PickerControl.Items.Add ( item.Key );
		                                                                                            }
					                                                                 );

	                                          // ConnectionLostIntervalIndex is a position in
	                                          // ConnectionLostIntervalOptions.
	                                          ConnectionLostIntervalPicker.PickerControl.SelectedIndex = ViewModel.ConnectionLostIntervalIndex;
	                                          
	                                          // Same steps for the active timeout picker.
	                                          ActiveTimeoutIntervalPicker.PickerControl.Items.Clear ();
	                                          ViewModel.ActiveTimeoutOptions.ForEach ( item =>
	                                                                                   {
			                                                                                   ActiveTimeoutIntervalPicker.PickerControl.Items.Add ( item.Key );
		                                                                                   }
					                                                        );

	                                          // SelectedActiveTimeoutIndex is a position in
	                                          // ActiveTimeoutOptions.
	                                          ActiveTimeoutIntervalPicker.PickerControl.SelectedIndex = ViewModel.SelectedActiveTimeoutIndex;
                                          };
		}
	}
}
