/*
 * Handles a settings list of Drager devices. Taps select at most one pairable device, and that
 * device's PairingStart and PairingStop events set and clear the view model's IsBusy flag. While
 * the page is shown it listens for DragerMode state changes. When the mode becomes Broadcast,
 * every device is deselected and marked disconnected, and a Reconnect button state falls back to
 * Connect. The listener is added in OnAppearing and removed in OnDisappearing.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings
{
    public partial class DragerPacSettingsView : BaseView<DragerPacSettingsViewModel>
    {
        public DragerPacSettingsView()
        {
            InitializeComponent();

            // Subscribed once in the constructor; the handler only reads the list's refresh flag.
            _listView.Refreshing += _listView_Refreshing;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing, so mode changes are handled only while
            // the page is visible.
            StateMachine.Manager.AddListener(StateKind.DragerMode, dragerStateChanged);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            StateMachine.Manager.RemoveListener(StateKind.DragerMode, dragerStateChanged);
        }

        private void dragerStateChanged()
        {
            // Only Broadcast resets the list; other modes leave the devices as they are.
            if (StateMachine.StateHolder.CurrentDragerMode == DragerMode.Broadcast)
            {
                foreach (object item in _listView.ItemsSource)
                {
                    var dev = item as DragerDeviceViewModel;
                    if (dev != null)
                    {
                        dev.IsSelected = false;
                        dev.IsConnected = false;

                        // Only Reconnect is reverted; any other button state is kept.
                        if (dev.State == ButtonState.Reconnect)
                        {
                            dev.State = ButtonState.Connect;
                        }
                    }
                }
            }
        }

        private void _listView_Refreshing(object sender, EventArgs e)
        {
            // The cast assumes the event comes from a ListView and throws otherwise.
            bool isRefreshing = ((ListView)sender).IsRefreshing;
            Lo.Error("R", $"R:{isRefreshing}");
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var listView = (ListView)sender;
            var tappedDevice = (DragerDeviceViewModel)e.Item;

            //prevent the user to select another device as long as one is already paired
            foreach (object item in listView.ItemsSource)
            {
                var device = item as DragerDeviceViewModel;
                // Any connected device blocks the whole tap, so selections are not changed.
                if (device != null && device.IsConnected)
                {
                    return;
                }
            }

            // Clears every selection first, so at most one device stays selected. With A, B and C
            // unconnected and A selected, tapping B clears all three, and B is selected below.
            foreach (object item in listView.ItemsSource)
            {
                var device = item as DragerDeviceViewModel;
                if (device != null)
                {
                    device.IsSelected = false;
                }
            }

            // The tapped device was already cleared above, so a connected or unpairable device
            // leaves nothing selected.
            if (tappedDevice.IsConnected || !tappedDevice.CanPair)
            {
                return;
            }

            tappedDevice.IsSelected = !tappedDevice.IsSelected;

            if (tappedDevice.IsSelected)
            {
                // Removed first, so tapping the same device again does not subscribe them twice.
                tappedDevice.PairingStart -= onBusyStarted;
                tappedDevice.PairingStop -= onBusyStopped;
                tappedDevice.PairingStart += onBusyStarted;
                tappedDevice.PairingStop += onBusyStopped;
            }
            else
            {
                // Detaching stops this device's pairing from changing IsBusy.
                tappedDevice.PairingStart -= onBusyStarted;
                tappedDevice.PairingStop -= onBusyStopped;
            }
        }

        private void onBusyStopped(object sender, EventArgs e)
        {
            // Raised when the selected device's pairing stops.
            ViewModel.IsBusy = false;
        }

        private void onBusyStarted(object sender, EventArgs e)
        {
            // Raised when the selected device's pairing starts.
            ViewModel.IsBusy = true;
        }
    }
}
