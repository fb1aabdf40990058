/*
 * Watches wired headset plugs and Bluetooth headset connection changes and reports them as events.
 * A wired plug raises OnHeadsetStateChanged with a bool. A Bluetooth change waits 500 ms, then
 * CheckOutputs lists the current Bluetooth audio outputs and raises OnBluetoothDeviceStateChanged
 * with the device and that list. getOutputs also adds every device it sees to _prevDevices, which
 * keeps the names of devices no longer present. AudioDeviceCheck reports one present device,
 * preferring configured headsets, then car systems, then any output.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Telephony;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking;
using static VALSAFEN.Mobile.Common.Statemachine.StateMachine;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Droid.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using XLabs;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    /// <summary>
    /// Carries the changed device and the outputs found at that moment; AudioDevices is null when
    /// raised by AudioDeviceCheck.
    /// </summary>
    public class AudioDeviceDataEventArgs : EventArgs
    {
        public AudioDeviceData Device { get; }

        public Dictionary<string, string> AudioDevices { get; }

        public AudioDeviceDataEventArgs(AudioDeviceData device, Dictionary<string, string> audioDevices)
        {
            Device = device;
            AudioDevices = audioDevices;
        }
    }

    [BroadcastReceiver(Enabled = false)]
    [IntentFilter(new[]
    {
        Intent.ActionHeadsetPlug,
        BluetoothHeadset.ActionConnectionStateChanged
    })]
    public class DroidHeadsetStateReceiver : BroadcastReceiver, IBluetoothDeviceStateChangedCallback, IAudioDeviceChecker
    {
        // Default for a plug intent without the state extra; it matches neither 0 nor 1, so
        // isConnected stays false.
        private const int DisconnectedState = -1;

        // Address-to-name map of every Bluetooth output seen so far; entries are only added, never
        // removed, so a device that has just disconnected can still be named.
        private Dictionary<string, string> _prevDevices = new Dictionary<string, string>();

        public static DroidHeadsetStateReceiver Instance { get; } = new DroidHeadsetStateReceiver();

        // Values follow the Bluetooth profile states 0 to 3 and are cast straight from the
        // intent's int extras.
        public enum WirelessState
        {
            Disconnected,
            Connecting,
            Connected,
            Disconnecting
        }

        public event EventHandler<bool> OnHeadsetStateChanged;

        public event EventHandler<AudioDeviceDataEventArgs> OnBluetoothDeviceStateChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            int wiredState = DisconnectedState;
            WirelessState curState = WirelessState.Disconnected;
            WirelessState prevState = WirelessState.Disconnected;
            string device = string.Empty;

            switch (intent.Action)
            {
                case Intent.ActionHeadsetPlug:
                    wiredState = intent.GetIntExtra("state", DisconnectedState);
                    break;
                case BluetoothHeadset.ActionConnectionStateChanged:
                    // A missing extra defaults to 0, which is Disconnected.
                    curState = (WirelessState)intent.GetIntExtra(BluetoothHeadset.ExtraState, 0);
                    prevState = (WirelessState)intent.GetIntExtra(BluetoothHeadset.ExtraPreviousState, 0);
                    // A BluetoothDevice's string form is its hardware address, the same key
                    // getOutputs uses for outputs.
                    device = intent.Extras.Get(BluetoothDevice.ExtraDevice).ToString();
                    break;
            }

            // A fresh connect attempt is skipped, and the later Connected broadcast does the
            // report; for a wired plug both states stay Disconnected, so this never returns early.
            if (curState == WirelessState.Connecting && prevState == WirelessState.Disconnected)
            {
                return;
            }

            bool isConnected = false;
            if (intent.Action == Intent.ActionHeadsetPlug)
            {
                // Any value other than 0 or 1 leaves isConnected false.
                switch (wiredState)
                {
                    case 0:
                        isConnected = false;
                        break;
                    case 1:
                        isConnected = true;
                        break;
                }

                // Only a plug or unplug tells the wired state; a Bluetooth headset goes below.
                OnHeadsetStateChanged?.Invoke(this, isConnected);
            }

            Lo.Error("SCO1", $"OnReceive 1");
            if (intent.Action == BluetoothHeadset.ActionConnectionStateChanged)
            {
                // Outputs are read 500 ms later instead of at once, and OnReceive returns without
                // waiting for them.
                Task.Delay(500).GetAwaiter().OnCompleted(() =>
                {
                    CheckOutputs(device, curState);
                });
            }
            Lo.Error("SCO1", $"OnReceive 2");
        }

        // State is Enabled only for Connected; every other state reports Disabled.
        public async void CheckOutputs(string device, WirelessState state)
        {
            var outputs = await getOutputs();

            var data = new AudioDeviceData();

            // A device still among the outputs is reported with its current name; getOutputs has
            // just added it to _prevDevices, so the inner check holds. A headset that has just
            // disconnected is missing from outputs and takes its name from _prevDevices, or an
            // empty name if it was never seen.
            if (device != null && outputs.ContainsKey(device))
            {
                if (_prevDevices.ContainsKey(device))
                {
                    data = new AudioDeviceData
                    {
                        Id = device,
                        Name = outputs[device],
                        State = state == WirelessState.Connected ? AudioDeviceState.Enabled : AudioDeviceState.Disabled
                    };
                }
            }
            else
            {
                var deviceName = string.Empty;
                if (!string.IsNullOrEmpty(device) && _prevDevices.ContainsKey(device))
                {
                    deviceName = _prevDevices[device];
                }

                data = new AudioDeviceData
                {
                    Id = device,
                    Name = deviceName,
                    State = state == WirelessState.Connected ? AudioDeviceState.Enabled : AudioDeviceState.Disabled
                };
            }

            OnBluetoothDeviceStateChanged?.Invoke(this,
                new AudioDeviceDataEventArgs(data, outputs));
        }

        private async Task<Dictionary<string, string>> getOutputs()
        {
            // AudioManager.GetDevices exists from API level 23; older versions use the scanner
            // instead.
            if ((int)Build.VERSION.SdkInt > 22)
            {

                // Keeps only A2DP and SCO Bluetooth outputs, keyed by address with the product
                // name as value.
                var localOutputs = ((AudioManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.AudioService)).GetDevices(GetDevicesTargets.Outputs).
                    Where(x => x.Type == Android.Media.AudioDeviceType.BluetoothA2dp || x.Type == Android.Media.AudioDeviceType.BluetoothSco).
                    Select(x => new KeyValuePair<string, string>(x.Address, x.ProductName));

                var outputs = new Dictionary<string, string>();

                foreach (var res in localOutputs)
                {
                    // TryAdd keeps the first entry when an address is listed twice, for example
                    // once as A2DP and once as SCO.
                    outputs.TryAdd(res.Key, res.Value);
                    _prevDevices.TryAdd(res.Key, res.Value);
                }

                Lo.Error("SCO1", "D: " + (String.Join("; ", outputs)));

                return outputs;
            }
            else
            {
                // The scanner's result is returned as it is; only _prevDevices is updated from it.
                var data = await DroidAudioDeviceScanner.Instance.ScanAsync();

                foreach (var res in data)
                {
                    _prevDevices.TryAdd(res.Key, res.Value);
                }

                return data;
            }
        }

        // Reports one present device as Enabled, or nothing if no output is found.
        public async void AudioDeviceCheck()
        {
            var devices = await getOutputs();

            var carSystemIds = Config.Application.CarSystemNames.Keys;
            var headsetIds = Config.Application.HeadsetNames.Keys;

            var foundIds = devices.Keys;

            // Intersect keeps the order of foundIds, so when several configured headsets are
            // present the last one found wins.
            var device = foundIds.
                Intersect(headsetIds).LastOrDefault();

            var carDevice = foundIds.
                Intersect(carSystemIds).LastOrDefault();

            AudioDeviceData args = null;

            if (device != null)
            {
                // The reported name comes from the configuration, not from the device's product
                // name.
                var deviceName = Config.Application.HeadsetNames[device];

                args = new AudioDeviceData
                {
                    Id = device,
                    Name = deviceName,
                    State = AudioDeviceState.Enabled
                };
            }
            else if (carDevice != null)
            {
                var deviceName = Config.Application.CarSystemNames[carDevice];

                args = new AudioDeviceData
                {
                    Id = carDevice,
                    Name = deviceName,
                    State = AudioDeviceState.Enabled
                };
            }
            else if (devices != null && devices.Any())
            {
                // With no configured match, the last enumerated output is reported.
                var lastDevice = devices.Last();

                args = new AudioDeviceData
                {
                    Id = lastDevice.Key,
                    Name = lastDevice.Value,
                    State = AudioDeviceState.Enabled
                };
            }

            // When no output exists nothing is raised, so this method never reports a Disabled
            // device.
            if (args != null)
                OnBluetoothDeviceStateChanged?.Invoke(this,
                new AudioDeviceDataEventArgs(args, null));
        }
    }
}
