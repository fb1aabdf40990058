/*
 * Maps emergency operations onto the shared event logic of EventService using the emergency event
 * kinds. A real emergency passes true and the restore flag to FireEvent, while a test emergency
 * passes false for both. Cancelling sends CancelEmergency, and repeating sends Emergency again.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Emergency alarm from the emergency button or the red key: sends it, rings and calls the
    /// contacts; a test alarm is only sent.
    /// </summary>
    public class EmergencyService : EventService, IEmergencyService
    {
        public EmergencyService(IEventProxy eventProxy, IBeaconDataProvider beaconDataProvider, ISoundPlayerBuilder soundPlayerBuilder, IDateTimeService dateTimeService, IApplicationStatusService applicationStatusService, IDialogService dialogService, ICallingObserver callingObserver, IEventRetryObserver eventRetryObserver, ITimerService repeatEventTimer, IGpsDataProvider gpsDataProvider, IPermissionService permissionService, IBatteryService batteryService, IWifiManager wifiManager)
            : base(eventProxy, beaconDataProvider, applicationStatusService, soundPlayerBuilder, dateTimeService, dialogService, callingObserver, eventRetryObserver, repeatEventTimer, gpsDataProvider, permissionService, batteryService, wifiManager)
        {
        }

        public Task<bool> FireEmergency(bool isTest, long startTimestamp, bool isRestore = false)
        {
            // A test alarm ignores isRestore, always uses false for both flags and has its own
            // TestEmergency kind.
            return isTest
                ? FireEvent(EventKind.TestEmergency, startTimestamp, false, false)
                : FireEvent(EventKind.Emergency, startTimestamp, true, isRestore);
        }

        public override Task<bool> CancelEvent()
        {
            // Cancellation is a separate event kind sent through the base class.
            return CancelEvent(EventKind.CancelEmergency);
        }

        public Task RepeatEmergency()
        {
            return RepeatEvent(EventKind.Emergency);
        }
    }
}
