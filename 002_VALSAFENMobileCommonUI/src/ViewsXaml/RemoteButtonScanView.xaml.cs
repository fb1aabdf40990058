/*
 * Shows the scanned Bluetooth buttons in a list and passes a tapped row to the view model as its
 * selected button.
 */
using System;

using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XLabs.Ioc;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public partial class RemoteButtonScanView : BaseView<RemoteButtonScanViewModel>
    {
        public RemoteButtonScanView()
        {
            InitializeComponent();
            _listView.Refreshing += _listView_Refreshing;
        }


        void _listView_Refreshing(object sender, EventArgs e)
        {
            bool refreshing = ((ListView)sender).IsRefreshing;
            Lo.Error("R", String.Format("R:{0}", refreshing));
        }


        void OnItemTapped(Object sender, ItemTappedEventArgs e)
        {
            // Every list item must be a BluetoothButtonViewModel, or the cast throws
            // InvalidCastException.
            BluetoothButtonViewModel buttonViewModel = (BluetoothButtonViewModel)e.Item;
            this.ViewModel.SelectedButton = buttonViewModel;
            // Clearing the selection keeps no row highlighted, so the same button can be tapped
            // again.
            this._listView.SelectedItem = null;
        }
    }
}
