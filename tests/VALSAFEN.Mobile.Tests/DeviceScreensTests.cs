using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Autofac;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Droid;
using VALSAFEN.Mobile.Droid.FunctionTest;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Forms.Services;
using XLabs.Platform.Services;
using Xunit;
using Application = Android.App.Application;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The about and log, function test, Bluetooth button, beacon monitor and QR screens, through their
    /// view models in the app's container on the Android stand-in.
    /// </summary>
    [Collection("Global")]
    public class DeviceScreensTests
    {
        private readonly Context _context = Application.Context;
        private readonly NavigationPage _navigation = new NavigationPage(new ContentPage());

        public class LogPage : ContentPage
        {
        }

        [Fact]
        public async Task Function_test_reports_the_red_key_test_passed_and_a_user_test_answered_no_failed()
        {
            await using var app = await Global.StartApp(b => b.RegisterType<FunctionTestViewModel>());
            var viewModel = Ioc.Resolve<FunctionTestViewModel>();
            var sound = viewModel.UserTests.Single();
            var redKey = viewModel.DeviceTests.Single(t => t.Name == Resources.BluetoothButtonsSettingsTitle);

            sound.StartCommand.Execute(null);
            sound.NoCommand.Execute(null);
            Assert.Equal(Resources.FunctionTestFailed, sound.Result);

            _context.StartActivity(new Intent(_context, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask));
            redKey.StartCommand.Execute(null);
            Assert.True(RedButtonFunctionTest.IsTestRunning);
            new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Down, MainActivity.RedKey));
            new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Up, MainActivity.RedKey));

            await Global.Until(() => redKey.IsPassed == true);
            Assert.False(RedButtonFunctionTest.IsTestRunning);
            Assert.Equal(Resources.FunctionTestPassed, redKey.Result);
            Assert.False(EventHelper.IsEmergencyFired);
        }

        [Fact]
        public async Task Log_opened_from_about_shows_what_the_app_logged_and_clears_it()
        {
            await using var app = await Global.StartApp(b =>
            {
                b.RegisterType<AboutViewModel>();
                b.RegisterType<LogViewModel>();
                b.RegisterInstance<INavigationService>(new NavigationService(_navigation.Navigation));
            });
            ViewFactory.Register<LogPage, LogViewModel>();

            Ioc.Resolve<AboutViewModel>().OpenLogViewCommand.Execute(null);
            await Global.Until(() => _navigation.CurrentPage is LogPage);
            var log = (LogViewModel)_navigation.CurrentPage.BindingContext;
            log.IsLogLocal = true;
            Ioc.Resolve<ILogger>().Info("LogTest", "written for the log screen");

            Assert.Contains("[Info] LogTest written for the log screen", log.Log);
            log.ClearCommand.Execute(null);
            await Global.Until(() => log.Log == string.Empty);
        }
    }
}
