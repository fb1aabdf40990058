// Stands in for the system services of Mono.Android (Android.Media, Android.Locations,
// Android.Telephony, Android.Bluetooth, Android.Net, Android.Provider, Android.Util): each keeps the
// phone's state and tells the app about changes the way Android does (broadcasts, listeners).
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
        VoiceCall = 0,
        System = 1,
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5
    }

    [Flags]
    public enum VolumeNotificationFlags
    {
        None = 0,
        ShowUi = 1
    }

    public enum GetDevicesTargets
    {
        Inputs = 1,
        Outputs = 2,
        All = 3
    }

    public enum AudioDeviceType
    {
        BuiltinEarpiece = 1,
        BuiltinSpeaker = 2,
        WiredHeadset = 3,
        BluetoothSco = 7,
        BluetoothA2dp = 8
    }

    public class AudioDeviceInfo : Java.Lang.Object
    {
        public AudioDeviceInfo(AudioDeviceType type, string address, string productName)
        {
            Type = type;
            Address = address;
            ProductName = productName;
        }

        public AudioDeviceType Type { get; }

        public string Address { get; }

        public string ProductName { get; }

        public bool IsSink => true;
    }

    /// <summary>Stream volumes, speakerphone and the connected output devices of the phone.</summary>
    public class AudioManager : Java.Lang.Object
    {
        const int MaxVolume = 15;
        readonly Dictionary<Stream, int> _volumes = Enum.GetValues(typeof(Stream)).Cast<Stream>().ToDictionary(s => s, s => 8);
        readonly List<AudioDeviceInfo> _outputs = new List<AudioDeviceInfo>
        {
            new AudioDeviceInfo(AudioDeviceType.BuiltinEarpiece, "", "Pixel 6"),
            new AudioDeviceInfo(AudioDeviceType.BuiltinSpeaker, "", "Pixel 6")
        };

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

        public AudioDeviceInfo[] GetDevices(GetDevicesTargets flags)
        {
            lock (_outputs) return flags == GetDevicesTargets.Inputs ? new AudioDeviceInfo[0] : _outputs.ToArray();
        }

        /// <summary>A device is plugged in or paired: it becomes an output and Android broadcasts it.</summary>
        internal void Connect(AudioDeviceInfo device, bool connected)
        {
            lock (_outputs)
            {
                _outputs.RemoveAll(d => d.Type == device.Type && d.Address == device.Address);
                if (connected)
                    _outputs.Add(device);
            }
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        Timer _timer;

        /// <summary>The stand-in plays no sound; a clip lasts this long unless looping.</summary>
        public int Duration { get; private set; } = 1000;

        public bool Looping { get; set; }

        public bool IsPlaying { get; private set; }

        public object Source { get; private set; }

        public event EventHandler Completion;

        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { Source = resid };

        public static MediaPlayer Create(Context context, Android.Net.Uri uri) => new MediaPlayer { Source = uri };

        public void SetAudioStreamType(Stream streamType) { }

        public void Start()
        {
            IsPlaying = true;
            if (!Looping)
                _timer = new Timer(_ => { IsPlaying = false; Os.RunOnMain(() => Completion?.Invoke(this, EventArgs.Empty)); }, null, Duration, Timeout.Infinite);
        }

        public void Stop()
        {
            _timer?.Dispose();
            IsPlaying = false;
        }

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

        public long Time { get; set; } = Java.Lang.JavaSystem.CurrentTimeMillis();
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
    }

    /// <summary>Providers on/off (PROVIDERS_CHANGED is broadcast on a change), fixes and listeners.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";

        readonly Dictionary<string, bool> _enabled = new Dictionary<string, bool> { [GpsProvider] = true, [NetworkProvider] = true };
        readonly Dictionary<string, Location> _last = new Dictionary<string, Location>();
        readonly List<(string Provider, ILocationListener Listener)> _listeners = new List<(string, ILocationListener)>();

        public bool IsProviderEnabled(string provider)
        {
            lock (_enabled) return _enabled.TryGetValue(provider, out var on) && on;
        }

        public Location GetLastKnownLocation(string provider)
        {
            lock (_last) return _last.TryGetValue(provider, out var l) ? l : null;
        }

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            lock (_listeners) _listeners.Add((provider, listener));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (_listeners) _listeners.RemoveAll(l => l.Listener == listener);
        }

        (string Provider, ILocationListener Listener)[] listeners(string provider)
        {
            lock (_listeners) return _listeners.Where(l => l.Provider == provider).ToArray();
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
                        l.Listener.OnProviderEnabled(provider);
                    else
                        l.Listener.OnProviderDisabled(provider);
                }
            });
            Application.Context.SendBroadcast(new Intent(ProvidersChangedAction));
        }

        /// <summary>A new fix from a provider: remembered and handed to its listeners.</summary>
        public void SetTestProviderLocation(string provider, Location location)
        {
            if (!IsProviderEnabled(provider))
                return;
            lock (_last) _last[provider] = location;
            Os.RunOnMain(() =>
            {
                foreach (var l in listeners(provider))
                    l.Listener.OnLocationChanged(location);
            });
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
        OutOfService = 1,
        EmergencyOnly = 2,
        PowerOff = 3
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
        public ServiceState(PhoneState state) => State = state;

        public PhoneState State { get; }
    }

    public class SignalStrength : Java.Lang.Object
    {
        public SignalStrength(int gsmSignalStrength) => GsmSignalStrength = gsmSignalStrength;

        public bool IsGsm => true;

        public int GsmSignalStrength { get; }
    }

    public class PhoneStateListener : Java.Lang.Object
    {
        public virtual void OnServiceStateChanged(ServiceState serviceState) { }

        public virtual void OnSignalStrengthsChanged(SignalStrength signalStrength) { }

        public virtual void OnCallStateChanged(CallState state, string phoneNumber) { }
    }

    /// <summary>Call, service and signal state of the phone; listeners hear the current state at once and each change.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        readonly List<(PhoneStateListener Listener, PhoneStateListenerFlags Events)> _listeners = new List<(PhoneStateListener, PhoneStateListenerFlags)>();
        string _number = string.Empty;

        public CallState CallState { get; private set; } = CallState.Idle;

        public ServiceState ServiceState { get; private set; } = new ServiceState(PhoneState.InService);

        public SignalStrength SignalStrength { get; private set; } = new SignalStrength(20);

        public string Line1Number { get; set; } = "+4915112345678";

        public string SimOperatorName => "Stand-in";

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
                listener.OnServiceStateChanged(ServiceState);
            if (events.HasFlag(PhoneStateListenerFlags.SignalStrengths))
                listener.OnSignalStrengthsChanged(SignalStrength);
            if (events.HasFlag(PhoneStateListenerFlags.CallState))
                listener.OnCallStateChanged(CallState, _number);
        }

        void change(PhoneStateListenerFlags what)
        {
            (PhoneStateListener, PhoneStateListenerFlags)[] listeners;
            lock (_listeners) listeners = _listeners.Where(l => l.Events.HasFlag(what)).ToArray();
            Os.RunOnMain(() =>
            {
                foreach (var (listener, _) in listeners)
                    notify(listener, what);
            });
        }

        internal void Dial(string number) => SetCallState(CallState.Offhook, number);

        /// <summary>A call rings, is taken or dialled (Offhook) or ends (Idle).</summary>
        public void SetCallState(CallState state, string number)
        {
            CallState = state;
            _number = number ?? string.Empty;
            change(PhoneStateListenerFlags.CallState);
        }

        public void SetServiceState(PhoneState state)
        {
            ServiceState = new ServiceState(state);
            change(PhoneStateListenerFlags.ServiceState);
        }

        public void SetSignalStrength(int gsmSignalStrength)
        {
            SignalStrength = new SignalStrength(gsmSignalStrength);
            change(PhoneStateListenerFlags.SignalStrengths);
        }
    }
}

namespace Android.Bluetooth
{
    public enum State
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
        Off = 10,
        TurningOn = 11,
        On = 12,
        TurningOff = 13
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraRssi = "android.bluetooth.device.extra.RSSI";
        public const string ExtraName = "android.bluetooth.device.extra.NAME";

        public BluetoothDevice(string address, string name)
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

    /// <summary>The phone's Bluetooth radio: on/off (ACTION_STATE_CHANGED broadcast), discovery, headsets.</summary>
    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";
        public const string ExtraPreviousState = "android.bluetooth.adapter.extra.PREVIOUS_STATE";

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public State State { get; private set; } = State.On;

        public bool IsEnabled => State == State.On;

        public bool IsDiscovering { get; private set; }

        public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner => IsEnabled ? _leScanner : null;

        readonly Android.Bluetooth.LE.BluetoothLeScanner _leScanner = new Android.Bluetooth.LE.BluetoothLeScanner();

        readonly List<BluetoothDevice> _bonded = new List<BluetoothDevice>();

        public ICollection<BluetoothDevice> BondedDevices
        {
            get { lock (_bonded) return _bonded.ToList(); }
        }

        void setState(State state)
        {
            var intent = new Intent(ActionStateChanged);
            intent.PutExtra(ExtraPreviousState, (int)State);
            intent.PutExtra(ExtraState, (int)state);
            State = state;
            Application.Context.SendBroadcast(intent);
        }

        public bool Enable()
        {
            if (IsEnabled)
                return false;
            setState(State.TurningOn);
            setState(State.On);
            return true;
        }

        public bool Disable()
        {
            if (!IsEnabled)
                return false;
            IsDiscovering = false;
            setState(State.TurningOff);
            setState(State.Off);
            return true;
        }

        public bool StartDiscovery()
        {
            if (!IsEnabled)
                return false;
            IsDiscovering = true;
            Application.Context.SendBroadcast(new Intent(ActionDiscoveryStarted));
            return true;
        }

        public bool CancelDiscovery()
        {
            if (!IsDiscovering)
                return false;
            IsDiscovering = false;
            Application.Context.SendBroadcast(new Intent(ActionDiscoveryFinished));
            return true;
        }

        /// <summary>A device in range answers discovery: ACTION_FOUND with the device and its RSSI.</summary>
        public void DeviceInRange(BluetoothDevice device, short rssi)
        {
            if (!IsDiscovering)
                return;
            var intent = new Intent(BluetoothDevice.ActionFound);
            intent.PutExtra(BluetoothDevice.ExtraDevice, device);
            intent.PutExtra(BluetoothDevice.ExtraRssi, (int)rssi);
            intent.PutExtra(BluetoothDevice.ExtraName, device.Name);
            Application.Context.SendBroadcast(intent);
        }

        /// <summary>A Bluetooth headset connects or disconnects: it becomes an audio output and is broadcast.</summary>
        public void HeadsetConnection(BluetoothDevice device, bool connected)
        {
            lock (_bonded)
            {
                if (!_bonded.Any(d => d.Address == device.Address))
                    _bonded.Add(device);
            }
            var audio = (Android.Media.AudioManager)Os.GetService(Context.AudioService);
            audio.Connect(new Android.Media.AudioDeviceInfo(Android.Media.AudioDeviceType.BluetoothA2dp, device.Address, device.Name), connected);
            var intent = new Intent(BluetoothHeadset.ActionConnectionStateChanged);
            intent.PutExtra(BluetoothHeadset.ExtraPreviousState, (int)(connected ? State.Connecting : State.Connected));
            intent.PutExtra(BluetoothHeadset.ExtraState, (int)(connected ? State.Connected : State.Disconnected));
            intent.PutExtra(BluetoothDevice.ExtraDevice, device);
            Application.Context.SendBroadcast(intent);
        }
    }
}

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType
    {
        AllMatches = 1
    }

    public class ScanRecord : Java.Lang.Object
    {
        readonly Dictionary<int, byte[]> _manufacturerData;

        internal ScanRecord(Dictionary<int, byte[]> manufacturerData) => _manufacturerData = manufacturerData;

        public byte[] GetManufacturerSpecificData(int manufacturerId) => _manufacturerData.TryGetValue(manufacturerId, out var d) ? d : null;
    }

    public class ScanResult : Java.Lang.Object
    {
        internal ScanResult(BluetoothDevice device, int rssi, ScanRecord record)
        {
            Device = device;
            Rssi = rssi;
            ScanRecord = record;
        }

        public BluetoothDevice Device { get; }

        public int Rssi { get; }

        public ScanRecord ScanRecord { get; }
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result) { }
    }

    /// <summary>BLE scans; advertisements in range reach every running scan on the main thread.</summary>
    public class BluetoothLeScanner : Java.Lang.Object
    {
        readonly List<ScanCallback> _scans = new List<ScanCallback>();

        public void StartScan(ScanCallback callback)
        {
            lock (_scans) _scans.Add(callback);
        }

        public void StopScan(ScanCallback callback)
        {
            lock (_scans) _scans.Remove(callback);
        }

        /// <summary>A device in range advertises manufacturer data.</summary>
        public void Advertisement(BluetoothDevice device, int rssi, int manufacturerId, byte[] data)
        {
            ScanCallback[] scans;
            lock (_scans) scans = _scans.ToArray();
            var result = new ScanResult(device, rssi, new ScanRecord(new Dictionary<int, byte[]> { [manufacturerId] = data }));
            Os.RunOnMain(() =>
            {
                foreach (var scan in scans)
                    scan.OnScanResult(ScanCallbackType.AllMatches, result);
            });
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

        public string Scheme => _value.Contains(':') ? _value.Substring(0, _value.IndexOf(':')) : null;

        public string SchemeSpecificPart => _value.Contains(':') ? _value.Substring(_value.IndexOf(':') + 1) : _value;

        public override string ToString() => _value;
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        public string SSID { get; internal set; } = "<unknown ssid>";

        public string BSSID { get; internal set; } = "02:00:00:00:00:00";

        public int Rssi { get; internal set; } = -127;
    }

    /// <summary>Wi-Fi on/off (WIFI_STATE_CHANGED broadcast) and the access point the phone is connected to.</summary>
    public class WifiManager : Java.Lang.Object
    {
        public const string WifiStateChangedAction = "android.net.wifi.WIFI_STATE_CHANGED";
        public const string ExtraWifiState = "wifi_state";

        public bool IsWifiEnabled { get; private set; } = true;

        public WifiInfo ConnectionInfo { get; private set; } = new WifiInfo { SSID = "\"Office\"", BSSID = "a4:2b:b0:11:22:33", Rssi = -55 };

        public bool SetWifiEnabled(bool enabled)
        {
            if (IsWifiEnabled == enabled)
                return true;
            IsWifiEnabled = enabled;
            if (!enabled)
                ConnectionInfo = new WifiInfo();
            var intent = new Intent(WifiStateChangedAction);
            intent.PutExtra(ExtraWifiState, enabled ? 3 : 1);
            Application.Context.SendBroadcast(intent);
            return true;
        }

        /// <summary>The phone joins an access point (or leaves, with null).</summary>
        public void Associate(string ssid, string bssid, int rssi)
        {
            ConnectionInfo = ssid == null ? new WifiInfo() : new WifiInfo { SSID = "\"" + ssid + "\"", BSSID = bssid, Rssi = rssi };
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionManageOverlayPermission = "android.settings.action.MANAGE_OVERLAY_PERMISSION";
        public const string ActionManageWriteSettings = "android.settings.action.MANAGE_WRITE_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";

        public static bool CanDrawOverlays(Context context)
        {
            lock (Os.GrantedPermissions) return Os.GrantedPermissions.Contains(Android.Manifest.Permission.SystemAlertWindow);
        }

        public static class System
        {
            public const string ScreenBrightness = "screen_brightness";

            public static bool CanWrite(Context context)
            {
                lock (Os.GrantedPermissions) return Os.GrantedPermissions.Contains(Android.Manifest.Permission.WriteSettings);
            }

            public static int GetInt(ContentResolver resolver, string name, int def)
            {
                lock (resolver.Values) return resolver.Values.TryGetValue(name, out var v) ? int.Parse(v) : def;
            }

            public static bool PutInt(ContentResolver resolver, string name, int value)
            {
                if (!CanWrite(null))
                    throw new Java.Lang.SecurityException("was not granted  this permission: android.permission.WRITE_SETTINGS");
                lock (resolver.Values) resolver.Values[name] = value.ToString();
                return true;
            }
        }

        public static class Secure
        {
            public const string AndroidId = "android_id";
            static readonly string _androidId = Guid.NewGuid().ToString("N").Substring(0, 16);

            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? _androidId : null;
        }
    }
}

namespace Android.Util
{
    /// <summary>Logcat: written to standard output.</summary>
    public static class Log
    {
        static int write(string level, string tag, string msg)
        {
            Console.WriteLine($"{level}/{tag}: {msg}");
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
