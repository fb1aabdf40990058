// Stands in for Android.Content and Android.Content.PM (Mono.Android): contexts, intents, receivers,
// the package manager; delivery and state are kept by the stand-in OS (Os, in Phone.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string AudioService = "audio";
        public const string BatteryService = "batterymanager";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string SensorService = "sensor";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string WifiService = "wifi";

        public Context ApplicationContext => Application.Context;

        public string PackageName => Application.PackageNameOfApp;

        public PackageManager PackageManager { get; } = new PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        /// <summary>The app's private files folder.</summary>
        public Java.IO.File FilesDir => new Java.IO.File(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Application.PackageNameOfApp, "files"));

        public Java.Lang.Object GetSystemService(string name) => Os.GetService(name);

        public void StartActivity(Intent intent) => Os.StartActivity(intent);

        public void SendBroadcast(Intent intent) => Os.SendBroadcast(intent, false);

        /// <summary>Only receivers of apps holding the permission hear it: on this phone, the app's own.</summary>
        public void SendBroadcast(Intent intent, string receiverPermission) => Os.SendBroadcast(intent, false);

        internal void SendStickyBroadcast(Intent intent) => Os.SendBroadcast(intent, true);

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Os.Register(receiver, filter);

        public void UnregisterReceiver(BroadcastReceiver receiver) => Os.Unregister(receiver);
    }

    public class ContextWrapper : Context
    {
    }

    /// <summary>A component of the package, named by its class.</summary>
    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Java.Lang.Class cls) => Type = cls.Type;

        internal Type Type { get; }
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionHeadsetPlug = "android.intent.action.HEADSET_PLUG";
        public const string ActionPowerConnected = "android.intent.action.ACTION_POWER_CONNECTED";
        public const string ActionPowerDisconnected = "android.intent.action.ACTION_POWER_DISCONNECTED";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent() { }

        public Intent(string action) => Action = action;

        public Intent(string action, Android.Net.Uri uri) : this(action) => Data = uri;

        public Intent(Context packageContext, Type type) => ComponentType = type;

        internal Type ComponentType { get; private set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        public Bundle Extras { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public bool HasExtra(string name) => Extras?.ContainsKey(name) == true;

        Intent put(string name, object value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value) => put(name, value);

        public Intent PutExtra(string name, int value) => put(name, value);

        public Intent PutExtra(string name, string value) => put(name, value);

        public bool GetBooleanExtra(string name, bool defaultValue) => Extras?.Read(name) is bool b ? b : defaultValue;

        public int GetIntExtra(string name, int defaultValue) => Extras?.Read(name) is int i ? i : defaultValue;

        public string GetStringExtra(string name) => Extras?.Read(name) as string;

        /// <summary>Same action, data and class: the identity Android gives pending intents.</summary>
        public bool FilterEquals(Intent other) => other != null && Action == other.Action && ComponentType == other.ComponentType && Data?.ToString() == other.Data?.ToString();
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();

        public IntentFilter() { }

        public IntentFilter(string action) => AddAction(action);

        public void AddAction(string action) => _actions.Add(action);

        internal bool Matches(Intent intent) => intent.Action != null && _actions.Contains(intent.Action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>Declares a receiver in the manifest; the stand-in OS delivers to enabled ones.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;

        public bool Exported { get; set; }

        public string Name { get; set; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;

        public int Which { get; }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics => Android.Util.DisplayMetrics.Device;

        /// <summary>The id of the package's resource of that type and name, from the Resource class generated beside its launcher; 0 when it has none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var launcher = Application.Context.PackageManager.GetLaunchIntentForPackage(defPackage)?.ComponentType;
            var type = launcher?.Assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource")?.GetNestedType(char.ToUpperInvariant(defType[0]) + defType.Substring(1));
            return type?.GetField(name)?.GetRawConstantValue() is int id ? id : 0;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    public enum ComponentEnabledState
    {
        Default = 0,
        Enabled = 1,
        Disabled = 2
    }

    [Flags]
    public enum ComponentEnableOption
    {
        DontKillApp = 1
    }

    /// <summary>The installed packages: the app and Google Play services.</summary>
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Only these two packages count as installed; GetPackageInfo throws NameNotFoundException
        /// for any other, as Android does for a package that isn't there.
        /// </summary>
        static readonly string[] _installed = { Application.PackageNameOfApp, "com.google.android.gms" };

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (!_installed.Contains(packageName))
                throw new NameNotFoundException(packageName);
            if (packageName != Application.PackageNameOfApp)
                return new PackageInfo { VersionName = "1.0" };
            // The app's version name comes from its assembly version cut to three parts, not from
            // a manifest as on Android.
            var version = Application.Context.GetType().Assembly.GetName().Version ?? new Version(1, 0);
            return new PackageInfo { VersionName = version.ToString(3) };
        }

        /// <summary>The app's MainLauncher activity.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != Application.PackageNameOfApp)
                return null;
            var launcher = Os.LoadedTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && ((ActivityAttribute)Attribute.GetCustomAttribute(t, typeof(ActivityAttribute)))?.MainLauncher == true);
            return launcher == null ? null : new Intent(Application.Context, launcher);
        }

        /// <summary>A receiver of the manifest that is disabled gets no broadcasts until it is enabled again.</summary>
        public void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags)
        {
            // The option flags are ignored; Android may kill the app on such a change unless
            // DontKillApp is passed.
            Os.Keep(componentName.Type.FullName, newState.ToString());
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}
