/*
 * A settings view that loads its layout from XAML, looks up its named controls, and on every
 * binding-context change fills two pickers with the keys of the view model's option lists and
 * selects the view model's current indexes. It also subscribes to the view model's redraw event,
 * which briefly toggles one picker's visibility on the main thread.
 */
using System;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings
{
	[XamlFilePath("ViewsXaml\\Settings\\LocationSettingsView.xaml")]
	public class LocationSettingsView: BaseView<LocationSettingsViewModel>
	{
		LabelPickerEx beaconModePicker;
		Slider rssiSlider;
		LabelPickerEx labelPickerEx;
		public LocationSettingsView()
		{
			this.InitializeComponent();
			this.BindingContextChanged += (s, e) =>
			{
				// The items are cleared first, so a binding-context change does not add the
				// options again after the existing ones.
				this.labelPickerEx.PickerControl.Items.Clear();
				this.ViewModel.LocationUpdateOptions.ForEach( item => this.labelPickerEx.PickerControl.Items.Add( item.Key ));
				// The index is set only after the items are refilled, so it points into the new
				// list.
				this.labelPickerEx.PickerControl.SelectedIndex = this.ViewModel.LocationUpdateTimeIndex;
				this.beaconModePicker.PickerControl.Items.Clear();
				this.ViewModel.BeaconModeOptions.ForEach( item => this.beaconModePicker.PickerControl.Items.Add( item.Key ));
				this.beaconModePicker.PickerControl.SelectedIndex = this.ViewModel.BeaconModeOptionIndex;
				// Hooked once: a view model bound again keeps a single handler.
				this.ViewModel.OnRedraw -= this.ViewModelOnOnRedraw;
				this.ViewModel.OnRedraw += this.ViewModelOnOnRedraw;
			};
		}

		private void ViewModelOnOnRedraw(object sender, EventArgs e)
		{
			// Flipping IsVisible and restoring it leaves the final value unchanged.
			Device.BeginInvokeOnMainThread(() =>
			{
				var isVisible = this.labelPickerEx.IsVisible;
				this.labelPickerEx.IsVisible = !isVisible;
				this.labelPickerEx.IsVisible = isVisible;
			} );
		}

		/// <summary>
		/// FindByName can find the named controls only after LoadFromXaml has run, and the
		/// binding-context handler uses these fields.
		/// </summary>
		void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings.LocationSettingsView));
			beaconModePicker = this.FindByName<global::VALSAFEN.Mobile.Common.UI.Controls.LabelPickerEx>("beaconModePicker");
			rssiSlider = this.FindByName<global::Xamarin.Forms.Slider>("rssiSlider");
			labelPickerEx = this.FindByName<global::VALSAFEN.Mobile.Common.UI.Controls.LabelPickerEx>("labelPickerEx");
		}
	}
}
