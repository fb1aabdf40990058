using System;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// BLE scan for gas detectors: while anyone listens, each advertisement with detector data
    /// (status flags, battery) is reported as a DragerDevice.
    /// </summary>
    public class DroidDragerScanCallbackHandler : ScanCallback, IDragerScanCallbackHandler
    {
        /// <summary>
        /// Manufacturer id under which the detectors advertise their status byte and battery byte.
        /// </summary>
        public const int DragerManufacturerId = 0x0157;

        private EventHandler<DragerDevice> _onDataReceived;

        public event EventHandler<DragerDevice> OnDataReceived
        {
            add
            {
                if (_onDataReceived == null)
                    BluetoothAdapter.DefaultAdapter?.BluetoothLeScanner?.StartScan(this);
                _onDataReceived += value;
            }
            remove
            {
                _onDataReceived -= value;
                if (_onDataReceived == null)
                    BluetoothAdapter.DefaultAdapter?.BluetoothLeScanner?.StopScan(this);
            }
        }

        public override void OnScanResult(ScanCallbackType callbackType, ScanResult result)
        {
            var data = result.ScanRecord?.GetManufacturerSpecificData(DragerManufacturerId);
            if (data == null || data.Length < 2)
                return;

            _onDataReceived?.Invoke(this, new DragerDevice
            {
                Address = result.Device.Address,
                State = (DragerEventType)data[0],
                StateHex = data[0].ToString("X2"),
                Battery = data[1],
                Rssi = result.Rssi
            });
        }
    }
}
