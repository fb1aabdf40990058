using System;
using System.Threading.Tasks;
using Autofac;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.ViewModels.Introductions;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Forms.Services;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The introduction screen, paired with its view model and opened by view model as the app does it.
    /// </summary>
    [Collection("Global")]
    public class IntroductionTests : IDisposable
    {
        private Global _global;

        public class StartupPage : ContentPage
        {
        }

        public void Dispose() => _global?.Dispose();

        [Fact]
        public async Task Unregistered_user_gets_the_sign_up_form_and_an_inactive_app()
        {
            // The auth service finds no registered user.
            _global = Global.Init(b =>
            {
                Global.StateMachineWithoutObservers(b);
                b.RegisterInstance(Recorder.Create<IAuthService>(false));
            }, ViewFactory.Register<StartupPage, StartupViewModel>);
            var navigation = new NavigationPage(new ContentPage());

            await new NavigationService(navigation.Navigation).NavigateTo<StartupViewModel>(false);

            var page = Assert.IsType<StartupPage>(navigation.CurrentPage);
            var viewModel = Assert.IsType<StartupViewModel>(page.BindingContext);
            var changed = new TaskCompletionSource<string>();
            viewModel.PropertyChanged += (s, e) => changed.TrySetResult(e.PropertyName);
            // What the renderer does when the page is shown.
            page.SendAppearing();
            Assert.Equal(nameof(StartupViewModel.IsUserFormVisible), await changed.Task.WaitAsync(Global.Wait));
            Assert.True(viewModel.IsUserFormVisible);
            Assert.Equal(ApplicationMode.Inactive, StateMachine.StateHolder.CurrentApplicationMode);
        }
    }
}
