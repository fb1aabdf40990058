// Stands in for Android.Views, Android.Widget and Android.Resource (Mono.Android): views only keep
// their state (there is no drawing), toasts are logged.
using System;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context _context;

        LayoutInflater(Context context) => _context = context;

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        /// <summary>The layout's root view, carrying the layout id.</summary>
        public View Inflate(int resource, ViewGroup root) => new ViewGroup(_context) { Id = resource };
    }

    public class WindowManagerBadTokenException : Java.Lang.Exception
    {
        public WindowManagerBadTokenException(string message) : base(message) { }
    }

    public enum Keycode
    {
        HeadsetHook = 79
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    /// <summary>A key pressed or released; RepeatCount counts the downs repeated while it is held.</summary>
    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }

        public int RepeatCount { get; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public string Hint { get; set; }
    }

    public class CheckBox : Button
    {
        public CheckBox(Context context) : base(context) => Click += (s, e) => Checked = !Checked;

        public bool Checked { get; set; }
    }

    public class ListView : ViewGroup
    {
        readonly string[] _items;
        readonly Action<int> _itemClick;

        internal ListView(Context context, string[] items, Action<int> itemClick) : base(context)
        {
            _items = items;
            _itemClick = itemClick;
        }

        public int Count => _items.Length;

        public Java.Lang.Object GetItemAtPosition(int position) => _items[position];

        public bool PerformItemClick(View view, int position, long id)
        {
            _itemClick(position);
            return true;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) => StyleAttribute = defStyleAttr;

        public int StyleAttribute { get; }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        string _text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public void Show() => Log.Info("Toast", _text);
    }
}

namespace Android
{
    /// <summary>The platform's resource ids (android.R).</summary>
    public static class Resource
    {
        public static class Attribute
        {
            public const int ProgressBarStyle = 16842871;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string SystemAlertWindow = "android.permission.SYSTEM_ALERT_WINDOW";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string WriteSettings = "android.permission.WRITE_SETTINGS";
        }
    }
}
