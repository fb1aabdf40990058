/*
 * Tapping a list row hands its device view model to the page's view model, and pull-to-refresh
 * passes the list's refresh state to Lo.Error.
 */
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public partial class DragerView : BaseView<DragerViewModel>
    {
        public DragerView()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, which creates _listView.
            _listView.Refreshing += _listView_Refreshing;
        }

        private void _listView_Refreshing(object sender, EventArgs e)
        {
            var isRefreshing = ((ListView)sender).IsRefreshing;

            Lo.Error("R", $"R:{isRefreshing}");
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Any item that is not a DragerDeviceViewModel throws InvalidCastException here.
            var dragerDevice = (DragerDeviceViewModel)e.Item;
            ViewModel.SelectedDragerDevice = dragerDevice;
            // Clears the list's own selection so the row is not left highlighted.
            _listView.SelectedItem = null;
        }
    }
}
