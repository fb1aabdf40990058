// Stands in for the Android OS itself: the main thread, broadcast delivery (runtime, manifest and
// attribute receivers, sticky intents), the activity stack and the system services of one phone.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// The main thread's message loop; it runs on its own thread from first use. As on Android, an await begun
    /// on the main thread goes on there.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;

        Looper()
        {
            _thread = new Thread(loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static Looper MainLooper { get; } = new Looper();

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        internal bool IsIdle => _queue.Count == 0;

        /// <summary>Runs on the main thread each time its queue has run empty.</summary>
        internal event Action Idle;

        internal void Post(Action action) => _queue.Add(action);

        void loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    if (IsIdle)
                        Idle?.Invoke();
                }
                catch (Exception e)
                {
                    // The loop logs the exception and goes on with the next action, unlike
                    // Android, where an uncaught exception on the main thread ends the app's
                    // process.
                    Android.Util.Log.Error("AndroidRuntime", "FATAL EXCEPTION: main " + e);
                }
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            readonly Looper _looper;

            public MainContext(Looper looper) => _looper = looper;

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;

        public Handler(Looper looper) => _looper = looper;

        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); _looper.Post(action); }, null, Math.Max(0, delayMillis), Timeout.Infinite);
            return true;
        }
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// Has no members in this stub, unlike Mono.Android, where it names how a JNI handle is handed
    /// over (DoNotTransfer, TransferLocalRef, TransferGlobalRef).
    /// </summary>
    public enum JniHandleOwnership
    {
    }

    /// <summary>The Java name of a class, as the manifest refers to it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        /// <summary>
        /// Takes only the Java name here; Mono.Android's attribute also has a constructor that
        /// takes a signature and a connector.
        /// </summary>
        public RegisterAttribute(string name) => Name = name;

        public string Name { get; }
    }

    /// <summary>
    /// The phone: what Android keeps for the app's process. Used by the Android types of this stand-in.
    /// </summary>
    internal static class Os
    {
        static readonly object _lock = new object();
        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> _registered = new List<(BroadcastReceiver, IntentFilter)>();
        static readonly Dictionary<string, Intent> _sticky = new Dictionary<string, Intent>();
        static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
        static List<(Type Type, string[] Actions)> _manifestReceivers;
        static int _scannedAssemblies;
        internal static readonly List<Activity> Activities = new List<Activity>();
        static readonly string _dataFile = Environment.GetEnvironmentVariable("ANDROID_STATE");
        static readonly Dictionary<string, string> _data = _dataFile != null && File.Exists(_dataFile)
            ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_dataFile)) : new Dictionary<string, string>();
        internal static readonly List<Application.IActivityLifecycleCallbacks> LifecycleCallbacks = new List<Application.IActivityLifecycleCallbacks>();

        static Os()
        {
            // The phone starts on battery, 100 %.
            var battery = new Intent(Intent.ActionBatteryChanged);
            battery.PutExtra(Android.OS.BatteryManager.ExtraLevel, 100);
            battery.PutExtra(Android.OS.BatteryManager.ExtraScale, 100);
            battery.PutExtra(Android.OS.BatteryManager.ExtraPlugged, 0);
            _sticky[battery.Action] = battery;
        }

        /// <summary>The permissions the user granted stay granted, as the phone keeps them.</summary>
        internal static bool IsGranted(string permission) => Kept("permission " + permission) != null;

        internal static void Grant(string permission) => Keep("permission " + permission, "granted");

        /// <summary>
        /// What the phone keeps across starts (its ANDROID_ID, the components switched on or off, the permissions granted), in the file ANDROID_STATE
        /// names; without it, for this process only. A key not kept yet gets the value create gives, if any.
        /// </summary>
        internal static string Kept(string key, Func<string> create = null)
        {
            lock (_data)
            {
                if (!_data.TryGetValue(key, out var value) && create != null)
                    Keep(key, value = create());
                return value;
            }
        }

        internal static void Keep(string key, string value)
        {
            lock (_data)
            {
                _data[key] = value;
                if (_dataFile != null)
                    File.WriteAllText(_dataFile, System.Text.Json.JsonSerializer.Serialize(_data));
            }
        }

        /// <summary>Queued on the main thread, even from it: Android delivers callbacks, broadcasts and activity starts that way.</summary>
        internal static void RunOnMain(Action action) => Android.OS.Looper.MainLooper.Post(action);

        static T Service<T>(string name, Func<T> create) where T : Java.Lang.Object
        {
            lock (_lock)
            {
                if (!_services.TryGetValue(name, out var service))
                    _services[name] = service = create();
                return (T)service;
            }
        }

        internal static Java.Lang.Object GetService(string name) => name switch
        {
            Context.AlarmService => Service(name, () => new AlarmManager()),
            Context.AudioService => Service(name, () => new Android.Media.AudioManager()),
            Context.LocationService => Service(name, () => new Android.Locations.LocationManager()),
            Context.TelephonyService => Service(name, () => new Android.Telephony.TelephonyManager()),
            Context.NotificationService => Service(name, () => new NotificationManager()),
            Context.WifiService => Service(name, () => new Android.Net.Wifi.WifiManager()),
            Context.VibratorService => Service(name, () => new Android.OS.Vibrator()),
            Context.PowerService => Service(name, () => new Android.OS.PowerManager()),
            Context.SensorService => Service(name, () => new Android.Hardware.SensorManager()),
            Context.BatteryService => Service(name, () => new Android.OS.BatteryManager()),
            _ => null
        };

        internal static Intent Register(BroadcastReceiver receiver, IntentFilter filter)
        {
            Intent sticky;
            lock (_lock)
            {
                if (receiver != null)
                    _registered.Add((receiver, filter));
                sticky = _sticky.Values.LastOrDefault(i => filter.Matches(i));
            }
            if (receiver != null && sticky != null)
                RunOnMain(() => receiver.OnReceive(Application.Context, sticky));
            return sticky;
        }

        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (_lock) _registered.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>Delivers on the main thread: explicit intents to their class, others to every matching receiver.</summary>
        internal static void SendBroadcast(Intent intent, bool sticky)
        {
            var receivers = new List<BroadcastReceiver>();
            lock (_lock)
            {
                if (sticky)
                    _sticky[intent.Action] = intent;
                if (intent.ComponentType != null)
                {
                    // An explicit broadcast is delivered even to a receiver switched off through
                    // Kept, unlike Android, which delivers nothing to a disabled component.
                    receivers.Add((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType));
                }
                else
                {
                    receivers.AddRange(_registered.Where(r => r.Filter.Matches(intent)).Select(r => r.Receiver));
                    // Implicit broadcasts reach receivers from the manifest or attributes whatever
                    // their action. On Android 8 and later, which this stub's Build reports,
                    // manifest receivers get implicit broadcasts only for a short list of exempted
                    // actions. ACTION_POWER_CONNECTED is not one of them.
                    receivers.AddRange(manifestReceivers().Where(r => r.Actions.Contains(intent.Action) && isEnabled(r.Type))
                        .Select(r => (BroadcastReceiver)Activator.CreateInstance(r.Type)));
                }
            }
            RunOnMain(() =>
            {
                foreach (var receiver in receivers)
                    receiver.OnReceive(Application.Context, intent);
            });
        }

        static bool isEnabled(Type receiver) => Kept(receiver.FullName) != nameof(Android.Content.PM.ComponentEnabledState.Disabled);

        /// <summary>The classes of the assemblies loaded in the process (the app's package).</summary>
        internal static IEnumerable<Type> LoadedTypes() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } });

        /// <summary>
        /// Receivers the package declares: enabled [BroadcastReceiver]s with an [IntentFilter], and the
        /// &lt;receiver&gt; entries of the AndroidManifest.xml next to the app (these override the attributes).
        /// </summary>
        static List<(Type Type, string[] Actions)> manifestReceivers()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (_manifestReceivers != null && _scannedAssemblies == assemblies.Length)
                return _manifestReceivers;

            _scannedAssemblies = assemblies.Length;
            var types = LoadedTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var result = new Dictionary<Type, string[]>();
            foreach (var type in types)
            {
                var declared = type.GetCustomAttribute<BroadcastReceiverAttribute>();
                var actions = type.GetCustomAttributes<IntentFilterAttribute>().SelectMany(f => f.Actions).ToArray();
                if (declared != null && declared.Enabled && actions.Length > 0)
                    result[type] = actions;
            }

            var manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (File.Exists(manifest))
            {
                XNamespace android = "http://schemas.android.com/apk/res/android";
                foreach (var receiver in XDocument.Load(manifest).Descendants("receiver"))
                {
                    var name = (string)receiver.Attribute(android + "name");
                    var type = types.FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == name || t.FullName == name || "." + t.Name == name);
                    if (type == null)
                        continue;
                    result.Remove(type);
                    if ((string)receiver.Attribute(android + "enabled") != "false")
                        result[type] = receiver.Descendants("action").Select(a => (string)a.Attribute(android + "name")).ToArray();
                }
            }
            return _manifestReceivers = result.Select(r => (r.Key, r.Value)).ToList();
        }

        internal static Activity Top => Activities.LastOrDefault();

        /// <summary>Runs the activity lifecycle on the main thread; intents without a class go to the system apps.</summary>
        internal static void StartActivity(Intent intent)
        {
            RunOnMain(() =>
            {
                if (intent.ComponentType == null)
                {
                    // The system apps (the browser, maps, the dialer, the settings screens), as logcat tells of them: the
                    // dialer calls, the settings screens get the user's consent.
                    Android.Util.Log.Info("ActivityTaskManager", $"START u0 {{act={intent.Action} dat={intent.Data}}}");
                    switch (intent.Action)
                    {
                        case Intent.ActionCall:
                            ((Android.Telephony.TelephonyManager)GetService(Context.TelephonyService)).Dial(intent.Data?.SchemeSpecificPart);
                            break;
                        // The user always consents here: opening these settings screens grants the
                        // overlay permission, or the battery optimisation exemption, at once. On
                        // Android the user may refuse.
                        case Android.Provider.Settings.ActionManageOverlayPermission:
                            Grant(Android.Manifest.Permission.SystemAlertWindow);
                            break;
                        case Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations:
                            ((Android.OS.PowerManager)GetService(Context.PowerService)).SetIgnoringBatteryOptimizations(Application.PackageNameOfApp);
                            break;
                    }
                    return;
                }

                var previous = Top;
                var singleTask = intent.ComponentType.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTask;
                var existing = Activities.LastOrDefault(a => a.GetType() == intent.ComponentType);
                if (existing != null && singleTask)
                {
                    // The running instance comes to the front with the new intent.
                    previous.PerformPause();
                    // The running instance moves to the top and the activities that were above it
                    // stay on the stack. Android's singleTask instead destroys the activities
                    // above the instance it brings back.
                    Activities.Remove(existing);
                    Activities.Add(existing);
                    existing.Intent = intent;
                    existing.OnNewIntent(intent);
                    if (existing != previous)
                        existing.PerformStart();
                    existing.PerformResume();
                    if (existing != previous)
                        previous.PerformStop();
                    return;
                }

                previous?.PerformPause();
                var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
                activity.Intent = intent;
                Activities.Add(activity);
                activity.PerformCreate();
                activity.PerformStart();
                activity.PerformResume();
                if (previous != null)
                {
                    previous.PerformStop();
                    if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                        previous.Finish();
                }
            });
        }

        internal static void Finish(Activity activity)
        {
            RunOnMain(() =>
            {
                if (!Activities.Contains(activity))
                    return;
                var wasTop = activity == Top;
                if (wasTop)
                    activity.PerformPause();
                Activities.Remove(activity);
                if (wasTop && Top != null)
                {
                    Top.PerformStart();
                    Top.PerformResume();
                }
                if (wasTop)
                    activity.PerformStop();
                activity.PerformDestroy();
            });
        }
    }
}
