using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.AspNetCore.Builder;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Storages;
using VALSAFEN.Mobile.Common.UI;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Droid;
using VALSAFEN.Mobile.Droid.Services;
using Xunit;
using IHttpClientFactory = VALSAFEN.Mobile.Common.Server.Intf.IHttpClientFactory;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// A test's share of the process-wide state (its class sits in the "Global" collection): a fresh
    /// container with the settings in a temp file and a state machine without the listeners and
    /// runtime states earlier containers left; all cleared again on dispose. <see cref="StartApp"/>
    /// builds the app's own container (ConfigCommon, ConfigCommonUi, ConfigDroid on the Android stand-in) against
    /// stubs/Server on a free loopback port, with an HTTP client that notes each answered request.
    /// </summary>
    public sealed class Global : IConfigXmlParser, IHttpClientFactory, IAsyncDisposable, IDisposable
    {
        /// <summary>
        /// The bound of every wait on a condition; reached only when the test fails.
        /// </summary>
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        private readonly string _settingsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly string _hostsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hosts");
        private readonly List<string> _answered = new List<string>();
        private WebApplication _server;

        public IContainer Container { get; private set; }

        /// <summary>
        /// What the app reads as ResolverBaseUrl; the stub server at start.
        /// </summary>
        public string ResolverBaseUrl { get; set; }

        public string ServerUrl => _server.Urls.First() + "/";

        /// <summary>
        /// The answered requests as "METHOD path status".
        /// </summary>
        public List<string> Answered
        {
            get
            {
                lock (_answered)
                {
                    return _answered.ToList();
                }
            }
        }

        /// <summary>
        /// Lo keeps the first logger it resolves for the whole run: it gets the app's logger, on logcat
        /// only, before any test. Settings the app reads through CrossSettings go to a temp file.
        /// </summary>
        [ModuleInitializer]
        internal static void InitProcess()
        {
            if (Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_FILE") == null)
            {
                var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
                Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_FILE", path);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(path);
            }

            Ioc.EnsureInitialized(b => b.RegisterInstance<ILogger>(new DroidLogger(Recorder.Create<IFileService>())));
            Lo.Info(nameof(Global), "tests start");
            Ioc.ResetResolver();
        }

        public static Global Init(Action<ContainerBuilder> register, Action afterResolverSet = null)
        {
            var global = new Global();
            global.build(register, afterResolverSet, null);
            return global;
        }

        /// <param name="replace">Registrations that take the place of the app's own.</param>
        public static async Task<Global> StartApp(Action<ContainerBuilder> replace = null)
        {
            var global = new Global();
            global._server = VALSAFEN.StubServer.Program.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await global._server.StartAsync();
            global.ResolverBaseUrl = global.ServerUrl;
            // The phone's hosts setting sends the app's reachability check to the server.
            File.WriteAllText(global._hostsPath, global.ServerUrl + " www.google.com");
            Environment.SetEnvironmentVariable("ANDROID_HOSTS", global._hostsPath);
            global.build(b =>
            {
                ConfigCommon.IocRegister(b);
                ConfigCommonUi.IocRegister(b);
                ConfigDroid.IocRegister(b);
                b.RegisterInstance<IConfigXmlParser>(global);
                b.RegisterInstance<IHttpClientFactory>(global);
            }, ConfigCommonUi.RegisterViewModels, b =>
            {
                ConfigCommon.IocRegisterViewModel(b);
                replace?.Invoke(b);
            });
            return global;
        }

        private void build(Action<ContainerBuilder> register, Action afterResolverSet, Action<ContainerBuilder> rewrite)
        {
            reset();
            Xamarin.Forms.Forms.Init(Android.App.Application.Context, null);
            Ioc.EnsureInitialized(b =>
            {
                register(b);
                b.RegisterInstance<ISettings>(new FileSettings(_settingsPath));
                b.RegisterBuildCallback(c => Container = c);
            }, afterResolverSet, rewrite);
        }

        /// <summary>
        /// Picks the seed's first country (its portal) and registers the user, else Anna Berg of Stadtwerke Nord.
        /// </summary>
        public async Task<CountryDto> RegisterUser(UserDto user = null)
        {
            var authService = Ioc.Resolve<IAuthService>();
            var country = (await authService.GetCountries()).First();
            Config.Account.SelectedCountry = country;
            Assert.True(await authService.RegisterUser(user ?? new UserDto { FirstName = "Anna", LastName = "Berg", Organization = "Stadtwerke Nord", PhoneNumber = "+4915100000001" }));
            Assert.NotNull(await authService.RegisterAndGetProfile());
            return country;
        }

        /// <summary>
        /// The state machine's services with observers that do nothing.
        /// </summary>
        public static void StateMachineWithoutObservers(ContainerBuilder b)
        {
            b.RegisterType<ServiceContainer>().As<IServiceContainer>().SingleInstance();
            b.RegisterInstance(Recorder.Create<IInactiveTimeoutObserver>());
            b.RegisterInstance(Recorder.Create<ILifecheckDisconnectObserver>());
            b.RegisterInstance(Recorder.Create<IPermamentLocationTrackingObserver>());
        }

        public static async Task Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow + Wait;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                await Task.Delay(50);
            }
        }

        public static async Task Until(Func<Task<bool>> condition)
        {
            var end = DateTime.UtcNow + Wait;
            while (!await condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                await Task.Delay(50);
            }
        }

        /// <summary>
        /// The state machine is one for the process: what earlier containers' services told it goes.
        /// </summary>
        private static void reset()
        {
            Ioc.ResetResolver();
            var manager = StateMachine.Manager;
            var listeners = (IDictionary)typeof(ApplicationStateManager).GetField("_listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            lock (listeners)
            {
                listeners.Clear();
            }

            ((IDictionary)typeof(ApplicationStateHolder).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(StateMachine.StateHolder)).Clear();
        }

        /// <summary>
        /// Once the main thread has done what the test left it, the app's activities are finished too, so
        /// the next test starts them anew.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // Waited for here (an awaited continuation would go on on the main thread), unless the test
            // ends on the main thread.
            var quit = Xamarin.Forms.Device.InvokeOnMainThreadAsync(Xamarin.Forms.Device.PlatformServices.QuitApplication);
            if (Xamarin.Forms.Device.IsInvokeRequired)
            {
                quit.Wait();
            }

            Xamarin.Forms.Application.Current = null;
            reset();
            if (_server != null)
            {
                await _server.DisposeAsync();
            }

            File.Delete(_settingsPath);
            File.Delete(_hostsPath);
        }

        public Task StopServer() => _server.StopAsync();

        public void Dispose() => DisposeAsync().AsTask().Wait();

        string IConfigXmlParser.Get(string key) => key == "ResolverBaseUrl" ? ResolverBaseUrl : null;

        HttpClient IHttpClientFactory.CreateClient() => new HttpClient(new Recording(_answered));

        private class Recording : DelegatingHandler
        {
            private readonly List<string> _answered;

            public Recording(List<string> answered) : base(new HttpClientHandler())
            {
                _answered = answered;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var response = await base.SendAsync(request, cancellationToken);
                lock (_answered)
                {
                    _answered.Add($"{request.Method} {request.RequestUri.AbsolutePath} {(int)response.StatusCode}");
                }

                return response;
            }
        }
    }

    /// <summary>
    /// Records the calls made to an interface; tasks of bool answer <see cref="Answer"/>.
    /// </summary>
    public class Recorder : DispatchProxy
    {
        private readonly List<(string Method, object[] Args)> _calls = new List<(string, object[])>();

        public bool Answer = true;

        public static T Create<T>(bool answer = true) where T : class
        {
            var proxy = DispatchProxy.Create<T, Recorder>();
            ((Recorder)(object)proxy).Answer = answer;
            return proxy;
        }

        public static List<(string Method, object[] Args)> Calls(object proxy)
        {
            var recorder = (Recorder)proxy;
            lock (recorder._calls)
            {
                return recorder._calls.ToList();
            }
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (_calls)
            {
                _calls.Add((method.Name, args));
            }

            var type = method.ReturnType;
            return type == typeof(Task<bool>) ? Task.FromResult(Answer)
                : type == typeof(Task) ? Task.CompletedTask
                : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
