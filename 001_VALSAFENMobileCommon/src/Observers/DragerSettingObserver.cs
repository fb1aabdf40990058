/*
 * Forwards Drager devices seen by the scan callback handler to OnDeviceFound between Run and Stop,
 * but only those received with a strong signal.
 */
using System;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class DragerSettingObserver : IDragerSettingObserver
    {
        public event EventHandler<DragerDevice> OnDeviceFound;

        readonly IDragerScanCallbackHandler _dragerScanCallbackHandler;

        public DragerSettingObserver(IDragerScanCallbackHandler dragerScanCallbackHandler)
        {
            _dragerScanCallbackHandler = dragerScanCallbackHandler;
        }

        private void onDeviceFound(object sender, DragerDevice e)
        {
            // The magnitude must be below 50: an Rssi of -42 passes, while -63 and exactly -50 do
            // not.
            if (Math.Abs(e.Rssi) < 50)
            {
                OnDeviceFound?.Invoke(this, e);
            }
        }

        public void Run()
        {
            _dragerScanCallbackHandler.OnDataReceived += onDeviceFound;
        }

        public void Stop()
        {
            _dragerScanCallbackHandler.OnDataReceived -= onDeviceFound;
        }
    }
}
