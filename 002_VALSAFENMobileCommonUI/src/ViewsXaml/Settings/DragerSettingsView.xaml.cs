/*
 * Code-behind for a device settings list: tapping a row passes that device to the view model, and
 * pull-to-refresh only logs the list's refreshing flag.
 */
using System;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.Utilities;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings 
{
	public partial class DragerSettingsView : BaseView<ViewModels.Settings.DragerSettingsViewModel>
	{
		public DragerSettingsView ()
		{
			InitializeComponent();

			_listView.Refreshing += _listView_Refreshing;
		}

		void _listView_Refreshing(object sender, EventArgs e)
		{
			var listView = sender as ListView;

			var isRefreshing = listView.IsRefreshing;

			Lo.Error("R", $"R:{isRefreshing}");
		}

		private void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			// A non-matching item type yields null, which then reaches the view model.
			var tappedDevice = e.Item as DragerDeviceViewModel;

			ViewModel.SelectedDragerDevice = tappedDevice;
			// Clearing the selection drops the row highlight; the choice lives only in the view
			// model.
			_listView.SelectedItem = null;
		}
	}
}
