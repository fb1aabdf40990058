// Stands in for Android.App (Mono.Android): application, activities with their lifecycle, dialogs,
// pending intents, alarms and notifications; state is kept by the stand-in OS (Os, in Phone.cs).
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

    /// <summary>An activity; the stand-in OS creates it and runs its lifecycle on the main thread.</summary>
    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }

        /// <summary>Tells the lifecycle callbacks of the creation, as Android's onCreate does (so the activity is known within the subclass's OnCreate).</summary>
        protected internal virtual void OnCreate(Bundle savedInstanceState) => each(c => c.OnActivityCreated(this, savedInstanceState));

        protected internal virtual void OnResume() { }

        protected internal virtual void OnPause() { }

        /// <summary>A running single-task activity started again gets the new intent here, before it resumes.</summary>
        protected internal virtual void OnNewIntent(Intent intent) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;

        /// <summary>The back key goes to OnBackPressed.</summary>
        public virtual bool OnKeyUp(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            if (keyCode != Android.Views.Keycode.Back)
                return false;
            OnBackPressed();
            return true;
        }

        /// <summary>By default the activity closes.</summary>
        public virtual void OnBackPressed() => Finish();

        internal void DispatchKeyEvent(Android.Views.KeyEvent e)
        {
            if (e.Action == Android.Views.KeyEventActions.Down)
                OnKeyDown(e.KeyCode, e);
            else
                OnKeyUp(e.KeyCode, e);
        }

        /// <summary>
        /// Inflates nothing in this stub, unlike Android, which inflates the layout and makes it
        /// the activity's content view.
        /// </summary>
        public virtual void SetContentView(int layoutResID) { }

        public void Finish() => Os.Finish(this);

        /// <summary>Sends the app behind the home screen, once the current step of the main thread is done.</summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            // In this stub the app always moves back and the call returns true, whatever nonRoot
            // is; Android does nothing and returns false when nonRoot is false and this activity
            // is not the root of its task.
            Android.OS.Looper.MainLooper.Post(() =>
            {
                PerformPause();
                PerformStop();
            });
            return true;
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Os.RunOnMain(action);
        }

        void each(Action<Application.IActivityLifecycleCallbacks> call) => Os.LifecycleCallbacks.ToList().ForEach(call);

        internal void PerformCreate() => OnCreate(null);

        internal void PerformStart() => each(c => c.OnActivityStarted(this));

        internal void PerformResume()
        {
            OnResume();
            each(c => c.OnActivityResumed(this));
        }

        internal void PerformPause()
        {
            OnPause();
            each(c => c.OnActivityPaused(this));
        }

        internal void PerformStop() => each(c => c.OnActivityStopped(this));

        internal void PerformDestroy() => each(c => c.OnActivityDestroyed(this));
    }

    /// <summary>Drives the app as the user and the launcher would: keys go to the activity in front.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        /// <summary>
        /// What the launcher does when the user taps the app's icon: creates the package's [Application]
        /// class (a plain Application if it has none) and calls its OnCreate, then starts its MainLauncher
        /// activity (which starts the others); returns once that has run on the main thread.
        /// </summary>
        public void LaunchApp(System.Reflection.Assembly package) =>
            start(package, application => Os.StartActivity(application.PackageManager.GetLaunchIntentForPackage(application.PackageName).AddFlags(ActivityFlags.NewTask)));

        /// <summary>
        /// What the phone does once it has started: creates the package's [Application] class and calls its OnCreate, then
        /// sends BOOT_COMPLETED, which its receivers get unless they are switched off; returns once that has run.
        /// </summary>
        public void BootApp(System.Reflection.Assembly package) => start(package, application => application.SendBroadcast(new Intent(Intent.ActionBootCompleted)));

        void start(System.Reflection.Assembly package, Action<Application> then)
        {
            var type = package.GetTypes().SingleOrDefault(t => Attribute.IsDefined(t, typeof(ApplicationAttribute)));
            RunOnMainSync(() =>
            {
                var application = type == null ? new Application() : (Application)Activator.CreateInstance(type, IntPtr.Zero, default(JniHandleOwnership));
                application.OnCreate();
                then(application);
            });
        }

        /// <summary>Delivers the key on the main thread and returns once it is handled.</summary>
        public void SendKeySync(Android.Views.KeyEvent e) => RunOnMainSync(() => Os.Top?.DispatchKeyEvent(e));

        /// <summary>Runs the action on the main thread and returns once it has run.</summary>
        public void RunOnMainSync(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Os.RunOnMain(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        /// <summary>Returns once the main thread has nothing left to do.</summary>
        public void WaitForIdleSync()
        {
            do
                RunOnMainSync(() => { });
            while (!Looper.MainLooper.IsIdle);
        }
    }

    public enum LaunchMode
    {
        SingleTask = 2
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
    }

    /// <summary>A window on the screen over the activity; the newest one showing is in front and takes the touches.</summary>
    public class Dialog : Java.Lang.Object
    {
        private static readonly List<Dialog> _showing = new List<Dialog>();

        /// <summary>The dialog in front, or null: what a host shows and presses.</summary>
        public static Dialog Front
        {
            get
            {
                lock (_showing)
                {
                    return _showing.LastOrDefault();
                }
            }
        }

        public bool IsShowing
        {
            get
            {
                lock (_showing)
                {
                    return _showing.Contains(this);
                }
            }
        }

        public void Show()
        {
            lock (_showing)
            {
                _showing.Remove(this);
                _showing.Add(this);
            }
        }

        public void Dismiss()
        {
            lock (_showing)
            {
                _showing.Remove(this);
            }
        }
    }

    public class AlertDialog : Dialog
    {
        private readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> _buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
        private EventHandler<DialogClickEventArgs> _itemHandler;

        public string Title { get; private set; }

        public string Message { get; private set; }

        public Android.Views.View View { get; private set; }

        public string[] Items { get; private set; } = new string[0];

        public IEnumerable<string> Buttons => _buttons.Select(b => b.Text);

        /// <summary>A press of the button with that text, or of that list item: the dialog closes and its handler runs, as on a phone.</summary>
        public bool Press(string text)
        {
            var item = Array.FindIndex(Items, i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
            var button = _buttons.FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
            if (item < 0 && button.Text == null)
            {
                return false;
            }
            Dismiss();
            (item >= 0 ? _itemHandler : button.Handler)?.Invoke(this, new DialogClickEventArgs(item >= 0 ? item : button.Which));
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context) { }

            /// <summary>
            /// The theme is ignored in this stub, while Android styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) { }

            public Builder SetTitle(string title) => set(() => _dialog.Title = title);

            public Builder SetMessage(string message) => set(() => _dialog.Message = message);

            /// <summary>
            /// Ignores the argument, so a dialog built here can't be made non-cancelable; on
            /// Android, false keeps the back key and outside touches from closing it.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;

            public Builder SetView(Android.Views.View view) => set(() => _dialog.View = view);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => set(() => (_dialog.Items, _dialog._itemHandler) = (items, handler));

            // The Which values of DialogInterface.BUTTON_POSITIVE, BUTTON_NEGATIVE and BUTTON_NEUTRAL.
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => set(() => _dialog._buttons.Add((text, -1, handler)));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => set(() => _dialog._buttons.Add((text, -2, handler)));

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => set(() => _dialog._buttons.Add((text, -3, handler)));

            public AlertDialog Create() => _dialog;

            private Builder set(Action action)
            {
                action();
                return this;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable) =>
            Show(context, title, message, indeterminate, cancelable, null);

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable, EventHandler cancelListener)
        {
            // The title, message, indeterminate, cancelable and cancel listener are all dropped,
            // so this dialog shows with no title or message, unlike Android's, which shows them.
            var dialog = new ProgressDialog();
            dialog.Show();
            return dialog;
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000
    }

    public class PendingIntent : Java.Lang.Object
    {
        readonly bool _broadcast;

        PendingIntent(Context context, int requestCode, Intent intent, bool broadcast)
        {
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            _broadcast = broadcast;
        }

        internal Context Context { get; }

        internal int RequestCode { get; }

        internal Intent Intent { get; }

        /// <summary>
        /// Flags are ignored and a new object is returned on each call; Android hands back the
        /// existing matching pending intent and, with UpdateCurrent or CancelCurrent, updates its
        /// extras or cancels it first.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, true);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, false);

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
        ElapsedRealtimeWakeup = 2
    }

    /// <summary>Fires pending intents at their time (on the elapsed-realtime clock); one alarm per pending intent.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        readonly List<(PendingIntent Operation, Timer Timer)> _alarms = new List<(PendingIntent, Timer)>();

        /// <summary>
        /// The alarm type is ignored and the alarm fires at its exact time; Android treats a plain
        /// Set as inexact and may defer it.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (_alarms) _alarms.RemoveAll(a => a.Timer == timer);
                timer.Dispose();
                operation.Send();
            });
            lock (_alarms) _alarms.Add((operation, timer));
            timer.Change(Math.Max(0, triggerAtMillis - SystemClock.ElapsedRealtime()), Timeout.Infinite);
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
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Name and importance are dropped in this stub, while Android keeps them on the channel it
        /// shows in settings.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) => Id = id;

        internal string Id { get; }
    }

    public class Notification : Java.Lang.Object
    {
        public Action[] Actions { get; internal set; } = new Action[0];

        public string Title { get; internal set; }

        public string Text { get; internal set; }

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

            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetOngoing(bool ongoing) => this;

            public Builder SetAutoCancel(bool autoCancel) => this;

            /// <summary>
            /// Stores nothing in this stub, as do SetOngoing and SetAutoCancel; on Android these
            /// set the intent sent when the notification is tapped, keep it from being swiped away,
            /// and remove it once it is tapped.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent) => this;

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
