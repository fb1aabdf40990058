/*
 * Reports whether Wi-Fi is on and which access point the device is connected to, and raises
 * WifiStateChanged when the system broadcasts that Wi-Fi was switched on or off. Start registers
 * this object as a receiver on the application context, and Stop unregisters it. IsScanning turns
 * repeated Start or Stop calls into no-ops, so the receiver is registered at most once.
 * GetNetworkData reads fresh connection info on every call.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Wi-Fi state and the connected access point; between Start and Stop, Wi-Fi on/off
    /// broadcasts raise WifiStateChanged.
    /// </summary>
    public class DroidWifiManager : BroadcastReceiver, IWifiManager
    {
        private static WifiManager wifiManager => (WifiManager)Application.Context.GetSystemService(Context.WifiService);

        public event EventHandler WifiStateChanged;

        public bool IsWifiEnabled => wifiManager.IsWifiEnabled;

        public bool IsScanning { get; private set; }

        public void OnWifiStateChanged() => WifiStateChanged?.Invoke(this, EventArgs.Empty);

        public override void OnReceive(Context context, Intent intent) => OnWifiStateChanged();

        /// <summary>
        /// Null while not connected to an access point.
        /// </summary>
        public NetworkDeviceData GetNetworkData()
        {
            var info = wifiManager.ConnectionInfo;
            // A null BSSID, or one equal to this fixed address, counts as not connected, the same
            // as Wi-Fi being off.
            if (!IsWifiEnabled || info == null || info.BSSID == null || info.BSSID == "02:00:00:00:00:00")
                return null;

            // Android quotes the SSID of a UTF-8 network name; Trim strips those quotes, so
            // "\"Office\"" becomes Office.
            return new NetworkDeviceData
            {
                Ssid = info.SSID?.Trim('"'),
                Bssid = info.BSSID,
                SignalStrength = info.Rssi,
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
        }

        public Task<NetworkDeviceData> GetNetworkDataAsync() => Task.Run(GetNetworkData);

        public void Start()
        {
            if (IsScanning)
                return;
            IsScanning = true;
            Application.Context.RegisterReceiver(this, new IntentFilter(WifiManager.WifiStateChangedAction));
        }

        public void Stop()
        {
            if (!IsScanning)
                return;
            IsScanning = false;
            Application.Context.UnregisterReceiver(this);
        }
    }
}
