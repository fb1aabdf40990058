// Stands in for Android.OS (Mono.Android): bundles, build info, strict mode, async tasks, clocks,
// power, vibrator and battery services of the stand-in phone.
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

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public Java.Lang.Object Get(string key) => Read(key) switch
        {
            null => null,
            Java.Lang.Object o => o,
            var v => new Java.Lang.Object { Value = v }
        };

        public string GetString(string key) => Read(key) as string;

        public void PutString(string key, string value) => Put(key, value);
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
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

            public static string Release => "13";
        }
    }

    public static class StrictMode
    {
        internal static VmPolicy Current { get; private set; }

        public static void SetVmPolicy(VmPolicy policy) => Current = policy;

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

    /// <summary>Runs DoInBackground on a worker thread and OnPostExecute on the main thread; runs once.</summary>
    public abstract class AsyncTask : Java.Lang.Object
    {
        Task<Java.Lang.Object> _task;

        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

        protected virtual void OnPostExecute(Java.Lang.Object result) { }

        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            if (_task != null)
                throw new Java.Lang.IllegalArgumentException("Cannot execute task: the task has already been executed");
            _task = Task.Run(() =>
            {
                var result = DoInBackground(@params);
                Os.RunOnMain(() => OnPostExecute(result));
                return result;
            });
            return this;
        }

        public Task<Java.Lang.Object> GetAsync() => _task;
    }

    public enum BatteryStatus
    {
        Unknown = 1,
        Charging = 2,
        Discharging = 3,
        NotCharging = 4,
        Full = 5
    }

    [Flags]
    public enum BatteryPlugged
    {
        None = 0,
        Ac = 1,
        Usb = 2,
        Wireless = 4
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
            battery.PutExtra(ExtraStatus, (int)(plugged == BatteryPlugged.None ? BatteryStatus.Discharging : level >= 100 ? BatteryStatus.Full : BatteryStatus.Charging));
            context.SendStickyBroadcast(battery);
            if ((before == BatteryPlugged.None) != (plugged == BatteryPlugged.None))
                context.SendBroadcast(new Intent(plugged == BatteryPlugged.None ? Intent.ActionPowerDisconnected : Intent.ActionPowerConnected));
        }

        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
        public const string ExtraPlugged = "plugged";
        public const string ExtraStatus = "status";

        public bool IsCharging
        {
            get
            {
                var state = Application.Context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
                var status = (BatteryStatus)state.GetIntExtra(ExtraStatus, (int)BatteryStatus.Unknown);
                return status == BatteryStatus.Charging || status == BatteryStatus.Full;
            }
        }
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

    /// <summary>Vibrates for a time or a pattern; IsVibrating tells whether it is running now.</summary>
    public class Vibrator : Java.Lang.Object
    {
        Timer _timer;

        public bool HasVibrator => true;

        public bool IsVibrating { get; private set; }

        public void Vibrate(long milliseconds) => Vibrate(new[] { 0L, milliseconds }, -1);

        public void Vibrate(long[] pattern, int repeat)
        {
            Cancel();
            long total = 0;
            foreach (var p in pattern)
                total += p;
            IsVibrating = true;
            if (repeat < 0)
                _timer = new Timer(_ => IsVibrating = false, null, total, Timeout.Infinite);
        }

        public void Cancel()
        {
            _timer?.Dispose();
            IsVibrating = false;
        }
    }
}

