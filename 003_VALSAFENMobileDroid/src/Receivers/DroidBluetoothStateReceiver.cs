/*
 * Turns Bluetooth adapter state broadcasts into an event on one shared instance, forwarding only
 * the settled on and off states.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using VALSAFEN.Mobile.Common.Service;
using System;
using XLabs;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    /// <summary>
    /// Disabled in the manifest entry, so broadcasts arrive only where code registers it.
    /// </summary>
    [BroadcastReceiver(Enabled = false)]
    [IntentFilter(new[] { BluetoothAdapter.ActionStateChanged })]
    public class DroidBluetoothStateReceiver : BroadcastReceiver
    {
        public static DroidBluetoothStateReceiver Instance { get; } = new DroidBluetoothStateReceiver();

        public event EventHandler<EventArgs<State>> OnBluetoothStateChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            // -1 marks a missing extra, and such intents are ignored.
            var stateValue = intent.GetIntExtra(BluetoothAdapter.ExtraState, -1);
            if (stateValue != -1)
            {
                var state = (State)stateValue;
                // Transitional states such as turning on or off are dropped, so subscribers see
                // one event per completed change.
                if (state == State.On || state == State.Off)
                {
                    OnBluetoothStateChanged?.Invoke(this, new EventArgs<State>(state));
                }
            }
        }
    }
}
