using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using Microsoft.AspNetCore.Builder;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using IHttpClientFactory = VALSAFEN.Mobile.Common.Server.Intf.IHttpClientFactory;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Storages;
using VALSAFEN.Mobile.Droid;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The services behind the jobs, in the container the app builds (ConfigCommon and ConfigDroid
    /// on the Android stand-in), against stubs/Server on a free loopback port with a registered
    /// user. The test's own: the settings file, the resolver address and an HTTP client that
    /// records each answered request.
    /// </summary>
    [Collection("Global")]
    public class ServicesTests : IAsyncLifetime
    {
        private static readonly TimeSpan _Wait = TimeSpan.FromSeconds(10);

        private readonly string _settingsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly Resolver _resolver = new Resolver();
        private readonly RecordingHttpClientFactory _http = new RecordingHttpClientFactory();
        private WebApplication _server;
        private IContainer _container;
        private CountryDto _country;

        public async Task InitializeAsync()
        {
            _server = VALSAFEN.StubServer.Program.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _resolver.BaseUrl = _server.Urls.First() + "/";

            Ioc.ResetResolver();
            Xamarin.Forms.Forms.Init(Android.App.Application.Context, null);
            Ioc.EnsureInitialized(b =>
            {
                ConfigCommon.IocRegister(b);
                ConfigDroid.IocRegister(b);
                b.RegisterInstance<ISettings>(new FileSettings(_settingsPath));
                b.RegisterInstance<IConfigXmlParser>(_resolver);
                b.RegisterInstance<IHttpClientFactory>(_http);
                b.RegisterBuildCallback(c => _container = c);
            }, null, ConfigCommon.IocRegisterViewModel);

            var authService = Ioc.Resolve<IAuthService>();
            _country = (await authService.GetCountries()).First();
            Config.Account.SelectedCountry = _country;
            Assert.True(await authService.RegisterUser(new UserDto { FirstName = "Anna", LastName = "Berg", Organization = "Stadtwerke Nord", PhoneNumber = "+4915100000001" }));
            Assert.NotNull(await authService.RegisterAndGetProfile());
        }

        public async Task DisposeAsync()
        {
            Ioc.ResetResolver();
            await _server.DisposeAsync();
            File.Delete(_settingsPath);
        }

        [Fact]
        public void Every_service_ConfigCommon_and_ConfigDroid_register_resolves()
        {
            var failed = new List<string>();
            // Its IConnectionChecker (003 ConnectionChecker.cs) is not in the build yet.
            var notYet = typeof(VALSAFEN.Mobile.Droid.Observers.IConnectionCheckObserver);
            foreach (var service in _container.ComponentRegistry.Registrations.SelectMany(r => r.Services).OfType<TypedService>().Distinct().Where(s => s.ServiceType != notYet))
            {
                try
                {
                    if (_container.ResolveService(service) == null)
                    {
                        failed.Add(service.Description);
                    }
                }
                catch (Exception e)
                {
                    failed.Add(service.Description + ": " + e.GetBaseException().Message);
                }
            }

            Assert.True(failed.Count == 0, string.Join("\n", failed));
            Assert.Same(VALSAFEN.Mobile.Common.Service.NetworkStateListener.Instance, Ioc.Resolve<INetworkStateListener>());
        }

        [Fact]
        public void Alarm_list_is_shown_as_the_stored_profile_says()
        {
            Assert.True(Ioc.Resolve<IAlarmManager>().IsAlarmViewEnabled);
        }

        [Fact]
        public async Task Emergency_reaches_the_server_as_an_alarm_and_is_canceled()
        {
            Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
            var alarm = (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single();
            Assert.Equal(nameof(EventKind.Emergency), alarm.Description);

            Assert.True(await StateMachine.Manager.ChangeEmergencyState().CancelEvent());

            Assert.False(EventHelper.IsEmergencyFired);
            Assert.Equal((int)AlarmState.Canceled, (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().StateCode);
        }

        [Fact]
        public async Task Lifecheck_confirmed_in_time_raises_no_alarm_and_unconfirmed_raises_one()
        {
            var lifecheck = StateMachine.Manager.ChangeLifecheckState();
            Assert.True(await lifecheck.RunLifecheck(TimeSpan.FromSeconds(6)));
            await Task.Delay(TimeSpan.FromSeconds(3));
            Assert.True(await lifecheck.ResetLifecheckCountdown());

            // Past the first deadline (6 s), before the new one (9 s): confirmed, so still counting down.
            await Task.Delay(TimeSpan.FromSeconds(4.2));
            Assert.Equal(LifecheckState.Countdown, StateMachine.StateHolder.CurrentLifecheckState);
            Assert.Empty(await Ioc.Resolve<IAlarmProxy>().GetAlarms());

            await until(() => EventHelper.IsLifecheckFired);
            Assert.Equal(nameof(EventKind.Lifecheck), (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().Description);
            Assert.True(await lifecheck.CancelEvent());
        }

        [Fact]
        public async Task Status_observer_sends_its_check_to_the_server_once_the_package_is_connected()
        {
            Config.Application.PackageModeUpdateIntervalSeconds = 1;
            var statusObserver = Ioc.Resolve<IStatusObserver>();

            StateMachine.Manager.ChangePackageModeState().To(PackageMode.Connected);

            await until(() => _http.Answered.Contains("POST /portal/api/status 200"));
            statusObserver.Stop();
        }

        [Fact]
        public async Task Event_sent_while_the_server_is_down_is_sent_again_when_it_is_back()
        {
            var closedUrl = $"http://127.0.0.1:{closedPort()}/";
            _resolver.BaseUrl = closedUrl;
            Config.Account.SelectedCountry = new CountryDto { ID = _country.ID, Name = _country.Name, RegionId = _country.RegionId, RegionUrl = closedUrl };

            Assert.Equal(EmergencyState.Alarm, await StateMachine.Manager.ChangeEmergencyState().RunEmergency());
            Assert.True(Config.Events.IsNeedResendEvent);

            _resolver.BaseUrl = _server.Urls.First() + "/";
            Config.Account.SelectedCountry = _country;
            await StateMachine.Manager.ChangeEmergencyState().CancelEvent();

            // The emergency goes first, then its cancel.
            var alarm = (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single();
            Assert.Equal(nameof(EventKind.Emergency), alarm.Description);
            Assert.Equal((int)AlarmState.Canceled, alarm.StateCode);
            Assert.False(Config.Events.IsNeedResendEvent);
        }

        private static int closedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static async Task until(Func<bool> condition)
        {
            var end = DateTime.UtcNow + _Wait;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                await Task.Delay(100);
            }
        }

        private class Resolver : IConfigXmlParser
        {
            public string BaseUrl;

            public string Get(string key) => key == "ResolverBaseUrl" ? BaseUrl : null;
        }

        /// <summary>
        /// Clients whose answered requests are noted as "METHOD path status".
        /// </summary>
        private class RecordingHttpClientFactory : IHttpClientFactory
        {
            private readonly List<string> _answered = new List<string>();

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

            public HttpClient CreateClient() => new HttpClient(new Recording(_answered));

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
    }
}
