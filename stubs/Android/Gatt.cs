// Stands in for Android's GATT client (Android.Bluetooth): connections to the devices in range, their
// services, characteristics and client configuration descriptors, notifications and writes, with the
// callbacks on the main thread. What a device serves and notifies is set by a test or the host
// (BluetoothAdapter.AddGattCharacteristic, NotifyCharacteristic); a device out of range drops its connections.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Java.Util;

namespace Android.Bluetooth
{
    public enum GattStatus
    {
        Success = 0,
        ConnectionTimeout = 8,
        Failure = 257
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connected = 2
    }

    public partial class BluetoothAdapter
    {
        readonly Dictionary<string, List<(string Service, string Characteristic)>> _gattServers = new Dictionary<string, List<(string, string)>>();
        readonly List<BluetoothGatt> _connections = new List<BluetoothGatt>();

        /// <summary>
        /// Any string is taken as an address here, unlike Android, where GetRemoteDevice throws for
        /// an address that is not a valid Bluetooth address.
        /// </summary>
        public BluetoothDevice GetRemoteDevice(string address) => new BluetoothDevice(address, inRange(address)?.Device.Name);

        /// <summary>The device at this address serves this characteristic in this service.</summary>
        public void AddGattCharacteristic(string address, string service, string characteristic)
        {
            lock (_gattServers)
            {
                if (!_gattServers.TryGetValue(address, out var server))
                    _gattServers[address] = server = new List<(string, string)>();
                if (!server.Contains((service, characteristic)))
                    server.Add((service, characteristic));
            }
        }

        /// <summary>The device at this address sends this value on its characteristic to every connection that enabled its notifications.</summary>
        public void NotifyCharacteristic(string address, string characteristic, byte[] value)
        {
            foreach (var gatt in connections(address))
                gatt.Notify(UUID.FromString(characteristic), value);
        }

        internal void Connect(BluetoothGatt gatt)
        {
            var found = inRange(gatt.Device.Address) != null;
            if (found)
                lock (_connections) _connections.Add(gatt);
            gatt.Post(c => c.OnConnectionStateChange(gatt, found ? GattStatus.Success : GattStatus.Failure, found ? ProfileState.Connected : ProfileState.Disconnected));
        }

        internal bool IsConnected(BluetoothGatt gatt)
        {
            lock (_connections) return _connections.Contains(gatt);
        }

        internal bool Drop(BluetoothGatt gatt)
        {
            lock (_connections) return _connections.Remove(gatt);
        }

        internal List<BluetoothGattService> Services(string address)
        {
            lock (_gattServers)
                return _gattServers.TryGetValue(address, out var server)
                    ? server.GroupBy(s => s.Service).Select(s => new BluetoothGattService(UUID.FromString(s.Key), s.Select(c => new BluetoothGattCharacteristic(UUID.FromString(c.Characteristic))).ToList())).ToList()
                    : new List<BluetoothGattService>();
        }

        void OutOfRange(string address)
        {
            foreach (var gatt in connections(address))
                if (Drop(gatt))
                    gatt.Post(c => c.OnConnectionStateChange(gatt, GattStatus.ConnectionTimeout, ProfileState.Disconnected));
        }

        BluetoothGatt[] connections(string address)
        {
            lock (_connections) return _connections.Where(g => g.Device.Address == address).ToArray();
        }

        LE.ScanResult inRange(string address) => InRange().FirstOrDefault(r => r.Device.Address == address);
    }

    public partial class BluetoothDevice
    {
        /// <summary>
        /// The context and autoConnect are ignored: a device out of range fails at once even with
        /// autoConnect set, unlike Android, which then waits for the device to come in range.
        /// </summary>
        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            var gatt = new BluetoothGatt(this, callback);
            BluetoothAdapter.DefaultAdapter.Connect(gatt);
            return gatt;
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState) { }

        public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) { }

        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }

        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
    }

    /// <summary>A connection to a device's GATT server; closed, it calls back no more.</summary>
    public class BluetoothGatt : Java.Lang.Object
    {
        readonly BluetoothGattCallback _callback;
        List<BluetoothGattService> _services = new List<BluetoothGattService>();
        bool _closed;

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            _callback = callback;
        }

        public BluetoothDevice Device { get; }

        bool connected => BluetoothAdapter.DefaultAdapter.IsConnected(this);

        public bool DiscoverServices()
        {
            if (!connected)
                return false;
            Post(c =>
            {
                _services = BluetoothAdapter.DefaultAdapter.Services(Device.Address);
                c.OnServicesDiscovered(this, GattStatus.Success);
            });
            return true;
        }

        public BluetoothGattService GetService(UUID uuid) => _services.FirstOrDefault(s => s.Uuid.Equals(uuid));

        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            characteristic.IsNotifying = enable;
            return connected;
        }

        /// <summary>The device keeps the value; its notifications need the client configuration's enable value.</summary>
        public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
        {
            if (!connected)
                return false;
            // No OnDescriptorWrite callback follows, unlike Android, which reports every
            // descriptor write to the callback.
            descriptor.Written = descriptor.GetValue();
            return true;
        }

        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (!connected)
                return false;
            // The value goes to no device, and writes are accepted while another operation is
            // pending, unlike Android, which returns false while a GATT operation is still in
            // progress.
            Post(c => c.OnCharacteristicWrite(this, characteristic, GattStatus.Success));
            return true;
        }

        public void Disconnect()
        {
            if (BluetoothAdapter.DefaultAdapter.Drop(this))
                Post(c => c.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));
        }

        public void Close()
        {
            BluetoothAdapter.DefaultAdapter.Drop(this);
            _closed = true;
        }

        internal void Notify(UUID uuid, byte[] value)
        {
            var characteristic = _services.SelectMany(s => s.Characteristics).FirstOrDefault(c => c.Uuid.Equals(uuid));
            if (characteristic == null || !characteristic.IsNotifying || !characteristic.GetDescriptor(BluetoothGattDescriptor.ClientConfiguration).Written.SequenceEqual(BluetoothGattDescriptor.EnableNotificationValue))
                return;
            Post(c =>
            {
                characteristic.SetValue(value);
                c.OnCharacteristicChanged(this, characteristic);
            });
        }

        /// <summary>
        /// Callbacks run on the main looper here, unlike Android, which calls BluetoothGattCallback
        /// on a binder thread when ConnectGatt is given no Handler.
        /// </summary>
        internal void Post(System.Action<BluetoothGattCallback> call) => Android.OS.Looper.MainLooper.Post(() =>
        {
            if (!_closed)
                call(_callback);
        });
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        internal BluetoothGattService(UUID uuid, List<BluetoothGattCharacteristic> characteristics)
        {
            Uuid = uuid;
            Characteristics = characteristics;
        }

        internal UUID Uuid { get; }

        internal IList<BluetoothGattCharacteristic> Characteristics { get; }

        public BluetoothGattCharacteristic GetCharacteristic(UUID uuid) => Characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));
    }

    /// <summary>A characteristic with its client configuration descriptor.</summary>
    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        readonly BluetoothGattDescriptor _clientConfiguration = new BluetoothGattDescriptor(BluetoothGattDescriptor.ClientConfiguration);
        byte[] _value = new byte[0];

        internal BluetoothGattCharacteristic(UUID uuid) => Uuid = uuid;

        internal UUID Uuid { get; }

        internal bool IsNotifying;

        public BluetoothGattDescriptor GetDescriptor(UUID uuid) => uuid.Equals(_clientConfiguration.Uuid) ? _clientConfiguration : null;

        public byte[] GetValue() => _value;

        public bool SetValue(byte[] value)
        {
            _value = value;
            return true;
        }
    }

    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        internal static readonly UUID ClientConfiguration = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
        byte[] _value = new byte[0];

        internal byte[] Written = new byte[0];

        internal BluetoothGattDescriptor(UUID uuid) => Uuid = uuid;

        public static IList<byte> EnableNotificationValue { get; } = new byte[] { 1, 0 };

        internal UUID Uuid { get; }

        internal byte[] GetValue() => _value;

        public bool SetValue(byte[] value)
        {
            _value = value;
            return true;
        }
    }
}
