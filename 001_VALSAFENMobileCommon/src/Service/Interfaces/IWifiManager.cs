/*
 * Declares Wi-Fi state and network data access. It has an enabled flag and a scanning flag, Start
 * and Stop, a WifiStateChanged event beside an OnWifiStateChanged method, and network data read
 * either synchronously or as a task.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IWifiManager
    {
        event EventHandler WifiStateChanged;

        bool IsWifiEnabled { get; }

        bool IsScanning { get; }

        void OnWifiStateChanged();

        NetworkDeviceData GetNetworkData();

        Task<NetworkDeviceData> GetNetworkDataAsync();

        void Start();

        void Stop();
    }
}
