// Stands in for Android.Views, Android.Widget and Android.Resource (Mono.Android): views only keep
// their state (there is no drawing), toasts are printed.
using System;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Only Visible is defined here, while Android's ViewStates also has Invisible and Gone.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }

        public ViewStates Visibility { get; set; }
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

        /// <summary>The layout's root view.</summary>
        public View Inflate(int resource, ViewGroup root) => new ViewGroup(_context);
    }

    public enum Keycode
    {
        Back = 4,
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

        /// <summary>
        /// Nothing sets this in the stub, so it is always 0, while Android counts the downs
        /// repeated while a key is held.
        /// </summary>
        public int RepeatCount { get; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class EditText : View
    {
        public EditText(Context context) : base(context) { }

        public string Text { get; set; }

        public string Hint { get; set; }
    }

    public class CheckBox : View
    {
        public CheckBox(Context context) : base(context) { }

        public bool Checked { get; set; }
    }

    public class ProgressBar : View
    {
        /// <summary>
        /// The stub ignores attrs and defStyleAttr, while Android styles the bar from them.
        /// </summary>
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public enum ToastLength
    {
        Short = 0
    }

    /// <summary>A short message; written to standard output.</summary>
    public class Toast : Java.Lang.Object
    {
        string _text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public void Show() => Console.WriteLine("Toast: " + _text);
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
        }
    }
}
