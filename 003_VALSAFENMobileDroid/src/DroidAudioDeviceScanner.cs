using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;

namespace VALSAFEN.Mobile.Droid
{
    /// <summary>
    /// Lists the Bluetooth audio devices (address, name) on Android versions without
    /// AudioManager.GetDevices: the bonded devices of the adapter.
    /// </summary>
    public class DroidAudioDeviceScanner
    {
        public static DroidAudioDeviceScanner Instance { get; } = new DroidAudioDeviceScanner();

        public Task<Dictionary<string, string>> ScanAsync()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            var devices = adapter == null || !adapter.IsEnabled
                ? new Dictionary<string, string>()
                : adapter.BondedDevices.GroupBy(d => d.Address).ToDictionary(g => g.Key, g => g.First().Name);

            return Task.FromResult(devices);
        }
    }
}
