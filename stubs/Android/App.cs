// Stands in for Android.App (Mono.Android): application, activities with their lifecycle, dialogs,
// pending intents, alarms and notifications; state is kept by the stand-in OS (Os.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        internal const string PackageNameOfApp = "com.fendemex.valsafen.mobile";
        static Application _context;

        public Application() => _context = this;

        public Application(IntPtr handle, JniHandleOwnership transfer) : this() { }

        /// <summary>The process's application context (a plain Application until the app's own is created).</summary>
        public static Context Context => _context ?? new Application();

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Os.LifecycleCallbacks.Add(callback);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    /// <summary>An activity; the stand-in OS creates it and runs its lifecycle on the main thread.</summary>
    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }

        public int ContentViewId { get; private set; }

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; private set; }

        public bool IsResumed { get; private set; }

        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        public Application Application => Application.Context as Application;

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        protected internal virtual void OnStart() { }

        protected internal virtual void OnResume() { }

        protected internal virtual void OnPause() { }

        protected internal virtual void OnStop() { }

        protected internal virtual void OnDestroy() { }

        protected internal virtual void OnNewIntent(Intent intent) { }

        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;

        public virtual bool OnKeyUp(Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;

        public virtual bool DispatchKeyEvent(Android.Views.KeyEvent e) =>
            e.Action == Android.Views.KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);

        public virtual void SetContentView(int layoutResID) => ContentViewId = layoutResID;

        public override void StartActivity(Intent intent) => Os.StartActivity(intent, this);

        public void StartActivityForResult(Intent intent, int requestCode) => Os.StartActivity(intent, this, requestCode);

        public void SetResult(Result resultCode, Intent data = null)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void Finish()
        {
            IsFinishing = true;
            Os.Finish(this);
        }

        public void MoveTaskToBack(bool nonRoot) => Os.RunOnMain(() => { if (IsResumed) { PerformPause(); PerformStop(); } });

        public void RunOnUiThread(Action action) => Os.RunOnMain(action);

        void each(Action<Application.IActivityLifecycleCallbacks> call) => Os.LifecycleCallbacks.ToList().ForEach(call);

        internal void PerformCreate()
        {
            OnCreate(null);
            each(c => c.OnActivityCreated(this, null));
        }

        internal void PerformStart()
        {
            OnStart();
            each(c => c.OnActivityStarted(this));
        }

        internal void PerformResume()
        {
            IsResumed = true;
            OnResume();
            each(c => c.OnActivityResumed(this));
        }

        internal void PerformPause()
        {
            IsResumed = false;
            OnPause();
            each(c => c.OnActivityPaused(this));
        }

        internal void PerformStop()
        {
            OnStop();
            each(c => c.OnActivityStopped(this));
        }

        internal void PerformDestroy()
        {
            IsDestroyed = true;
            OnDestroy();
            each(c => c.OnActivityDestroyed(this));
        }

        internal void PerformNewIntent(Intent intent)
        {
            Intent = intent;
            OnNewIntent(intent);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>Drives the app as the user would: keys go to the activity in front.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        /// <summary>Delivers the key on the main thread and returns once it is handled.</summary>
        public void SendKeySync(Android.Views.KeyEvent e)
        {
            using (var handled = new ManualResetEventSlim())
            {
                Os.RunOnMain(() =>
                {
                    try
                    {
                        Os.Top?.DispatchKeyEvent(e);
                    }
                    finally
                    {
                        handled.Set();
                    }
                });
                handled.Wait();
            }
        }
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }

        public string[] Categories { get; set; }
    }

    /// <summary>A window on the screen; <see cref="Shown"/> lists those showing, topmost last.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        static readonly List<Dialog> _shown = new List<Dialog>();

        public static IReadOnlyList<Dialog> Shown
        {
            get { lock (_shown) return _shown.ToList(); }
        }

        public Dialog(Context context) => Context = context;

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public event EventHandler CancelEvent;

        public void Show()
        {
            if (!Looper.MainLooper.IsCurrentThread)
                throw new AndroidRuntimeException("Only the original thread that created a view hierarchy can touch its views.");
            if (Context is Activity activity && (activity.IsFinishing || activity.IsDestroyed))
                throw new Android.Views.WindowManagerBadTokenException("Unable to add window -- activity is not running");
            IsShowing = true;
            lock (_shown) _shown.Add(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            lock (_shown) _shown.Remove(this);
        }

        public void Cancel()
        {
            Dismiss();
            CancelEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, Android.Widget.Button> _buttons = new Dictionary<DialogButtonType, Android.Widget.Button>();

        protected AlertDialog(Context context) : base(context) { }

        public string Title { get; private set; }

        public string Message { get; set; }

        public bool Cancelable { get; private set; } = true;

        public Android.Views.View View { get; private set; }

        /// <summary>The list of a dialog built with SetItems; clicking an item dismisses the dialog.</summary>
        public Android.Widget.ListView ListView { get; private set; }

        /// <summary>The dialog button; clicking it runs its handler and dismisses the dialog.</summary>
        public Android.Widget.Button GetButton(int whichButton) => _buttons.TryGetValue((DialogButtonType)whichButton, out var b) ? b : null;

        void addButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Android.Widget.Button(Context) { Text = text };
            button.Click += (s, e) =>
            {
                Dismiss();
                handler?.Invoke(this, new DialogClickEventArgs((int)which));
            };
            _buttons[which] = button;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly List<Action<AlertDialog>> _steps = new List<Action<AlertDialog>>();

            public Builder(Context context) => _context = context;

            public Builder(Context context, int themeResId) => _context = context;

            Builder step(Action<AlertDialog> step)
            {
                _steps.Add(step);
                return this;
            }

            public Builder SetTitle(string title) => step(d => d.Title = title);

            public Builder SetMessage(string message) => step(d => d.Message = message);

            public Builder SetCancelable(bool cancelable) => step(d => d.Cancelable = cancelable);

            public Builder SetView(Android.Views.View view) => step(d => d.View = view);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => step(d => d.ListView = new Android.Widget.ListView(d.Context, items, position =>
            {
                d.Dismiss();
                handler?.Invoke(d, new DialogClickEventArgs(position));
            }));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => step(d => d.addButton(DialogButtonType.Positive, text, handler));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => step(d => d.addButton(DialogButtonType.Negative, text, handler));

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => step(d => d.addButton(DialogButtonType.Neutral, text, handler));

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                _steps.ForEach(s => s(dialog));
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable) =>
            Show(context, title, message, indeterminate, cancelable, null);

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable, EventHandler cancelListener)
        {
            var dialog = new ProgressDialog(context) { Message = message };
            if (cancelListener != null)
                dialog.CancelEvent += cancelListener;
            dialog.Show();
            return dialog;
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
        Mutable = 0x02000000
    }

    public class PendingIntent : Java.Lang.Object
    {
        readonly bool _broadcast;

        PendingIntent(Context context, int requestCode, Intent intent, bool broadcast, PendingIntentFlags flags)
        {
            if ((int)Build.VERSION.SdkInt >= 31 && (flags & (PendingIntentFlags.Immutable | PendingIntentFlags.Mutable)) == 0)
                throw new Java.Lang.IllegalArgumentException("Targeting S+ (version 31 and above) requires that one of FLAG_IMMUTABLE or FLAG_MUTABLE be specified when creating a PendingIntent.");
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            _broadcast = broadcast;
        }

        internal Context Context { get; }

        internal int RequestCode { get; }

        internal Intent Intent { get; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, true, flags);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, false, flags);

        public void Send()
        {
            if (_broadcast)
                Context.SendBroadcast(Intent);
            else
                Os.StartActivity(Intent.AddFlags(ActivityFlags.NewTask));
        }

        internal bool SameAs(PendingIntent other) => other._broadcast == _broadcast && other.RequestCode == RequestCode && other.Intent.FilterEquals(Intent);
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
        ElapsedRealtime = 3
    }

    /// <summary>Fires pending intents at their time; one alarm per pending intent.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        readonly List<(PendingIntent Operation, Timer Timer)> _alarms = new List<(PendingIntent, Timer)>();

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            var now = type >= AlarmType.ElapsedRealtimeWakeup ? SystemClock.ElapsedRealtime() : Java.Lang.JavaSystem.CurrentTimeMillis();
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (_alarms) _alarms.RemoveAll(a => a.Timer == timer);
                timer.Dispose();
                operation.Send();
            });
            lock (_alarms) _alarms.Add((operation, timer));
            timer.Change(Math.Max(0, triggerAtMillis - now), Timeout.Infinite);
        }

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);

        public void Cancel(PendingIntent operation)
        {
            lock (_alarms)
            {
                foreach (var alarm in _alarms.Where(a => a.Operation.SameAs(operation)).ToList())
                {
                    alarm.Timer.Dispose();
                    _alarms.Remove(alarm);
                }
            }
        }
    }

    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }
    }

    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";

        public Bundle Extras { get; } = new Bundle();

        public string ChannelId { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }

        public Action[] Actions { get; internal set; } = new Action[0];

        public bool Ongoing { get; internal set; }

        public class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent)
            {
                Title = title;
                ActionIntent = intent;
            }

            public string Title { get; }

            public PendingIntent ActionIntent { get; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId) => _notification.ChannelId = channelId;

            public Builder SetContentTitle(string title)
            {
                _notification.Extras.Put(ExtraTitle, title);
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Extras.Put(ExtraText, text);
                return this;
            }

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetOngoing(bool ongoing)
            {
                _notification.Ongoing = ongoing;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Builder AddAction(int icon, string title, PendingIntent intent)
            {
                _notification.Actions = _notification.Actions.Append(new Action(icon, title, intent)).ToArray();
                return this;
            }

            public Notification Build() => _notification;
        }
    }

    public class StatusBarNotification : Java.Lang.Object
    {
        public int Id { get; internal set; }

        public Notification Notification { get; internal set; }
    }

    /// <summary>The status bar: notifications posted and not cancelled.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<int, Notification> _active = new Dictionary<int, Notification>();
        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels) _channels[channel.Id] = channel;
        }

        public NotificationChannel GetNotificationChannel(string id)
        {
            lock (_channels) return _channels.TryGetValue(id, out var c) ? c : null;
        }

        public void Notify(int id, Notification notification)
        {
            lock (_active) _active[id] = notification;
        }

        public void Cancel(int id)
        {
            lock (_active) _active.Remove(id);
        }

        public void CancelAll()
        {
            lock (_active) _active.Clear();
        }

        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (_active) return _active.Select(a => new StatusBarNotification { Id = a.Key, Notification = a.Value }).ToArray();
        }
    }
}
