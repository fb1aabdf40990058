using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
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
        private readonly string _settingsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        public class StartupPage : ContentPage
        {
        }

        /// <summary>
        /// A service double: every call answers its default, so the auth service finds no registered user.
        /// </summary>
        public class Double : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                var type = method.ReturnType;
                return type == typeof(Task<bool>) ? Task.FromResult(false) : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        public void Dispose()
        {
            Ioc.ResetResolver();
            File.Delete(_settingsPath);
        }

        [Fact]
        public async Task Unregistered_user_gets_the_sign_up_form_and_an_inactive_app()
        {
            Ioc.ResetResolver();
            Ioc.EnsureInitialized(b =>
            {
                b.RegisterInstance<ISettings>(new FileSettings(_settingsPath));
                b.RegisterType<ServiceContainer>().As<IServiceContainer>().SingleInstance();
                b.RegisterInstance(DispatchProxy.Create<IAuthService, Double>());
                b.RegisterInstance(DispatchProxy.Create<IInactiveTimeoutObserver, Double>());
                b.RegisterInstance(DispatchProxy.Create<ILifecheckDisconnectObserver, Double>());
                b.RegisterInstance(DispatchProxy.Create<IPermamentLocationTrackingObserver, Double>());
            }, ViewFactory.Register<StartupPage, StartupViewModel>);
            var navigation = new NavigationPage(new ContentPage());

            await new NavigationService(navigation.Navigation).NavigateTo<StartupViewModel>(false);

            var page = Assert.IsType<StartupPage>(navigation.CurrentPage);
            var viewModel = Assert.IsType<StartupViewModel>(page.BindingContext);
            var changed = new TaskCompletionSource<string>();
            viewModel.PropertyChanged += (s, e) => changed.TrySetResult(e.PropertyName);
            // What the renderer does when the page is shown.
            page.SendAppearing();
            Assert.Equal(nameof(StartupViewModel.IsUserFormVisible), await changed.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.True(viewModel.IsUserFormVisible);
            Assert.Equal(ApplicationMode.Inactive, StateMachine.StateHolder.CurrentApplicationMode);
        }
    }
}
