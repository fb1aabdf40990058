using System;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// BLE scan for beacons: while anyone listens, each iBeacon advertisement (UUID, major, minor) is
    /// reported as a BeaconData, with the battery level the beacon sends as Battery Service data.
    /// </summary>
    public class DroidBeaconScanCallbackHandler : ScanCallback, IBeaconScanCallbackHandler
    {
        /// <summary>
        /// Manufacturer id under which iBeacons advertise: type 0x02, length 0x15, UUID, major, minor, power.
        /// </summary>
        public const int IBeaconManufacturerId = 0x004C;

        private static readonly ParcelUuid _batteryService = ParcelUuid.FromString("0000180f-0000-1000-8000-00805f9b34fb");

        private EventHandler<BeaconData> _beaconFound;

        public event EventHandler<BeaconData> BeaconFound
        {
            add
            {
                if (_beaconFound == null)
                    BluetoothAdapter.DefaultAdapter?.BluetoothLeScanner?.StartScan(this);
                _beaconFound += value;
            }
            remove
            {
                _beaconFound -= value;
                if (_beaconFound == null)
                    BluetoothAdapter.DefaultAdapter?.BluetoothLeScanner?.StopScan(this);
            }
        }

        public override void OnScanResult(ScanCallbackType callbackType, ScanResult result)
        {
            var data = result.ScanRecord?.GetManufacturerSpecificData(IBeaconManufacturerId);
            if (data == null || data.Length < 22 || data[0] != 0x02 || data[1] != 0x15)
                return;

            var battery = result.ScanRecord.GetServiceData(_batteryService);
            _beaconFound?.Invoke(this, new BeaconData
            {
                Uuid = Guid.ParseExact(Convert.ToHexString(data, 2, 16), "N").ToString(),
                Major = data[18] << 8 | data[19],
                Minor = data[20] << 8 | data[21],
                Rssi = result.Rssi,
                Address = result.Device.Address,
                BatteryLevel = battery?.Length > 0 ? battery[0] : 0,
                UtcTime = DateTime.UtcNow
            });
        }
    }
}
