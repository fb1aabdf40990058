using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using VALSAFEN.Mobile.Common.UI.Controls;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	[XamlFilePath("ViewsXaml\\LocationSettingsView.xaml")]
	public class LocationSettingsView : BaseView<LocationSettingsViewModel>
	{
		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
#pragma warning disable 0169, 0649
		private LabelPickerEx beaconModePicker;
		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private Slider rssiSlider;
		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private LabelPickerEx labelPickerEx;
#pragma warning restore 0169, 0649

		public LocationSettingsView()
		{
			InitializeComponent();

			BindingContextChanged += (sender, e) =>
			{
				labelPickerEx.PickerControl.Items.Clear();
				ViewModel.LocationUpdateOptions.ForEach(item => labelPickerEx.PickerControl.Items.Add(item.Key));
				labelPickerEx.PickerControl.SelectedIndex = ViewModel.LocationUpdateTimeIndex;

				beaconModePicker.PickerControl.Items.Clear();
				ViewModel.BeaconModeOptions.ForEach(item => beaconModePicker.PickerControl.Items.Add(item.Key));
				beaconModePicker.PickerControl.SelectedIndex = ViewModel.BeaconModeOptionIndex;
			};
		}

		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(LocationSettingsView));
			beaconModePicker = this.FindByName<LabelPickerEx>("beaconModePicker");
			rssiSlider = this.FindByName<Slider>("rssiSlider");
			labelPickerEx = this.FindByName<LabelPickerEx>("labelPickerEx");
		}
	}
}
