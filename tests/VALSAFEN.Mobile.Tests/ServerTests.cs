/*
 * Exercises the server-facing proxies and the auth service through the app's container. Each test
 * gets its own app from Global.StartApp in InitializeAsync and disposes it in DisposeAsync. Most
 * tests register a user first so that later calls carry a token. Tests then resolve services from
 * Ioc and check both what they return and the shared state they leave behind: Config.Account, the
 * state machine's StateHolder, and a toolbar list handed to the status bar service. Config and
 * StateMachine are reached statically, and the Global collection keeps these tests from running in
 * parallel with the other classes in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Settings.Abstractions;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The proxies and AuthService in the app's container against stubs/Server.
    /// </summary>
    [Collection("Global")]
    public class ServerTests : IAsyncLifetime
    {
        /// <summary>
        /// The app of the current test. xUnit builds a new instance of the class for every test, so
        /// each test starts and disposes its own app.
        /// </summary>
        private Global _app;

        /// <summary>
        /// No user is registered here. A test that needs a token calls RegisterUser itself, and the
        /// empty-URL test relies on starting without one.
        /// </summary>
        public async Task InitializeAsync()
        {
            _app = await Global.StartApp();
        }

        /// <summary>
        /// IAsyncLifetime wants a Task, so the ValueTask from the app's DisposeAsync is converted
        /// with AsTask.
        /// </summary>
        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        [Fact]
        public async Task Registered_user_is_found_by_the_resolver_and_gets_the_profile()
        {
            await _app.RegisterUser();
            // The token and the organization are cleared after registering. The asserts below can
            // then pass only if IsUserRegistered fetched both again, not if they were kept from
            // registration.
            Config.Account.AuthToken = string.Empty;
            Config.Account.UserProfile.Organization = string.Empty;

            Assert.True(await Ioc.Resolve<IAuthService>().IsUserRegistered(true));

            Assert.True(Ioc.Resolve<IAuthService>().IsAuthorized);
            Assert.Equal("Stadtwerke Nord", Config.Account.UserProfile.Organization);
            Assert.Equal("Anna", Config.Account.UserProfile.FirstName);
            Assert.True(Ioc.Resolve<IAlarmManager>().IsAlarmViewEnabled);
        }

        [Fact]
        public async Task Emergency_event_comes_back_as_an_alarm_whose_state_can_be_changed()
        {
            await _app.RegisterUser();
            // The event carries one position at 52.5/13.4. The test checks only that the server
            // accepts it as Created and lists it as an alarm.
            var gps = new LocationData { GpsData = new List<GpsPosition> { new GpsPosition { Latitude = 52.5, Longitude = 13.4 } } };

            var state = await Ioc.Resolve<IEventProxy>().SendEvent(new ValsafenEventDto { EventKind = EventKind.Emergency, Location = gps });

            Assert.Equal(EventState.Created, state);
            // Assert.Single checks that the fresh app holds exactly one alarm and returns it, so
            // the event just sent is its only source.
            var alarm = Assert.Single(await Ioc.Resolve<IAlarmProxy>().GetAlarms());
            Assert.Equal("Anna Berg", alarm.MemberName);
            Assert.Equal((int)AlarmState.Open, alarm.StateCode);
            // The new state goes with a comment, and the alarm the server returns must already
            // show Accepted.
            var accepted = await Ioc.Resolve<IAlarmProxy>().SetAlarmState("on my way", alarm.Id, AlarmState.Accepted);
            Assert.Equal((int)AlarmState.Accepted, accepted.StateCode);
        }

        [Fact]
        public async Task Stale_token_answered_401_registers_again_and_retries()
        {
            await _app.RegisterUser();
            // The server does not know this token, so the first status request fails. SendStatus
            // still returning true, together with a changed token, shows the proxy registered
            // again and repeated the request.
            Config.Account.AuthToken = "stale";

            Assert.True(await Ioc.Resolve<IStatusProxy>().SendStatus(new StatusDto { EventType = EventKind.StatusCheck }));
            Assert.NotEqual("stale", Config.Account.AuthToken);
        }

        [Fact]
        public async Task Empty_base_url_goes_to_the_empty_url_handler_until_the_portal_answers()
        {
            var toolbar = new List<ToolbarItem>();
            // The status bar service writes its problem items into this list, so the list shows
            // what the toolbar would display.
            Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(toolbar);

            // With no user registered there is no base URL yet, so SendStatus returns false and
            // the empty-URL item is added.
            Assert.False(await Ioc.Resolve<IStatusProxy>().SendStatus(new StatusDto()));

            Assert.Contains(toolbar, i => i.Text == Resources.EmptyUrlProblem);
            // Registering gives the proxies a URL, and the empty-URL item must be removed, leaving
            // the list empty.
            await _app.RegisterUser();
            Assert.Empty(toolbar);
        }

        [Fact]
        public void Lost_connection_shows_in_the_status_bar_until_the_network_is_connected_again()
        {
            var toolbar = new List<ToolbarItem>();
            Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(toolbar);
            var network = Ioc.Resolve<INetworkStateListener>();

            // The state changes are pushed straight into the listener, and the toolbar is checked
            // without awaiting, so the update is expected to happen synchronously.
            network.NetworkStateChanged(NetworkState.Disconnected);
            Assert.Contains(toolbar, i => i.Text == Resources.ConnectionProblem);
            network.NetworkStateChanged(NetworkState.Connected);
            Assert.Empty(toolbar);
        }

        [Fact]
        public async Task Locked_account_is_refused_with_423_but_its_test_emergency_is_taken_and_ends_the_lock()
        {
            // This second user is the one the test expects the server to refuse with 423.
            await _app.RegisterUser(new UserDto { FirstName = "Tim", LastName = "Roth", Organization = "Chemiepark West", PhoneNumber = "+4915100000013" });
            var toolbar = new List<ToolbarItem>();
            Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(toolbar);

            // The refused status call returns false, switches the forbidden state on and shows its
            // toolbar item.
            Assert.False(await Ioc.Resolve<IStatusProxy>().SendStatus(new StatusDto { EventType = EventKind.StatusCheck }));
            Assert.Equal(ForbiddenState.On, StateMachine.StateHolder.CurrentForbiddenState);
            Assert.Contains(toolbar, i => i.Text == Resources.ForbiddenState);

            // Even while locked, this emergency must be accepted, and its success switches the
            // forbidden state off and clears the toolbar.
            Assert.True(await Ioc.Resolve<IEmergencyService>().FireEmergency(true, 0));
            Assert.Equal(ForbiddenState.Off, StateMachine.StateHolder.CurrentForbiddenState);
            Assert.Empty(toolbar);
        }

        [Fact]
        public async Task Email_code_is_valid_only_as_mailed()
        {
            var emailProxy = Ioc.Resolve<EmailProxy>();
            // The validation code is read from console output. Console.Out is swapped for a
            // StringWriter while the code is sent and restored in finally, so a failing send does
            // not leave the console redirected for other tests.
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
            // Takes the digits that follow the label in the captured text.
            var code = Regex.Match(mail.ToString(), @"confirmation code: (\d+)").Groups[1].Value;

            // The wrong code always differs from the mailed one. If the mailed code is 111111 the
            // test sends 222222, otherwise it sends 111111.
            Assert.NotEqual(EmailValidationStatus.Valid, (await emailProxy.ValidateCode("anna.berg@example.org", code == "111111" ? "222222" : "111111")).Status);
            var valid = await emailProxy.ValidateCode("anna.berg@example.org", code);
            Assert.Equal(EmailValidationStatus.Valid, valid.Status);
            // A valid code also returns the user the address belongs to.
            Assert.Equal("Berg", valid.User.LastName);
        }
    }
}
