/*
 * Sends periodic status checks to the server while the package mode counts as connected. Run
 * starts a timer at PackageModeUpdateIntervalSeconds that calls SendStatus. Each package mode
 * change from the state machine restarts or stops that timer through startIfNeeded. On iOS with
 * network device mode on, Wi-Fi data is refreshed before each start and each send. App start and
 * stop reports pass straight to the status service.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class StatusObserver : IStatusObserver
    {
        private readonly IApplicationStatusService _applicationStatusService;
        private readonly ITimerService _statusCheckTimer;
        private readonly IWifiManager _wifiManager;

        public StatusObserver(IApplicationStatusService applicationStatusService, ITimerService statusCheckTimer, IWifiManager wifiManager)
        {
            _applicationStatusService = applicationStatusService;
            _statusCheckTimer = statusCheckTimer;
            _wifiManager = wifiManager;
            StateMachine.Manager.AddListener(StateKind.PackageMode, startIfNeeded);
        }

        /// <summary>
        /// Reflects the timer only: true once Run has armed it, until Stop.
        /// </summary>
        public bool IsRunned => _statusCheckTimer.IsRunning;

        public void Run()
        {
            TelegramLogger.Instance.SentMessage(Definitions.Background, "StatusObserver try start");

            // Without a connected package mode or a timer, Run does nothing and leaves any earlier
            // timer as it is.
            if (PackageModeHelper.IsConnected() &&
                _statusCheckTimer != null)
            {
                TelegramLogger.Instance.SentMessage(Definitions.Background, "StatusObserver start");
                checkWifiOnIos();
                // Converts seconds to milliseconds, so 30 becomes 30000.
                var intervalMs = Config.Application.PackageModeUpdateIntervalSeconds * 1000;
                _statusCheckTimer.StartTimer(intervalMs, SendStatus);
            }
        }

        /// <summary>
        /// Callers do not await this, so the Wi-Fi refresh may still be running when the status
        /// check is sent.
        /// </summary>
        private async void checkWifiOnIos()
        {
            if (Device.RuntimePlatform == Device.iOS &&
                StateMachine.StateHolder.CurrentNetworkDeviceMode == NetworkDeviceMode.On)
            {
                await _wifiManager.GetNetworkDataAsync();
            }
        }

        public void Stop()
        {
            TelegramLogger.Instance.SentMessage(Definitions.Background, "StatusObserver stop");
            _statusCheckTimer.StopTimer();
        }

        public void SendStatus()
        {
            checkWifiOnIos();
            TelegramLogger.Instance.SentMessage(Definitions.Background, "StatusObserver SendStatus");
            _applicationStatusService.SendStatusCheck(false);
        }

        public Task<bool> SendAppStarted()
        {
            return _applicationStatusService.SendStatusAppStart();
        }

        public Task<bool> SendAppStoped()
        {
            return _applicationStatusService.SendStatusAppStop();
        }

        public void Restart()
        {
            TelegramLogger.Instance.SentMessage(Definitions.Background, "StatusObserver restart");
            startIfNeeded();
        }

        private void startIfNeeded()
        {
            TelegramLogger.Instance.SentMessage(Definitions.Background, "StatusObserver startIfNeeded");
            if (PackageModeHelper.IsConnected())
            {
                // Stop comes before Run so that the timer restarts with the current interval
                // setting.
                Stop();
                Run();
            }
            else
            {
                Stop();
            }
        }
    }
}
