/*
 * Runs the alarm and message screens through their view models against a fresh app per test.
 * Global.StartApp starts it with the dialog service swapped for a recorder, so dialog calls and
 * their callbacks can be read back. Screens are pushed with the app's NavigationService onto a
 * local NavigationPage and sent Appearing by hand, and each new view model is read from the pushed
 * page's BindingContext. Alarm tests first create another member's emergency under a second device
 * id and restore the phone's own id, and only then register the phone's user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Plugin.Settings.Abstractions;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.UI;
using VALSAFEN.Mobile.Common.UI.ViewsXaml;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Forms.Services;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The organisation's alarm list with an alarm's details, and the messages, opened by view model
    /// as the app does it against stubs/Server, their views on App's styles. Jonas Keller, a second
    /// member of Anna's organisation, has a phone of his own.
    /// </summary>
    [Collection("Global")]
    public class AlarmAndMessageTests : IAsyncLifetime
    {
        /// <summary>
        /// Registered into the container at start, so view models get it as their IDialogService;
        /// the protocol test takes the OK callback out of its recorded ShowInputDialog call.
        /// </summary>
        private readonly IDialogService _dialogService = Recorder.Create<IDialogService>();
        /// <summary>
        /// Root onto which open and ShowAlarmDetails push; after each push, CurrentPage is the new
        /// screen.
        /// </summary>
        private readonly NavigationPage _navigation = new NavigationPage(new ContentPage());
        private Global _app;

        public async Task InitializeAsync()
        {
            // App is created only after StartApp has finished, and becomes Application.Current so
            // views built later pick up its styles.
            _app = await Global.StartApp(b => b.RegisterInstance(_dialogService));
            Application.Current = new App();
        }

        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        [Fact]
        public async Task Emergency_of_another_member_shows_in_the_list_own_alarms_marked_or_hidden()
        {
            // Two open alarms: the other member's from the helper below, then the phone's own
            // user's, which lists second.
            await raiseEmergencyAsJonas();
            await _app.RegisterUser();
            await Ioc.Resolve<IEventProxy>().SendEvent(new ValsafenEventDto { EventKind = EventKind.Emergency });

            // The main screens, on the Emergency tab, read the open alarms' count for the feature bar's top row,
            // which shows while it has the count, the group size or a headset to show.
            var featureBar = Ioc.Resolve<FeatureBarViewModel>();
            // CreatePage builds the tabbed main screen with its view model; Children[1] is the
            // Emergency tab, and SendAppearing does what a renderer would.
            var home = (HomeView)ViewFactory.CreatePage<HomeViewModel, HomeView>();
            home.CurrentPage = home.Children[1];
            home.SendAppearing();
            await Global.Until(() => featureBar.AlarmCount == 2);
            Assert.True(featureBar.IsTopFrameVisible && featureBar.IsGroupSizeEnabled);
            ((AlarmManager)Ioc.Resolve<IAlarmManager>()).IsAlarmViewEnabled = false;
            Config.Account.UserProfile.GroupEnabled = false;
            Ioc.Resolve<IAudioDeviceManager>().SetWiredHeadsetState(true);
            Config.Account.UserProfile.RaiseUserProfileUpdated();
            Assert.True(featureBar.IsTopFrameVisible);
            Ioc.Resolve<IAudioDeviceManager>().SetWiredHeadsetState(false);
            Assert.False(featureBar.IsTopFrameVisible);

            var alarms = await open<AlarmsViewModel>();
            await Global.Until(() => alarms.AlarmsList.Count == 2);

            // The other member's alarm is Raised with a GPS position, from the coordinates the
            // helper sent.
            Assert.True(alarms.IsOwnAlarmNeeded);
            Assert.Equal(new[] { ("Jonas Keller", false), ("Anna Berg", true) }, alarms.AlarmsList.Select(a => (a.UserName, a.IsOwnAlarm)));
            Assert.Equal(AlarmState.Raised, alarms.AlarmsList[0].AlarmState);
            Assert.Equal(PositionType.GPS, alarms.AlarmsList[0].PositionType);
            Assert.Equal(2, Ioc.Resolve<IAlarmManager>().AlarmCount);
            // With HideOwnAlarms set, the next LoadAlarms drops the own alarm, IsOwnAlarmNeeded
            // turns false and the manager's count goes from 2 to 1.
            Config.Application.HideOwnAlarms = true;
            await alarms.LoadAlarms();
            Assert.False(alarms.IsOwnAlarmNeeded);
            Assert.Equal("Jonas Keller", Assert.Single(alarms.AlarmsList).UserName);
            Assert.Equal(1, Ioc.Resolve<IAlarmManager>().AlarmCount);
        }

        [Fact]
        public async Task Alarm_opened_from_a_notification_is_accepted_closed_and_given_a_protocol_on_the_server()
        {
            await raiseEmergencyAsJonas();
            await _app.RegisterUser();
            var alarmProxy = Ioc.Resolve<IAlarmProxy>();
            var alarms = await open<AlarmsViewModel>();

            // Only one alarm exists here, since the phone's user sends none; ShowAlarmDetails with
            // its server id pushes the details screen.
            await alarms.ShowAlarmDetails((await alarmProxy.GetAlarms()).Single().Id);

            var details = Assert.IsType<AlarmDetailsViewModel>(_navigation.CurrentPage.BindingContext);
            // The detail address carries the 52.5 / 13.4 position the helper sent.
            Assert.Equal("https://www.openstreetmap.org/?mlat=52.5&mlon=13.4", details.AlarmDetailUrl);
            // Accept, rescue plan and close run in that order, each awaited before the next, since
            // the commands finish asynchronously.
            details.AcceptCommand.Execute(null);
            await Global.Until(() => details.AlarmState == AlarmState.Accepted);
            details.ReadRescuePlanCommand.Execute(null);
            await Global.Until(() => _navigation.CurrentPage.BindingContext is RescuePlanViewModel);
            Assert.EndsWith("/rettungsplan.pdf", ((RescuePlanViewModel)_navigation.CurrentPage.BindingContext).RescuePlanUrl);
            Assert.True(details.IsCloseButtonVisible);
            details.CloseCommand.Execute(null);
            await Global.Until(() => details.AlarmState == AlarmState.Closed);
            Assert.Equal((int)AlarmState.Closed, (await alarmProxy.GetAlarms()).Single().StateCode);

            details.SendProtocolCommand.Execute(null);
            // Argument 3 of ShowInputDialog is the OK callback; calling it with a text is the user
            // confirming the protocol.
            var onOk = (Action<string>)Recorder.Calls(_dialogService).Single(c => c.Method == nameof(IDialogService.ShowInputDialog)).Args[3];
            onOk("valve shut, no injuries");
            // The portal's alarm API is read with the app's own token under AuthTokenHeadersKey
            // and polled until the text shows as ActionText.
            var http = new HttpClient();
            http.DefaultRequestHeaders.Add("AuthTokenHeadersKey", Config.Account.AuthToken);
            await Global.Until(() => http.GetStringAsync(_app.ServerUrl + "portal/api/alarms").Result.Contains("\"ActionText\":\"valve shut, no injuries\""));
            Assert.Equal(AlarmState.Closed, details.AlarmState);
        }

        [Fact]
        public async Task Message_list_loads_and_opens_a_message_with_its_link()
        {
            await _app.RegisterUser();
            var messages = await open<MessageViewModel>();
            await Global.Until(() => messages.CurrentCount == 2);

            // Opening the first message pushes its detail screen onto the same navigation root.
            messages.OpenDetailView(messages.Messages[0]);

            var message = Assert.IsType<MessageDetailViewModel>(_navigation.CurrentPage.BindingContext);
            Assert.Equal(("Pumpwerk Ost", "Leitwarte", MessageType.Dialog), (message.Title, message.From, message.Type));
            Assert.True(message.IsLink);
            Assert.Equal("https://www.example.org/stadtwerke-nord/pumpwerk-ost", message.MessageLink);
            // The text is split at the link: the part before, the link and the part after join
            // back into the whole message.
            Assert.Equal(message.Message, message.MessagePart1 + message.MessageLink + message.MessagePart2);
        }

        /// <summary>
        /// Pushes the screen and shows it, as the renderer does.
        /// </summary>
        private async Task<T> open<T>() where T : class, IViewModel
        {
            await new NavigationService(_navigation.Navigation).NavigateTo<T>(false);
            _navigation.CurrentPage.SendAppearing();
            // The cast fails if the page registered for T binds a different view model.
            return (T)_navigation.CurrentPage.BindingContext;
        }

        /// <summary>
        /// Jonas registers his phone, raises an emergency at a position, and the phone is Anna's again.
        /// </summary>
        private static async Task raiseEmergencyAsJonas()
        {
            // The phone's device id is saved and replaced through ISettings under
            // Config.Application.DeviceId's own key, so this registration is for a second device.
            var settings = Ioc.Resolve<ISettings>();
            var deviceId = Config.Application.DeviceId;
            settings.AddOrUpdateValue(nameof(Config.Application.DeviceId), "jonas-phone");
            var authService = Ioc.Resolve<IAuthService>();
            // A country is chosen first, since it sets the portal address the registration goes
            // to, as ConfigurationTests shows.
            Config.Account.SelectedCountry = (await authService.GetCountries()).First();
            Assert.True(await authService.RegisterUser(new UserDto { FirstName = "Jonas", LastName = "Keller", Organization = "Stadtwerke Nord", PhoneNumber = "+4915100000002" }));
            Assert.True(await authService.RegisterDevice());
            var gps = new LocationData { GpsData = new List<GpsPosition> { new GpsPosition { Latitude = 52.5, Longitude = 13.4 } } };
            // The server answers Created for the new emergency; its position is what the alarm
            // list and detail address later show.
            Assert.Equal(EventState.Created, await Ioc.Resolve<IEventProxy>().SendEvent(new ValsafenEventDto { EventKind = EventKind.Emergency, Location = gps }));
            // Restoring the id makes the later RegisterUser register the phone's own user on its
            // original device.
            settings.AddOrUpdateValue(nameof(Config.Application.DeviceId), deviceId);
        }
    }
}
