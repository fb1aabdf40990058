/*
 * Runs the button scan page. OnViewAppearing subscribes to the button manager's discovery,
 * connection and scanning events and starts a scan. OnViewDisappearing stops the scan and then
 * unsubscribes. Every event queues refresh on the main thread, which rebuilds the item list from
 * the latest discovery result and the connected button. The view sets SelectedButton on a tap,
 * which connects or disconnects through the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The Bluetooth button screen: while shown it scans for panic buttons and lists them with the
    /// connected one first; a tapped button is connected, the connected one disconnected.
    /// </summary>
    public class RemoteButtonScanViewModel : BaseSettingsViewModel
    {
        private readonly IBluetoothButtonManager2 _buttonManager;
        /// <summary>
        /// Holds the last list the manager reported. Each discovery replaces it rather than adding
        /// to it.
        /// </summary>
        private List<BleButton> _found = new List<BleButton>();

        public RemoteButtonScanViewModel(IStatusBarService statusBarService, IBluetoothButtonManager2 buttonManager)
            : base(statusBarService)
        {
            _buttonManager = buttonManager;
            ScanCommand = new Command(() => _buttonManager.StartScanning());
        }

        public ICommand ScanCommand { get; }

        public bool IsScanning => _buttonManager.IsScanning;

        public List<BluetoothButtonViewModel> Buttons { get; private set; } = new List<BluetoothButtonViewModel>();

        /// <summary>
        /// Set by the view when a button is tapped.
        /// </summary>
        public BluetoothButtonViewModel SelectedButton
        {
            // Always reads null, so a binding never sees a selection and a repeated tap sets the
            // value again.
            get => null;
            set
            {
                // A tap on the connected button disconnects it; a tap on any other button connects
                // that one.
                if (value.IsConnected)
                {
                    _buttonManager.Disconnect();
                }
                else
                {
                    _buttonManager.Connect(value.Button);
                }
            }
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            _buttonManager.OnDeviceDiscovered += onDeviceDiscovered;
            _buttonManager.OnConnected += onButtonChanged;
            _buttonManager.OnDisconected += onButtonChanged;
            _buttonManager.OnScanningStarted += onScanningChanged;
            _buttonManager.OnScanningStopped += onScanningChanged;
            _buttonManager.StartScanning();
            // Fills the list from the current state right away, before any event arrives.
            refresh();
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            _buttonManager.StopScanning();
            _buttonManager.OnDeviceDiscovered -= onDeviceDiscovered;
            _buttonManager.OnConnected -= onButtonChanged;
            _buttonManager.OnDisconected -= onButtonChanged;
            _buttonManager.OnScanningStarted -= onScanningChanged;
            _buttonManager.OnScanningStopped -= onScanningChanged;
        }

        private void onDeviceDiscovered(object sender, List<BleButton> buttons)
        {
            _found = buttons;
            // refresh changes bound properties, so it is queued on the main thread.
            Device.BeginInvokeOnMainThread(refresh);
        }

        private void onButtonChanged(object sender, BleButton button) => Device.BeginInvokeOnMainThread(refresh);

        private void onScanningChanged(object sender, EventArgs e) => Device.BeginInvokeOnMainThread(refresh);

        private void refresh()
        {
            var connected = _buttonManager.ConnectedButton;
            // Puts the connected button first and removes its duplicate from the found list by
            // address. With B connected and A, B found, the list becomes B, A.
            var buttons = connected == null ? _found : new[] { connected }.Concat(_found.Where(b => b.Address != connected.Address));
            Buttons = buttons.Select(b => new BluetoothButtonViewModel(b)).ToList();
            NotifyPropertyChanged(nameof(Buttons));
            // IsScanning is read from the manager, and the scanning start and stop events reach
            // the view only through this notification.
            NotifyPropertyChanged(nameof(IsScanning));
        }
    }
}
