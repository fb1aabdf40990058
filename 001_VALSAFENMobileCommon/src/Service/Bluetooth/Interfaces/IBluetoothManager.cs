/*
 * Starts and stops Bluetooth scanning, checks the connection, and reports radio state changes and
 * failures to start through events.
 */
using VALSAFEN.Mobile.Common.Enums;
using System;

namespace VALSAFEN.Mobile.Common.Service.Bluetooth.Interfaces
{
    public interface IBluetoothManager
    {
        event Action<BluetoothState> OnBluetoothStateChanged;
        event Action FailedToStart;

        void StartBluetoothScaning();
        void StopBluetoothScaning();
        void CheckBluetoothConnection();
        bool IsBeaconScanInProgress { get; }
    }
}
