/*
 * Beacon monitor page that refills its order picker from the view model each time the binding
 * context changes and then selects the option at the view model's index. Toolbar items are cleared
 * when the page appears.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms.Xaml;


namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	public partial class BeaconMonitorView : BaseView<BeaconMonitorViewModel>
	{
		public BeaconMonitorView ()
		{
			InitializeComponent ();

			this.BindingContextChanged += (sender, e) =>
                                          {
	                                          // Runs on every binding context change, and the
	                                          // items are cleared first, so a second context does
	                                          // not repeat the options. A null context would throw
	                                          // here.
	                                          BeaconOrderPicker.PickerControl.Items.Clear ();
	                                          // Each option's Key becomes one picker entry, in
	                                          // list order, so picker positions match OrderOptions
	                                          // positions.
	                                          ViewModel.OrderOptions.ForEach ( item =>
	                                                                           {
			                                                                           BeaconOrderPicker.PickerControl.Items.Add ( item.Key );
		                                                                           }
					                                                );
	                                          // This is set after the items are added, because
	                                          // OrderOptionIndex is read as a position in the list
	                                          // just built.
	                                          BeaconOrderPicker.PickerControl.SelectedIndex = ViewModel.OrderOptionIndex;
                                          };
		}

		/// <summary>
		/// base.OnAppearing already clears toolbar items, and this clear runs after it.
		/// </summary>
		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			ToolbarItems.Clear ();
		}
	}
}
