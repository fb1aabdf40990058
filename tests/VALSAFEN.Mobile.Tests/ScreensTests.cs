using System.Linq;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The main screens' jobs through their view models (resolved from the app's container, as the views
    /// get them) and the controls their views bind them to, against stubs/Server with a registered user.
    /// </summary>
    [Collection("Global")]
    public class ScreensTests : IAsyncLifetime
    {
        private Global _app;

        public async Task InitializeAsync()
        {
            _app = await Global.StartApp();
            await _app.RegisterUser();
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Active, false);
        }

        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        [Fact]
        public async Task Emergency_button_held_down_raises_an_emergency_on_the_server_and_cancel_ends_it()
        {
            var emergency = Ioc.Resolve<EmergencyViewModel>();
            var button = new TapButton { BindingContext = emergency };
            button.SetBinding(TapButton.LongTapCommandProperty, nameof(EmergencyViewModel.FireEmergencyCommand));

            // The long press completes by itself on the third timer tick, while the button is held.
            ((IButtonController)button).SendPressed();
            await Global.Until(() => EventHelper.IsEmergencyFired);
            ((IButtonController)button).SendReleased();
            Assert.Equal(nameof(EventKind.Emergency), (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().Description);
            Assert.Equal(ButtonVisibility.Canceling, emergency.ButtonVisibility);

            emergency.CancelEmergencyCommand.Execute(null);
            await Global.Until(() => !EventHelper.IsFired);
            Assert.Equal((int)AlarmState.Canceled, (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().StateCode);
            Assert.Equal(ButtonVisibility.Shown, emergency.ButtonVisibility);
        }
    }
}
