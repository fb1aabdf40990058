/*
 * Tracks whether Bluetooth is on and runs the beacon scan through the adapter's classic discovery.
 * The constructor subscribes to the state receiver, and every on/off change is passed on as a
 * BluetoothState. The requested-scan flag lives across state changes: a scan asked for while
 * Bluetooth is off fails but stays requested, and it is started again when Bluetooth turns on,
 * until StopBluetoothScaning clears the flag.
 */
using System;
using Android.Bluetooth;
using Android.Content;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Bluetooth.Interfaces;
using VALSAFEN.Mobile.Droid.Receivers;
using XLabs;
using Application = Android.App.Application;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Bluetooth on/off (from DroidBluetoothStateReceiver) and the beacon scan on the adapter's
    /// discovery; a scan asked for while Bluetooth is off fails to start and resumes when it comes on.
    /// </summary>
    public class DroidBluetoothManager : IBluetoothManager
    {
        /// <summary>
        /// This is set by StartBluetoothScaning and cleared only by StopBluetoothScaning. A failed
        /// start leaves it set.
        /// </summary>
        private bool _isScanRequested;

        public DroidBluetoothManager()
        {
            Application.Context.RegisterReceiver(DroidBluetoothStateReceiver.Instance, new IntentFilter(BluetoothAdapter.ActionStateChanged));
            DroidBluetoothStateReceiver.Instance.OnBluetoothStateChanged += onBluetoothStateChanged;
        }

        public event Action<BluetoothState> OnBluetoothStateChanged;

        public event Action FailedToStart;

        private static BluetoothAdapter adapter => BluetoothAdapter.DefaultAdapter;

        public bool IsBeaconScanInProgress => adapter != null && adapter.IsDiscovering;

        private void onBluetoothStateChanged(object sender, EventArgs<State> e)
        {
            // Any state other than On, including the turning-on and turning-off states, is
            // reported as Off.
            var state = e.Value == State.On ? BluetoothState.On : BluetoothState.Off;
            OnBluetoothStateChanged?.Invoke(state);
            if (state == BluetoothState.On && _isScanRequested)
                StartBluetoothScaning();
        }

        public void StartBluetoothScaning()
        {
            _isScanRequested = true;
            // StartDiscovery returns false when the adapter cannot start, for example while
            // Bluetooth is off. A device with no adapter also raises FailedToStart.
            if (adapter == null || !adapter.StartDiscovery())
                FailedToStart?.Invoke();
        }

        public void StopBluetoothScaning()
        {
            _isScanRequested = false;
            adapter?.CancelDiscovery();
        }

        public void CheckBluetoothConnection()
        {
            // This pushes the current state to subscribers on demand rather than returning it. No
            // adapter reads as Off.
            OnBluetoothStateChanged?.Invoke(adapter != null && adapter.IsEnabled ? BluetoothState.On : BluetoothState.Off);
        }
    }
}
