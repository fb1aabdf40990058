// Stands in for Android.OS (Mono.Android): bundles, build info, strict mode, async tasks, clocks,
// power, vibrator and battery services of the stand-in phone; Bluetooth's UUIDs.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal void Put(string key, object value) => _values[key] = value;

        internal object Read(string key) => _values.TryGetValue(key, out var v) ? v : null;

        internal bool ContainsKey(string key) => _values.ContainsKey(key);

        public Java.Lang.Object Get(string key) => Read(key) is { } v ? new Java.Lang.Object { Value = v } : null;
    }

    /// <summary>A UUID, as Bluetooth names services with it.</summary>
    public sealed class ParcelUuid : Java.Lang.Object
    {
        readonly Guid _uuid;

        ParcelUuid(Guid uuid) => _uuid = uuid;

        public static ParcelUuid FromString(string uuid) => new ParcelUuid(Guid.Parse(uuid));

        public override string ToString() => _uuid.ToString();
    }

    public enum BuildVersionCodes
    {
        Tiramisu = 33
    }

    /// <summary>The stand-in phone's make and Android version.</summary>
    public static class Build
    {
        public static string Manufacturer => "Google";

        public static string Model => "Pixel 6";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class StrictMode
    {
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => Environment.TickCount64;
    }

    /// <summary>Runs DoInBackground on a worker thread.</summary>
    public abstract class AsyncTask : Java.Lang.Object
    {
        Task<Java.Lang.Object> _task;

        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            _task = Task.Run(() => DoInBackground(@params));
            return this;
        }

        public Task<Java.Lang.Object> GetAsync() => _task;
    }

    [Flags]
    public enum BatteryPlugged
    {
        None = 0,
        Ac = 1
    }

    /// <summary>Reads the sticky ACTION_BATTERY_CHANGED state.</summary>
    public class BatteryManager : Java.Lang.Object
    {
        /// <summary>
        /// What the battery and charger hardware report: a new sticky ACTION_BATTERY_CHANGED, and
        /// ACTION_POWER_CONNECTED/DISCONNECTED when the charger is plugged in or out.
        /// </summary>
        public void SetState(int level, BatteryPlugged plugged)
        {
            var context = Application.Context;
            var before = (BatteryPlugged)context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged)).GetIntExtra(ExtraPlugged, 0);
            var battery = new Intent(Intent.ActionBatteryChanged);
            battery.PutExtra(ExtraLevel, level);
            battery.PutExtra(ExtraScale, 100);
            battery.PutExtra(ExtraPlugged, (int)plugged);
            context.SendStickyBroadcast(battery);
            if ((before == BatteryPlugged.None) != (plugged == BatteryPlugged.None))
                context.SendBroadcast(new Intent(plugged == BatteryPlugged.None ? Intent.ActionPowerDisconnected : Intent.ActionPowerConnected));
        }

        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
        public const string ExtraPlugged = "plugged";
    }

    public class PowerManager : Java.Lang.Object
    {
        readonly HashSet<string> _whitelist = new HashSet<string>();

        public bool IsIgnoringBatteryOptimizations(string packageName)
        {
            lock (_whitelist) return _whitelist.Contains(packageName);
        }

        /// <summary>What the user's choice in the battery optimisation settings does.</summary>
        internal void SetIgnoringBatteryOptimizations(string packageName)
        {
            lock (_whitelist) _whitelist.Add(packageName);
        }
    }

    /// <summary>The stand-in phone does not shake.</summary>
    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds) { }
    }
}

