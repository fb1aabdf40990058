/*
 * Scans for, connects to and listens to a Bluetooth LE panic button. The same object is the GATT
 * callback for the one connection it holds, and a nested scan callback forwards scan results to
 * it. State moves from Connecting in Connect, to Connected after services are found and
 * notifications are on, to Disconnected through Disconnect or lost. Disconnect clears
 * ConnectedButton, while lost keeps it. Button presses are raised as an event and also run on the
 * main thread through the red-key handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using Java.Util;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Droid.Handler;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Bluetooth LE panic buttons. The LE scan lists the devices that advertise the button service
    /// (its data byte is the battery level); a connected button notifies each press (1) and
    /// release (0) on its click characteristic, and these go to the red-key handler as the
    /// headset key's do. A connection the button loses stays the connected button, to be connected
    /// again.
    /// </summary>
    public class DroidBluetoothButtonManager : BluetoothGattCallback, IBluetoothButtonManager2
    {
        public const string ButtonService = "0000ffe0-0000-1000-8000-00805f9b34fb";
        public const string ClickCharacteristic = "0000ffe1-0000-1000-8000-00805f9b34fb";
        private const string _ClientConfiguration = "00002902-0000-1000-8000-00805f9b34fb";

        private readonly IStatusBarService _statusBarService;
        private readonly ValsafenButtonHandler _buttonHandler = new ValsafenButtonHandler();
        private readonly ButtonScanCallback _scanCallback;
        /// <summary>
        /// Found buttons are keyed by device address, so repeated advertisements from one button
        /// replace its entry rather than adding a new one. Access is locked because StartScanning
        /// clears the map while scan results can arrive on another thread.
        /// </summary>
        private readonly Dictionary<string, BleButton> _found = new Dictionary<string, BleButton>();
        /// <summary>
        /// These hold the single live connection and its click characteristic. Both are null
        /// whenever nothing is connected, and close resets them together.
        /// </summary>
        private BluetoothGatt _gatt;
        private BluetoothGattCharacteristic _click;
        /// <summary>
        /// This is the pending acknowledgement write. It is completed by OnCharacteristicWrite, by
        /// a failed write call, or by close.
        /// </summary>
        private TaskCompletionSource<bool> _callbackSent;

        public DroidBluetoothButtonManager(IStatusBarService statusBarService)
        {
            _statusBarService = statusBarService;
            _scanCallback = new ButtonScanCallback(this);
        }

        public event EventHandler OnScanningStarted;

        public event EventHandler OnScanningStopped;

        public event EventHandler<List<BleButton>> OnDeviceDiscovered;

        public event EventHandler<int> OnButtonClicked;

        public event EventHandler<BleButton> OnConnected;

        public event EventHandler<BleButton> OnDisconected;

        public bool IsScanning { get; private set; }

        public bool IsButtonConnected => ConnectedButton?.State == ButtonState.Connected;

        public bool IsClickEnabled { get; set; } = true;

        public BleButton ConnectedButton { get; private set; }

        private static BluetoothAdapter adapter => BluetoothAdapter.DefaultAdapter;

        public void StartScanning()
        {
            // A second call while scanning does nothing, so the found list is not cleared
            // mid-scan.
            if (IsScanning)
                return;

            lock (_found)
                _found.Clear();
            adapter?.BluetoothLeScanner?.StartScan(_scanCallback);
            IsScanning = true;
            OnScanningStarted?.Invoke(this, EventArgs.Empty);
        }

        public void StopScanning()
        {
            if (!IsScanning)
                return;

            adapter?.BluetoothLeScanner?.StopScan(_scanCallback);
            IsScanning = false;
            OnScanningStopped?.Invoke(this, EventArgs.Empty);
        }

        public void Connect(BleButton button)
        {
            // Any earlier connection is closed first. ConnectedButton is set before ConnectGatt,
            // so isConnecting already matches callbacks that arrive before _gatt is assigned.
            // Passing false asks for a direct connection rather than a background auto-connect.
            close();
            ConnectedButton = button;
            button.State = ButtonState.Connecting;
            _gatt = adapter.GetRemoteDevice(button.Address).ConnectGatt(Application.Context, false, this);
        }

        public void Disconnect()
        {
            // The button is captured before close so it can still be marked Disconnected and
            // reported after ConnectedButton is cleared. Calling this with nothing connected
            // raises no event.
            var button = ConnectedButton;
            close();
            ConnectedButton = null;
            if (button != null)
            {
                button.State = ButtonState.Disconnected;
                OnDisconected?.Invoke(this, button);
            }
        }

        /// <summary>
        /// Acknowledges to the connected button, written on its click characteristic.
        /// </summary>
        public Task<bool> SendCallback()
        {
            // Without a discovered click characteristic there is nothing to write to, so the task
            // completes at once with false.
            if (_click == null)
                return Task.FromResult(false);

            // A new completion source replaces the previous one. The result comes later from
            // OnCharacteristicWrite, or false at once if the write cannot be queued.
            _callbackSent = new TaskCompletionSource<bool>();
            _click.SetValue(new byte[] { 1 });
            if (!_gatt.WriteCharacteristic(_click))
                _callbackSent.TrySetResult(false);
            return _callbackSent.Task;
        }

        public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {
            // Callbacks for any device other than the current button are ignored, including late
            // ones from a connection that was already replaced.
            if (!isConnecting(gatt))
                return;

            // Services are only discovered once the link is up. A drop at any stage goes through
            // lost, which keeps ConnectedButton so it can be connected again.
            if (newState == ProfileState.Connected)
                gatt.DiscoverServices();
            else if (newState == ProfileState.Disconnected)
                lost();
        }

        public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
            if (!isConnecting(gatt))
                return;

            // Both the button service and its click characteristic must exist, and discovery must
            // have succeeded; otherwise the connection is treated as lost.
            _click = gatt.GetService(UUID.FromString(ButtonService))?.GetCharacteristic(UUID.FromString(ClickCharacteristic));
            if (status != GattStatus.Success || _click == null)
            {
                lost();
                return;
            }

            // Notifications need both steps: the local flag makes Android deliver changes to
            // OnCharacteristicChanged, and writing the client-configuration descriptor tells the
            // button to send them.
            gatt.SetCharacteristicNotification(_click, true);
            var descriptor = _click.GetDescriptor(UUID.FromString(_ClientConfiguration));
            descriptor.SetValue(BluetoothGattDescriptor.EnableNotificationValue.ToArray());
            gatt.WriteDescriptor(descriptor);

            // The button is reported Connected as soon as the descriptor write is issued, without
            // waiting for it to finish. Both status-bar warnings about the button are cleared
            // here.
            ConnectedButton.State = ButtonState.Connected;
            _statusBarService.HideButtonReconnection();
            _statusBarService.HideButtonNotConnectedProblem();
            OnConnected?.Invoke(this, ConnectedButton);
        }

        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            // Presses are dropped while IsClickEnabled is false, both the event and the red-key
            // action.
            if (!isConnecting(gatt) || !IsClickEnabled)
                return;

            // Only the first byte is read. Any non-zero value is passed to the handler as pressed,
            // and 0 as released. The event subscribers get the raw byte.
            int click = characteristic.GetValue()[0];
            OnButtonClicked?.Invoke(this, click);
            Device.BeginInvokeOnMainThread(() => _buttonHandler.TriggerButtonAction(Application.Context, click != 0));
        }

        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            // Every characteristic write on this connection completes the pending acknowledgement
            // with whether the write succeeded. TrySetResult ignores a source that is already
            // completed.
            _callbackSent?.TrySetResult(status == GattStatus.Success);
        }

        /// <summary>
        /// The connection of the button being connected: a callback may come before ConnectGatt has
        /// returned it, and a closed connection calls back no more.
        /// </summary>
        private bool isConnecting(BluetoothGatt gatt) => gatt.Device.Address == ConnectedButton?.Address;

        private void lost()
        {
            // Unlike Disconnect, ConnectedButton is kept here, and the status bar shows the
            // not-connected problem.
            close();
            ConnectedButton.State = ButtonState.Disconnected;
            _statusBarService.HideButtonReconnection();
            _statusBarService.ShowButtonNotConnectedProblem(true);
            OnDisconected?.Invoke(this, ConnectedButton);
        }

        private void close()
        {
            // Disconnect and Close are both called and _gatt is dropped, so this connection sends
            // no more callbacks. A pending SendCallback is completed with false so its caller does
            // not wait forever.
            _gatt?.Disconnect();
            _gatt?.Close();
            _gatt = null;
            _click = null;
            _callbackSent?.TrySetResult(false);
        }

        private void onScanResult(ScanResult result)
        {
            // Only devices that advertise service data for the button service count as buttons.
            // The first byte of that data is used as the battery value, or 0 when the data is
            // empty.
            var data = result.ScanRecord?.GetServiceData(ParcelUuid.FromString(ButtonService));
            if (data == null)
                return;

            List<BleButton> buttons;
            lock (_found)
            {
                _found[result.Device.Address] = new NativeButton
                {
                    Name = result.Device.Name,
                    Address = result.Device.Address,
                    State = ButtonState.Found,
                    Battery = data.Length > 0 ? data[0] : 0,
                    UtcTime = DateTime.UtcNow,
                    Peripheral = result.Device,
                    RSSI = result.Rssi
                };
                // A copy of the list is taken inside the lock, and the event is raised outside it,
                // so subscribers never hold the lock or see the map change under them.
                buttons = _found.Values.ToList();
            }

            OnDeviceDiscovered?.Invoke(this, buttons);
        }

        /// <summary>
        /// The manager is the GATT callback; its scan results come through this one.
        /// </summary>
        private class ButtonScanCallback : ScanCallback
        {
            private readonly DroidBluetoothButtonManager _manager;

            public ButtonScanCallback(DroidBluetoothButtonManager manager)
            {
                _manager = manager;
            }

            public override void OnScanResult(ScanCallbackType callbackType, ScanResult result) => _manager.onScanResult(result);
        }
    }
}
