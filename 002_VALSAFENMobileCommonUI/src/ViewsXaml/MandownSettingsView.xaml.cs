using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using System;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	[XamlFilePath("ViewsXaml\\MandownSettingsView.xaml")]
	public class MandownSettingsView : BaseView<MandownSettingsViewModel>
	{
		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
#pragma warning disable 0169, 0649
		private LabelPickerEx mandownIntervalPickerEx;
		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private LabelPickerEx preMandownIntervalPickerEx;
		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private NoiseSlider noiseSliderEx;
#pragma warning restore 0169, 0649

		private readonly IDialogService _dialogService;

		public MandownSettingsView()
		{
			_dialogService = Ioc.Resolve<IDialogService>();

			InitializeComponent();

			BindingContextChanged += (sender, e) =>
			{
				mandownIntervalPickerEx.PickerControl.Items.Clear();
				ViewModel.MandownTimeoutOptions.ForEach(item => mandownIntervalPickerEx.PickerControl.Items.Add(item.Key));
				mandownIntervalPickerEx.PickerControl.SelectedIndex = ViewModel.MandownTimeoutIndex;

				preMandownIntervalPickerEx.PickerControl.Items.Clear();
				ViewModel.PreMandownTimeoutOptions.ForEach(item => preMandownIntervalPickerEx.PickerControl.Items.Add(item.Key));
				preMandownIntervalPickerEx.PickerControl.SelectedIndex = ViewModel.PreMandownTimeoutIndex;
			};
		}

		private void noiseTapAction(object sender, EventArgs args)
		{
			_dialogService.ShowToast(noiseSliderEx.InverseValue.ToString());
		}

		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MandownSettingsView));
			mandownIntervalPickerEx = this.FindByName<LabelPickerEx>("mandownIntervalPickerEx");
			preMandownIntervalPickerEx = this.FindByName<LabelPickerEx>("preMandownIntervalPickerEx");
			noiseSliderEx = this.FindByName<NoiseSlider>("noiseSliderEx");
		}
	}
}
