/*
 * Scans for, connects and disconnects one Bluetooth LE button. It reports scan start and stop,
 * discovered buttons, clicks with an int argument, and connection changes through events.
 * IsClickEnabled can be set, and SendCallback returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IBluetoothButtonManager2
    {
        event EventHandler OnScanningStarted;
        event EventHandler OnScanningStopped;

        event EventHandler<List<BleButton>> OnDeviceDiscovered;
        event EventHandler<int> OnButtonClicked;
        event EventHandler<BleButton> OnConnected;
        event EventHandler<BleButton> OnDisconected;        

        bool IsScanning { get; }
        bool IsButtonConnected { get; }
        bool IsClickEnabled { get; set; }
        BleButton ConnectedButton { get; }

        void StartScanning();
        void StopScanning();
        void Connect(BleButton button);
        void Disconnect();

        Task<bool> SendCallback();
      }
}
