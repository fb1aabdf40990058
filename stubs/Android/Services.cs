// Stands in for the system services of Mono.Android (Android.Media, Android.Locations, Android.Hardware,
// Android.Telephony, Android.Bluetooth, Android.Net, Android.Provider, Android.Util) of a phone with
// GPS, Wi-Fi and Bluetooth on and nothing else around but what a test or the host puts there (hooks
// named on the services); what changes is told the way Android does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    public enum Stream
    {
        Alarm = 4,
        Notification = 5
    }

    [Flags]
    public enum VolumeNotificationFlags
    {
        None = 0
    }

    public enum GetDevicesTargets
    {
        Outputs = 2
    }

    public enum AudioDeviceType
    {
        BluetoothSco = 7,
        BluetoothA2dp = 8
    }

    public class AudioDeviceInfo : Java.Lang.Object
    {
        public AudioDeviceType Type { get; }

        public string Address { get; }

        public string ProductName { get; }
    }

    /// <summary>Stream volumes and speakerphone of the phone; no external audio device is connected.</summary>
    public class AudioManager : Java.Lang.Object
    {
        const int MaxVolume = 15;
        readonly Dictionary<Stream, int> _volumes = Enum.GetValues(typeof(Stream)).Cast<Stream>().ToDictionary(s => s, s => 8);

        public bool SpeakerphoneOn { get; set; }

        public int GetStreamVolume(Stream stream)
        {
            lock (_volumes) return _volumes[stream];
        }

        public int GetStreamMaxVolume(Stream stream) => MaxVolume;

        public void SetStreamVolume(Stream stream, int index, VolumeNotificationFlags flags)
        {
            lock (_volumes) _volumes[stream] = Math.Clamp(index, 0, MaxVolume);
        }

        public AudioDeviceInfo[] GetDevices(GetDevicesTargets flags) => new AudioDeviceInfo[0];
    }

    public class MediaPlayer : Java.Lang.Object
    {
        /// <summary>The stand-in plays no sound; a clip lasts this long unless looping.</summary>
        const int DurationMs = 1000;
        Timer _timer;

        public bool Looping { get; set; }

        public event EventHandler Completion;

        /// <summary>A player for the app's resource android.resource://package/type/name; null when the app has no such resource.</summary>
        public static MediaPlayer Create(Context context, Android.Net.Uri uri)
        {
            var path = uri.ToString().Split('/');
            // Only android.resource URIs naming an existing resource give a player here, unlike
            // Android, whose Create also opens file and content URIs.
            return path.Length == 5 && context.Resources.GetIdentifier(path[4], path[3], path[2]) != 0 ? new MediaPlayer() : null;
        }

        /// <summary>
        /// The stream type is ignored.
        /// </summary>
        public void SetAudioStreamType(Stream streamType) { }

        public void Start()
        {
            if (!Looping)
                _timer = new Timer(_ => Os.RunOnMain(() => Completion?.Invoke(this, EventArgs.Empty)), null, DurationMs, Timeout.Infinite);
        }

        public void Stop() => _timer?.Dispose();

        /// <summary>
        /// The player still takes calls after Release, unlike Android, where a released MediaPlayer
        /// throws IllegalStateException.
        /// </summary>
        public void Release() => Stop();
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) => Provider = provider;

        public string Provider { get; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public float Accuracy { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
    }

    /// <summary>
    /// Providers on/off (PROVIDERS_CHANGED is broadcast on a change) and listeners; the position set
    /// as on Android's test provider is the fix an enabled provider's listeners get when they register
    /// and when it changes.
    /// </summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";

        readonly Dictionary<string, bool> _enabled = new Dictionary<string, bool> { [GpsProvider] = true };
        readonly Dictionary<string, Location> _locations = new Dictionary<string, Location>();
        readonly List<(string Provider, ILocationListener Listener)> _listeners = new List<(string, ILocationListener)>();

        public bool IsProviderEnabled(string provider)
        {
            lock (_enabled) return _enabled.TryGetValue(provider, out var on) && on;
        }

        public Location GetLastKnownLocation(string provider)
        {
            lock (_locations) return _locations.TryGetValue(provider, out var location) ? location : null;
        }

        /// <summary>
        /// The minimum time and distance are ignored, so every SetTestProviderLocation reaches the
        /// listeners; no location permission is checked, unlike Android, which throws
        /// SecurityException without it.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            lock (_listeners) _listeners.Add((provider, listener));
            report(provider, new[] { listener });
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (_listeners) _listeners.RemoveAll(l => l.Listener == listener);
        }

        ILocationListener[] listeners(string provider)
        {
            lock (_listeners) return _listeners.Where(l => l.Provider == provider).Select(l => l.Listener).ToArray();
        }

        void report(string provider, ILocationListener[] to)
        {
            var location = GetLastKnownLocation(provider);
            if (location != null && IsProviderEnabled(provider))
                Os.RunOnMain(() => Array.ForEach(to, l => l.OnLocationChanged(location)));
        }

        /// <summary>Switches a provider on or off, as the user does in the quick settings.</summary>
        public void SetTestProviderEnabled(string provider, bool enabled)
        {
            lock (_enabled)
            {
                if (IsProviderEnabled(provider) == enabled)
                    return;
                _enabled[provider] = enabled;
            }
            Os.RunOnMain(() =>
            {
                foreach (var l in listeners(provider))
                {
                    if (enabled)
                        l.OnProviderEnabled(provider);
                    else
                        l.OnProviderDisabled(provider);
                }
            });
            Application.Context.SendBroadcast(new Intent(ProvidersChangedAction));
        }

        /// <summary>Where the phone is now, as the provider finds it.</summary>
        public void SetTestProviderLocation(string provider, Location location)
        {
            lock (_locations) _locations[provider] = location;
            report(provider, listeners(provider));
        }
    }
}

namespace Android.Hardware
{
    public enum SensorType
    {
        Accelerometer = 1
    }

    public enum SensorDelay
    {
        Normal = 3
    }

    public enum SensorStatus
    {
        AccuracyHigh = 3
    }

    public class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type) => Type = type;

        public SensorType Type { get; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, float[] values)
        {
            Sensor = sensor;
            Values = values;
        }

        public Sensor Sensor { get; }

        public IList<float> Values { get; }
    }

    public interface ISensorEventListener
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    /// <summary>
    /// The accelerometer: the acceleration the phone is under in m/s² (lying still: gravity on Z),
    /// reported on the main thread to each listener when it registers and whenever it changes.
    /// </summary>
    public class SensorManager : Java.Lang.Object
    {
        public const float StandardGravity = 9.80665f;

        readonly Sensor _accelerometer = new Sensor(SensorType.Accelerometer);
        readonly List<ISensorEventListener> _listeners = new List<ISensorEventListener>();
        float[] _acceleration = { 0, 0, StandardGravity };

        public Sensor GetDefaultSensor(SensorType type) => type == SensorType.Accelerometer ? _accelerometer : null;

        /// <summary>
        /// The sampling period is ignored: events come only on registration and on SetAcceleration,
        /// unlike Android, which keeps sending readings at the requested rate.
        /// </summary>
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriod)
        {
            lock (_listeners)
            {
                if (!_listeners.Contains(listener))
                    _listeners.Add(listener);
            }
            report(new[] { listener });
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
            lock (_listeners) _listeners.Remove(listener);
        }

        void report(ISensorEventListener[] to)
        {
            var values = _acceleration;
            Os.RunOnMain(() => Array.ForEach(to, l => l.OnSensorChanged(new SensorEvent(_accelerometer, values.ToArray()))));
        }

        /// <summary>The phone is laid still or moved: the acceleration it is under now.</summary>
        public void SetAcceleration(float x, float y, float z)
        {
            _acceleration = new[] { x, y, z };
            lock (_listeners) report(_listeners.ToArray());
        }
    }
}

namespace Android.Telephony
{
    public enum CallState
    {
        Idle = 0,
        Ringing = 1,
        Offhook = 2
    }

    public enum PhoneState
    {
        InService = 0,
        OutOfService = 1
    }

    [Flags]
    public enum PhoneStateListenerFlags
    {
        None = 0,
        ServiceState = 1,
        SignalStrengths = 256,
        CallState = 32
    }

    public class ServiceState : Java.Lang.Object
    {
        public PhoneState State { get; set; } = PhoneState.InService;
    }

    public class SignalStrength : Java.Lang.Object
    {
        public bool IsGsm => true;

        public int GsmSignalStrength => 20;
    }

    public class PhoneStateListener : Java.Lang.Object
    {
        public virtual void OnServiceStateChanged(ServiceState serviceState) { }

        public virtual void OnSignalStrengthsChanged(SignalStrength signalStrength) { }

        public virtual void OnCallStateChanged(CallState state, string phoneNumber) { }
    }

    /// <summary>Call, service and signal state of the phone; listeners hear the current state at once and each call.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        readonly List<(PhoneStateListener Listener, PhoneStateListenerFlags Events)> _listeners = new List<(PhoneStateListener, PhoneStateListenerFlags)>();
        CallState _callState = CallState.Idle;
        string _number = string.Empty;

        public string Line1Number => "+4915112345678";

        public void Listen(PhoneStateListener listener, PhoneStateListenerFlags events)
        {
            lock (_listeners)
            {
                _listeners.RemoveAll(l => l.Listener == listener);
                if (events != PhoneStateListenerFlags.None)
                    _listeners.Add((listener, events));
            }
            Os.RunOnMain(() => notify(listener, events));
        }

        void notify(PhoneStateListener listener, PhoneStateListenerFlags events)
        {
            if (events.HasFlag(PhoneStateListenerFlags.ServiceState))
                listener.OnServiceStateChanged(new ServiceState());
            if (events.HasFlag(PhoneStateListenerFlags.SignalStrengths))
                listener.OnSignalStrengthsChanged(new SignalStrength());
            if (events.HasFlag(PhoneStateListenerFlags.CallState))
                listener.OnCallStateChanged(_callState, _number);
        }

        /// <summary>The dialer places the call: the phone goes off hook.</summary>
        internal void Dial(string number) => setCallState(CallState.Offhook, number ?? string.Empty);

        /// <summary>The call in progress ends (the other side hangs up): the phone is idle again.</summary>
        public void EndCall() => setCallState(CallState.Idle, _number);

        void setCallState(CallState state, string number)
        {
            _callState = state;
            _number = number;
            (PhoneStateListener, PhoneStateListenerFlags)[] listeners;
            lock (_listeners) listeners = _listeners.Where(l => l.Events.HasFlag(PhoneStateListenerFlags.CallState)).ToArray();
            Os.RunOnMain(() =>
            {
                foreach (var (listener, _) in listeners)
                    notify(listener, PhoneStateListenerFlags.CallState);
            });
        }
    }
}

namespace Android.Bluetooth
{
    public enum State
    {
        Off = 10,
        On = 12
    }

    public partial class BluetoothDevice : Java.Lang.Object
    {
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        internal BluetoothDevice(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Address { get; }

        public string Name { get; }

        public override string ToString() => Address;
    }

    public static class BluetoothHeadset
    {
        public const string ActionConnectionStateChanged = "android.bluetooth.headset.profile.action.CONNECTION_STATE_CHANGED";
        public const string ExtraState = "android.bluetooth.profile.extra.STATE";
        public const string ExtraPreviousState = "android.bluetooth.profile.extra.PREVIOUS_STATE";
    }

    /// <summary>The phone's Bluetooth radio: on, discovering when asked, nothing paired; the devices in range advertise.</summary>
    public partial class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";

        readonly Dictionary<string, Android.Bluetooth.LE.ScanResult> _inRange = new Dictionary<string, Android.Bluetooth.LE.ScanResult>();

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public bool IsEnabled => true;

        public bool IsDiscovering { get; private set; }

        public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner { get; } = new Android.Bluetooth.LE.BluetoothLeScanner();

        public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice>();

        /// <summary>
        /// Discovery never ends by itself and nothing is broadcast, unlike Android, which
        /// broadcasts the start and finish of discovery and ends it after a while.
        /// </summary>
        public bool StartDiscovery()
        {
            IsDiscovering = true;
            return true;
        }

        public bool CancelDiscovery()
        {
            if (!IsDiscovering)
                return false;
            IsDiscovering = false;
            return true;
        }

        /// <summary>
        /// A device comes in range, sending these advertisement bytes (AD structures, scan response
        /// included) at this signal strength; null bytes take it out of range.
        /// </summary>
        public void SetDeviceInRange(string address, byte[] advertisement, int rssi)
        {
            lock (_inRange)
            {
                if (advertisement == null)
                    _inRange.Remove(address);
                else
                    _inRange[address] = new Android.Bluetooth.LE.ScanResult(address, advertisement, rssi);
            }

            if (advertisement == null)
                OutOfRange(address);
        }

        internal Android.Bluetooth.LE.ScanResult[] InRange()
        {
            lock (_inRange) return _inRange.Values.ToArray();
        }
    }
}

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType
    {
        AllMatches = 1
    }

    /// <summary>An advertisement as Android parses it: local name, manufacturer data by company id, service data by UUID.</summary>
    public class ScanRecord : Java.Lang.Object
    {
        readonly Dictionary<int, byte[]> _manufacturerData = new Dictionary<int, byte[]>();
        readonly Dictionary<string, byte[]> _serviceData = new Dictionary<string, byte[]>();

        internal ScanRecord(byte[] bytes)
        {
            // Only the name, 16-bit UUID service data and manufacturer data are read, unlike
            // Android, which also parses 32- and 128-bit service data and the service UUID lists.
            for (var i = 0; i + 1 < bytes.Length && bytes[i] > 0; i += bytes[i] + 1)
            {
                var data = bytes.Skip(i + 2).Take(bytes[i] - 1).ToArray();
                switch (bytes[i + 1])
                {
                    case 0x08:
                    case 0x09:
                        DeviceName = System.Text.Encoding.UTF8.GetString(data);
                        break;
                    case 0x16:
                        _serviceData[$"0000{data[1]:x2}{data[0]:x2}-0000-1000-8000-00805f9b34fb"] = data.Skip(2).ToArray();
                        break;
                    case 0xFF:
                        _manufacturerData[data[0] | data[1] << 8] = data.Skip(2).ToArray();
                        break;
                }
            }
        }

        public string DeviceName { get; }

        public byte[] GetManufacturerSpecificData(int manufacturerId) => _manufacturerData.TryGetValue(manufacturerId, out var d) ? d : null;

        public byte[] GetServiceData(Android.OS.ParcelUuid serviceDataUuid) => _serviceData.TryGetValue(serviceDataUuid.ToString(), out var d) ? d : null;
    }

    public class ScanResult : Java.Lang.Object
    {
        internal ScanResult(string address, byte[] advertisement, int rssi)
        {
            ScanRecord = new ScanRecord(advertisement);
            Device = new BluetoothDevice(address, ScanRecord.DeviceName);
            Rssi = rssi;
        }

        public BluetoothDevice Device { get; }

        public int Rssi { get; }

        public ScanRecord ScanRecord { get; }
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result) { }
    }

    /// <summary>BLE scans: each running scan hears every device in range about once a second, on the main thread.</summary>
    public class BluetoothLeScanner : Java.Lang.Object
    {
        const int AdvertisingIntervalMs = 1000;
        readonly List<ScanCallback> _callbacks = new List<ScanCallback>();
        Timer _timer;

        /// <summary>
        /// Starting a callback that already scans is silently ignored, unlike Android, which
        /// reports SCAN_FAILED_ALREADY_STARTED to the callback.
        /// </summary>
        public void StartScan(ScanCallback callback)
        {
            lock (_callbacks)
            {
                if (!_callbacks.Contains(callback))
                    _callbacks.Add(callback);
                _timer ??= new Timer(_ => Os.RunOnMain(advertise), null, 0, AdvertisingIntervalMs);
            }
        }

        public void StopScan(ScanCallback callback)
        {
            lock (_callbacks)
            {
                _callbacks.Remove(callback);
                if (_callbacks.Count > 0)
                    return;
                _timer?.Dispose();
                _timer = null;
            }
        }

        void advertise()
        {
            ScanCallback[] callbacks;
            lock (_callbacks) callbacks = _callbacks.ToArray();
            foreach (var result in BluetoothAdapter.DefaultAdapter.InRange())
                foreach (var callback in callbacks)
                    callback.OnScanResult(ScanCallbackType.AllMatches, result);
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _value;

        Uri(string value) => _value = value;

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>
        /// The part after the first colon is returned as it stands, unlike Android, which decodes
        /// its percent escapes.
        /// </summary>
        public string SchemeSpecificPart => _value.Contains(':') ? _value.Substring(_value.IndexOf(':') + 1) : _value;

        public override string ToString() => _value;
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        public string SSID => "\"Office\"";

        public string BSSID => "a4:2b:b0:11:22:33";

        public int Rssi => -55;
    }

    /// <summary>Wi-Fi, on and connected to one access point.</summary>
    public class WifiManager : Java.Lang.Object
    {
        public const string WifiStateChangedAction = "android.net.wifi.WIFI_STATE_CHANGED";

        public bool IsWifiEnabled => true;

        public WifiInfo ConnectionInfo { get; } = new WifiInfo();
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionManageOverlayPermission = "android.settings.action.MANAGE_OVERLAY_PERMISSION";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";

        public static bool CanDrawOverlays(Context context)
        {
            return Os.IsGranted(Android.Manifest.Permission.SystemAlertWindow);
        }

        public static class System
        {
            public const string ScreenBrightness = "screen_brightness";

            /// <summary>The app never opens the write-settings screen, so the user never allowed it.</summary>
            public static bool CanWrite(Context context) => false;

            /// <summary>
            /// Every setting reads as the given default, screen brightness included, unlike
            /// Android, which returns the stored value when there is one.
            /// </summary>
            public static int GetInt(ContentResolver resolver, string name, int def) => def;

            /// <summary>
            /// Nothing is stored.
            /// </summary>
            public static bool PutInt(ContentResolver resolver, string name, int value) => false;
        }

        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>ANDROID_ID is made once for the phone, which keeps it.</summary>
            public static string GetString(ContentResolver resolver, string name) =>
                name == AndroidId ? Os.Kept(AndroidId, () => Guid.NewGuid().ToString("N").Substring(0, 16)) : null;
        }
    }
}

namespace Android.Util
{
    /// <summary>Logcat: written to standard error (standard output is the screen's).</summary>
    public static class Log
    {
        /// <summary>
        /// Every call returns 0, unlike Android, whose Log methods return the number of bytes
        /// written.
        /// </summary>
        static int write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            return 0;
        }

        public static int Error(string tag, string msg) => write("E", tag, msg);

        public static int Warn(string tag, string msg) => write("W", tag, msg);

        public static int Info(string tag, string msg) => write("I", tag, msg);

        public static int Debug(string tag, string msg) => write("D", tag, msg);

        public static int Verbose(string tag, string msg) => write("V", tag, msg);
    }

    /// <summary>The stand-in phone's screen: 1080 x 2400 px at 420 dpi.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        internal static DisplayMetrics Device { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 2400, Density = 2.625f };

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }
    }

    public interface IAttributeSet
    {
    }
}
