/*
 * Drives device-facing screens through their view models. Each test starts its own app with
 * Global.StartApp in an await using and adds to the container only what its screen needs: the view
 * model type, a NavigationService over the local NavigationPage, or a recorder. Hardware is driven
 * from the test side: advertising data and GATT notifications go through the default
 * BluetoothAdapter, and key presses go through Instrumentation into MainActivity. Because that
 * adapter is process-wide, every test that puts a device in range takes it out again in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Views;
using Autofac;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.UI.ViewsXaml;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Droid;
using VALSAFEN.Mobile.Droid.FunctionTest;
using VALSAFEN.Mobile.Droid.Services;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Forms.Services;
using XLabs.Platform.Services;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;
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
        private const string _ButtonAddress = "00:00:00:00:01:0A";
        private const string _BeaconAddress = "C3:00:00:00:00:02";
        private readonly Context _context = Application.Context;
        private readonly BluetoothAdapter _bluetooth = BluetoothAdapter.DefaultAdapter;
        /// <summary>
        /// Root for screens that NavigationService opens; once the wait succeeds, CurrentPage is
        /// the opened view.
        /// </summary>
        private readonly NavigationPage _navigation = new NavigationPage(new ContentPage());

        [Fact]
        public async Task Function_test_reports_the_red_key_test_passed_and_a_user_test_answered_no_failed()
        {
            // RegisterType makes the view model resolvable from the container.
            await using var app = await Global.StartApp(b => b.RegisterType<FunctionTestViewModel>());
            var viewModel = Ioc.Resolve<FunctionTestViewModel>();
            var sound = viewModel.UserTests.Single();
            var redKey = viewModel.DeviceTests.Single(t => t.Name == Resources.RedButtonTitle);

            // Answering No to the user test fails it at once, with no waiting.
            sound.StartCommand.Execute(null);
            sound.NoCommand.Execute(null);
            Assert.Equal(Resources.FunctionTestFailed, sound.Result);

            // MainActivity must be running for Instrumentation's key events to reach the red-key
            // test; Down then Up is one short press.
            _context.StartActivity(new Intent(_context, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask));
            redKey.StartCommand.Execute(null);
            Assert.True(RedButtonFunctionTest.IsTestRunning);
            new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Down, MainActivity.RedKey));
            new Instrumentation().SendKeySync(new KeyEvent(KeyEventActions.Up, MainActivity.RedKey));

            await Global.Until(() => redKey.IsPassed == true);
            // The test ends itself on the press, and the press during it raised no emergency.
            Assert.False(RedButtonFunctionTest.IsTestRunning);
            Assert.Equal(Resources.FunctionTestPassed, redKey.Result);
            Assert.False(EventHelper.IsEmergencyFired);
        }

        [Fact]
        public async Task About_names_the_product_and_its_log_shows_what_the_app_logged_and_clears_it()
        {
            await using var app = await Global.StartApp(b =>
            {
                b.RegisterType<AboutViewModel>();
                b.RegisterType<LogViewModel>();
                b.RegisterInstance<INavigationService>(new NavigationService(_navigation.Navigation));
            });
            // Maps LogView to LogViewModel so navigating to the log creates that page.
            ViewFactory.Register<LogView, LogViewModel>();

            Assert.Equal(Resources.ApplicationNameTitle, Ioc.Resolve<AboutViewModel>().ProductName);
            Ioc.Resolve<AboutViewModel>().OpenLogViewCommand.Execute(null);
            await Global.Until(() => _navigation.CurrentPage is LogView);
            var log = (LogViewModel)_navigation.CurrentPage.BindingContext;
            // The local log is switched on before the logger writes, and the line shows as level,
            // tag and text.
            log.IsLogLocal = true;
            Ioc.Resolve<ILogger>().Info("LogTest", "written for the log screen");

            Assert.Contains("[Info] LogTest written for the log screen", log.Log);
            log.ClearCommand.Execute(null);
            await Global.Until(() => log.Log == string.Empty);
        }

        [Fact]
        public async Task Beacon_hint_of_the_feature_bar_opens_the_monitor_which_lists_the_beacons_in_range_while_shown()
        {
            await using var app = await Global.StartApp(b => b.RegisterInstance<INavigationService>(new NavigationService(_navigation.Navigation)));
            ViewFactory.Register<BeaconMonitorView, BeaconMonitorViewModel>();

            // The feature bar's command navigates to the monitor registered with ViewFactory
            // above.
            Ioc.Resolve<FeatureBarViewModel>().BeaconHintMessageCommand.Execute(null);

            await Global.Until(() => _navigation.CurrentPage is BeaconMonitorView);
            var monitor = (BeaconMonitorViewModel)_navigation.CurrentPage.BindingContext;
            // iBeacon f7826da6-4fa2-4e98-8024-bc5b71e0893e, major 1, minor 2.
            _bluetooth.SetDeviceInRange(_BeaconAddress, new byte[] { 0x1A, 0xFF, 0x4C, 0x00, 0x02, 0x15 }
                .Concat(Convert.FromHexString("f7826da64fa24e988024bc5b71e0893e")).Concat(new byte[] { 0x00, 0x01, 0x00, 0x02, 0xC5 }).ToArray(), -60);
            try
            {
                // Beacon tracking follows the screen: On while it is shown, Off once it
                // disappears, and beacons are listed only in between.
                _navigation.CurrentPage.SendAppearing();
                Assert.Equal(BeaconTracking.On, StateMachine.StateHolder.CurrentBeaconTracking);
                await Global.Until(() => monitor.Beacons.Any(b => b.Uuid == "f7826da6-4fa2-4e98-8024-bc5b71e0893e" && b.Minor == 2));
                _navigation.CurrentPage.SendDisappearing();
                Assert.Equal(BeaconTracking.Off, StateMachine.StateHolder.CurrentBeaconTracking);
            }
            finally
            {
                // Null data and signal 0 take the beacon out of range for later tests.
                _bluetooth.SetDeviceInRange(_BeaconAddress, null, 0);
            }
        }

        [Fact]
        public async Task Scanned_qr_code_with_a_web_address_is_opened_in_the_browser_once()
        {
            // Recorder as the platform feature service, so the Browse call and its address can be
            // read back.
            var browser = Recorder.Create<IPlatformFeatureService>();
            await using var app = await Global.StartApp(b => b.RegisterInstance(browser));
            ViewFactory.Register<QrScannerView, QrScanningViewModel>();
            var page = ViewFactory.CreatePage<QrScanningViewModel, QrScannerView>();
            // The page's content is the ZXing scanner view; frames are fed to it directly with
            // ProcessFrame.
            var scanner = (ZXingScannerView)page.Content;
            page.SendAppearing();

            // Two codes in a row: only the first address is opened, and scanning stops after it.
            scanner.ProcessFrame(qrCode("https://example.org/site/7"));
            scanner.ProcessFrame(qrCode("https://example.org/site/8"));

            await Global.Until(() => Recorder.Calls(browser).Count > 0);
            // An empty main-thread call lets work already queued there run before the single call
            // is asserted.
            await Device.InvokeOnMainThreadAsync(() => { });
            Assert.Equal(("Browse", "https://example.org/site/7"), Recorder.Calls(browser).Select(c => (c.Method, (string)c.Args[0])).Single());
            Assert.False(scanner.IsScanning);
        }

        [Fact]
        public async Task Scanned_bluetooth_button_connects_and_its_press_held_raises_an_emergency()
        {
            await using var app = await Global.StartApp(b => b.RegisterType<RemoteButtonScanViewModel>());
            await app.RegisterUser();
            // Active mode and a running MainActivity are set up before the button's press, as in
            // the red key test in DroidTests.
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Active, false);
            _context.StartActivity(new Intent(_context, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask));
            var viewModel = Ioc.Resolve<RemoteButtonScanViewModel>();
            var countdown = new TaskCompletionSource<EventKind>();
            // Captures the event kind of the first countdown the press starts.
            MessagingCenter.Subscribe<Tuple<EventKind, int>>(this, "CountdownStarted", e => countdown.TrySetResult(e.Item1));
            buttonInRange();
            try
            {
                viewModel.OnViewAppearing();
                await Global.Until(() => viewModel.Buttons.Count == 1);
                Assert.Equal("Button: 266", viewModel.Buttons[0].Aliase);
                // Selecting the scanned button connects to it.
                viewModel.SelectedButton = viewModel.Buttons[0];
                await Global.Until(() => viewModel.Buttons.Single().IsConnected);

                // Value 1 on the click characteristic is the press held; the 0 sent later releases
                // it.
                _bluetooth.NotifyCharacteristic(_ButtonAddress, DroidBluetoothButtonManager.ClickCharacteristic, new byte[] { 1 });

                // The countdown reports ValsafenEvent, while the alarm it leads to reaches the
                // server as Emergency.
                Assert.Equal(EventKind.ValsafenEvent, await countdown.Task.WaitAsync(Global.Wait));
                await Global.Until(() => EventHelper.IsEmergencyFired);
                _bluetooth.NotifyCharacteristic(_ButtonAddress, DroidBluetoothButtonManager.ClickCharacteristic, new byte[] { 0 });
                Assert.Equal(nameof(EventKind.Emergency), (await Ioc.Resolve<IAlarmProxy>().GetAlarms()).Single().Description);
            }
            finally
            {
                // The scan is stopped, the button disconnected and taken out of range, the
                // subscription removed and the emergency cancelled, so none of it outlives the
                // test in the shared state.
                viewModel.OnViewDisappearing();
                Ioc.Resolve<IBluetoothButtonManager2>().Disconnect();
                _bluetooth.SetDeviceInRange(_ButtonAddress, null, 0);
                MessagingCenter.Unsubscribe<Tuple<EventKind, int>>(this, "CountdownStarted");
                await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
            }
        }

        [Fact]
        public async Task Button_gone_out_of_range_shows_as_lost_until_the_feature_bar_reconnects_it()
        {
            await using var app = await Global.StartApp();
            // The status bar service writes its problem items into this list, which is read on the
            // main thread.
            var problems = new List<ToolbarItem>();
            Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(problems);
            var manager = Ioc.Resolve<IBluetoothButtonManager2>();
            buttonInRange();
            try
            {
                manager.Connect(new BleButton { Name = "Button", Address = _ButtonAddress });
                await Global.Until(() => manager.IsButtonConnected);

                // Out of range, the button drops to Disconnected and a not-connected problem
                // appears; back in range, the feature bar's reconnection clears it.
                _bluetooth.SetDeviceInRange(_ButtonAddress, null, 0);
                await Global.Until(() => manager.ConnectedButton.State == ButtonState.Disconnected);
                await Device.InvokeOnMainThreadAsync(() => Assert.Contains(problems, p => p.Text == Resources.ButtonNotConnectedProblem));

                buttonInRange();
                Ioc.Resolve<FeatureBarViewModel>().ReconnectionCommand.Execute(null);
                await Global.Until(() => manager.IsButtonConnected);
                await Device.InvokeOnMainThreadAsync(() => Assert.Empty(problems));
            }
            finally
            {
                manager.Disconnect();
                _bluetooth.SetDeviceInRange(_ButtonAddress, null, 0);
            }
        }

        private static LuminanceSource qrCode(string text)
        {
            // The QR matrix becomes one grey byte per pixel, row by row: a set module is black 0,
            // any other white 255. In a 200-wide matrix, pixel x 3, y 1 lands at index 1 * 200 + 3
            // = 203.
            var matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 200, 200);
            var pixels = new byte[matrix.Width * matrix.Height];
            for (var y = 0; y < matrix.Height; y++)
            {
                for (var x = 0; x < matrix.Width; x++)
                {
                    pixels[y * matrix.Width + x] = matrix[x, y] ? (byte)0 : (byte)255;
                }
            }

            return new RGBLuminanceSource(pixels, matrix.Width, matrix.Height, RGBLuminanceSource.BitmapFormat.Gray8);
        }

        /// <summary>
        /// A button advertises its name and its service with the battery level, and serves its click characteristic.
        /// </summary>
        private void buttonInRange()
        {
            _bluetooth.SetDeviceInRange(_ButtonAddress, new byte[] { 7, 0x09, (byte)'B', (byte)'u', (byte)'t', (byte)'t', (byte)'o', (byte)'n', 4, 0x16, 0xE0, 0xFF, 90 }, -60);
            // The click characteristic under the button service is what a connection finds and
            // what NotifyCharacteristic later writes to.
            _bluetooth.AddGattCharacteristic(_ButtonAddress, DroidBluetoothButtonManager.ButtonService, DroidBluetoothButtonManager.ClickCharacteristic);
        }
    }
}
