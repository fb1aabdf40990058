using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Autofac;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Server.NetworkErrors;
using VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Storages;
using VALSAFEN.Mobile.Common.Utilities;
using Xunit;
using JsonSerializer = XLabs.Serialization.JsonNET.JsonSerializer;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The proxies and AuthService against stubs/Server, started in-process on a free loopback port.
    /// </summary>
    [Collection("Global")]
    public class ServerTests : IAsyncLifetime
    {
        private WebApplication _server;

        public async Task InitializeAsync()
        {
            _server = VALSAFEN.StubServer.Program.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            var resolverBaseUrl = _server.Urls.First() + "/";

            Recorder.Calls.Clear();
            Ioc.ResetResolver();
            Ioc.EnsureInitialized(builder => register(builder, resolverBaseUrl));
        }

        public async Task DisposeAsync()
        {
            Ioc.ResetResolver();
            await _server.DisposeAsync();
        }

        [Fact]
        public async Task Registered_user_is_found_by_the_resolver_and_gets_the_profile()
        {
            await registerUser();
            Config.Account.AuthToken = string.Empty;
            Config.Account.UserProfile.Organization = string.Empty;

            Assert.True(await Ioc.Resolve<IAuthService>().IsUserRegistered(true));

            Assert.True(Ioc.Resolve<IAuthService>().IsAuthorized);
            Assert.Equal("Stadtwerke Nord", Config.Account.UserProfile.Organization);
            Assert.Equal("Anna", Config.Account.UserProfile.FirstName);
        }

        [Fact]
        public async Task Emergency_event_comes_back_as_an_alarm_whose_state_can_be_changed()
        {
            await registerUser();
            var gps = new LocationData { GpsData = new List<GpsPosition> { new GpsPosition { Latitude = 52.5, Longitude = 13.4 } } };

            var state = await Ioc.Resolve<IEventProxy>().SendEvent(new ValsafenEventDto { EventKind = EventKind.Emergency, Location = gps });

            Assert.Equal(EventState.Created, state);
            var alarm = Assert.Single(await Ioc.Resolve<IAlarmProxy>().GetAlarms());
            Assert.Equal("Anna Berg", alarm.MemberName);
            Assert.Equal((int)AlarmState.Open, alarm.StateCode);
            var accepted = await Ioc.Resolve<IAlarmProxy>().SetAlarmState("on my way", alarm.Id, AlarmState.Accepted);
            Assert.Equal((int)AlarmState.Accepted, accepted.StateCode);
        }

        [Fact]
        public async Task Stale_token_answered_401_registers_again_and_retries()
        {
            await registerUser();
            Config.Account.AuthToken = "stale";

            Assert.True(await Ioc.Resolve<IStatusProxy>().SendStatus(new StatusDto { EventType = EventKind.StatusCheck }));
            Assert.NotEqual("stale", Config.Account.AuthToken);
        }

        [Fact]
        public async Task Empty_base_url_goes_to_the_empty_url_handler()
        {
            Assert.False(await Ioc.Resolve<IStatusProxy>().SendStatus(new StatusDto()));

            Assert.Contains(nameof(IStatusBarService.ShowEmptyUrlProblems), Recorder.Calls);
        }

        [Fact]
        public async Task Email_code_is_valid_only_as_mailed()
        {
            var emailProxy = Ioc.Resolve<EmailProxy>();
            var console = Console.Out;
            var mail = new StringWriter();
            Console.SetOut(mail);
            try
            {
                Assert.Equal(EmailValidationStatus.Waiting, (await emailProxy.SendValidationCode("anna.berg@example.org")).Status);
            }
            finally
            {
                Console.SetOut(console);
            }
            var code = Regex.Match(mail.ToString(), @"code: (\d+)").Groups[1].Value;

            Assert.NotEqual(EmailValidationStatus.Valid, (await emailProxy.ValidateCode("anna.berg@example.org", code == "111111" ? "222222" : "111111")).Status);
            var valid = await emailProxy.ValidateCode("anna.berg@example.org", code);
            Assert.Equal(EmailValidationStatus.Valid, valid.Status);
            Assert.Equal("Berg", valid.User.LastName);
        }

        /// <summary>
        /// Picks the seed's first country (its portal) and registers Anna Berg of Stadtwerke Nord.
        /// </summary>
        private static async Task registerUser()
        {
            var authService = Ioc.Resolve<IAuthService>();
            Config.Account.SelectedCountry = (await authService.GetCountries()).First();
            Assert.True(await authService.RegisterUser(new UserDto { FirstName = "Anna", LastName = "Berg", Organization = "Stadtwerke Nord", PhoneNumber = "+4915100000001" }));
            Assert.NotNull(await authService.RegisterAndGetProfile());
        }

        /// <summary>
        /// The registrations ConfigCommon makes for the server layer and the settings; the
        /// platform's logger, status bar, alert and network listener are recorders.
        /// </summary>
        private static void register(ContainerBuilder container, string resolverBaseUrl)
        {
            container.RegisterInstance<ISettings>(new FileSettings(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json")));
            container.RegisterType<ApplicationSettings>().As<IApplicationSettings>().SingleInstance();
            container.RegisterType<AccountSettings>().As<IAccountSettings>().SingleInstance();
            container.RegisterType<BeaconSettings>().As<IBeaconSettings>().SingleInstance();
            container.RegisterInstance<IConfigXmlParser>(new ResolverConfig(resolverBaseUrl));

            var jsonSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat, MissingMemberHandling = MissingMemberHandling.Ignore };
            container.Register<XLabs.Serialization.IJsonSerializer>(ctx => new JsonSerializer { Settings = jsonSettings }).SingleInstance();
            container.RegisterType<EventProxy>().As<IEventProxy>();
            container.RegisterType<StatusProxy>().As<IStatusProxy>();
            container.RegisterType<AlarmProxy>().As<IAlarmProxy>();
            container.RegisterType<EmailProxy>().As<EmailProxy>();
            container.RegisterType<UserProxy>().AsSelf();
            container.RegisterType<RestClient>().As<IRestClient>();
            container.RegisterType<RestRequest>().As<IRestRequest>();
            container.RegisterType<HttpClientFactory>().As<IHttpClientFactory>();
            container.RegisterType<NetworkErrorFacade>().AsSelf();
            container.RegisterType<UnauthorizedErrorHandler>().AsSelf();
            container.RegisterType<NoConnectionErrorHandler>().AsSelf();
            container.RegisterType<InternalServerErrorHandler>().AsSelf();
            container.RegisterType<ServiceUnavailableErrorHandler>().AsSelf();
            container.RegisterType<UnknownErrorHandler>().AsSelf();
            container.RegisterType<EmptyUrlErrorHandler>().AsSelf();
            container.RegisterType<ForbiddenErrorHandler>().AsSelf();
            container.RegisterType<AuthService>().As<IAuthService>().SingleInstance();

            container.Register(ctx => DispatchProxy.Create<ILogger, Recorder>());
            container.Register(ctx => DispatchProxy.Create<IStatusBarService, Recorder>());
            container.Register(ctx => DispatchProxy.Create<IAlertTask, Recorder>());
            container.Register(ctx => DispatchProxy.Create<INetworkStateListener, Recorder>());
        }

        private class ResolverConfig : IConfigXmlParser
        {
            private readonly string _resolverBaseUrl;

            public ResolverConfig(string resolverBaseUrl)
            {
                _resolverBaseUrl = resolverBaseUrl;
            }

            public string Get(string key) => key == "ResolverBaseUrl" ? _resolverBaseUrl : null;
        }

        /// <summary>
        /// Records the names of the methods called on a platform service.
        /// </summary>
        public class Recorder : DispatchProxy
        {
            public static readonly List<string> Calls = new List<string>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                lock (Calls)
                    Calls.Add(targetMethod.Name);
                return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
            }
        }
    }
}
