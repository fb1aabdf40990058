// Stands in for Xamarin.Forms.Platform.Android: Forms.Init installs platform services (main-thread
// queue, timers, named sizes, screen info) so Xamarin.Forms pages, bindings, commands and Application
// run without a renderer; the renderer base classes keep their native control; the Forms activity hosts the
// application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static bool _initialized;

        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (_initialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            _initialized = true;
        }

        /// <summary>The platform's resources: no styles of its own.</summary>
        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidDeviceInfo : DeviceInfo
        {
            static readonly Android.Util.DisplayMetrics _metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;

            public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);

            public override double ScalingFactor => _metrics.Density;
        }

        /// <summary>Frame signals for animations, posted to the main thread every 16 ms while enabled.</summary>
        class AndroidTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer() => _timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 0, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient _http = new HttpClient();

            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => new Handler(Looper.MainLooper).Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>Android's sizes in sp.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body => 16,
                NamedSize.Caption => 12,
                NamedSize.Header => 96,
                NamedSize.Subtitle => 16,
                NamedSize.Title => 24,
                _ => 14
            };

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await _http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppFiles();

            public void OpenUriAction(Uri uri) => global::Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())).AddFlags(ActivityFlags.NewTask));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (!callback())
                        timer.Dispose();
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
                foreach (var activity in Android.Runtime.Os.Activities.ToArray())
                    activity.Finish();
            }

            /// <summary>No renderer measures anything here.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }

        /// <summary>The app's private files folder.</summary>
        class AppFiles : IIsolatedStorageFile
        {
            static readonly string _root = global::Android.App.Application.Context.FilesDir.AbsolutePath;

            string full(string path) => Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(full(path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The activity that hosts a Forms application: it becomes the current application and hears of the
    /// activity's lifecycle (start at the first resume, sleep at each pause, resume after). The back key goes
    /// to its main page first. While it is in front it does what the page renderers do: the pages on the
    /// screen hear Appearing when they come on it and Disappearing when they leave it, seen each time the
    /// main thread has run out of work.
    /// </summary>
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        Application _application;
        bool _started;
        List<Page> _shown = new List<Page>();

        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        /// <summary>A modal page, else the main page; a flyout page's menu while presented and its detail, a navigation or tabbed page's current page.</summary>
        void showPages()
        {
            var shown = new List<Page>();
            var main = _application?.MainPage;
            for (var pages = new Queue<Page>(new[] { main?.Navigation.ModalStack.LastOrDefault() ?? main }); pages.Count > 0;)
            {
                var page = pages.Dequeue();
                if (page == null)
                    continue;
                shown.Add(page);
                if (page is FlyoutPage flyout)
                {
                    pages.Enqueue(flyout.IsPresented ? flyout.Flyout : null);
                    pages.Enqueue(flyout.Detail);
                }
                pages.Enqueue((page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage);
            }
            var gone = _shown.Except(shown).Reverse().ToList();
            var come = shown.Except(_shown).ToList();
            _shown = shown;
            gone.ForEach(page => page.SendDisappearing());
            come.ForEach(page => page.SendAppearing());
        }

        protected void LoadApplication(Application application)
        {
            Application.Current = _application = application;
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            Looper.MainLooper.Idle += showPages;
            if (_started)
                _application?.SendResume();
            else if (_application != null)
            {
                _started = true;
                _application.SendStart();
            }
        }

        protected internal override void OnPause()
        {
            Looper.MainLooper.Idle -= showPages;
            _application?.SendSleep();
            base.OnPause();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
    }

    /// <summary>Holds the native view standing for a Forms element; no renderer pipeline attaches elements here.</summary>
    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected new Context Context => base.Context ?? global::Android.App.Application.Context;

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public abstract class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        protected ViewRenderer() : base(Forms.Context) { }

        protected ViewRenderer(Context context) : base(context) { }
    }
}
