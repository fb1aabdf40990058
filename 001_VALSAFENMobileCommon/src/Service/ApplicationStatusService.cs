/*
 * Sends the device status to the portal. Each public call builds a fresh StatusDto from battery,
 * signal, version, man-down, state-machine modes and remote lifecheck. A status check may be
 * skipped when it equals the last successfully sent status. App start, stop and low-battery events
 * are always sent. Proxy exceptions are logged and turned into false, so callers never see them.
 * _lastSentStatus is shared state and changes only after the portal confirms a send.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Builds the StatusDto (battery, signal, package and application mode, man-down and remote
    /// lifecheck) and sends it through IStatusProxy.
    /// </summary>
    public class ApplicationStatusService : IApplicationStatusService
    {
        private const string _Tag = nameof(ApplicationStatusService);

        private readonly IStatusProxy _statusProxy;
        private readonly IBatteryService _batteryService;
        private readonly IDateTimeService _dateTimeService;
        /// <summary>
        /// This stays null until the first confirmed send and is never updated by a failed one.
        /// </summary>
        private StatusDto _lastSentStatus;

        public ApplicationStatusService(IStatusProxy statusProxy, IBatteryService batteryService, IDateTimeService dateTimeService)
        {
            _statusProxy = statusProxy;
            _batteryService = batteryService;
            _dateTimeService = dateTimeService;
        }

        /// <summary>
        /// Unless forced, a status equal to the last one sent (StatusDto.Equals) is not sent again.
        /// </summary>
        public Task<bool> SendStatusCheck(bool isForced)
        {
            // A forced check always goes out; an unforced one goes out only when something
            // changed.
            return send(EventKind.StatusCheck, !isForced);
        }

        public Task<bool> SendStatusAppStart()
        {
            return send(EventKind.AppStart, false);
        }

        public Task<bool> SendStatusAppStop()
        {
            return send(EventKind.AppStop, false);
        }

        /// <summary>
        /// The bool result is still produced, but this signature hides it from callers.
        /// </summary>
        public Task SendStatusLowBattery()
        {
            return send(EventKind.LowBattery, false);
        }

        private async Task<bool> send(EventKind eventKind, bool onlyIfChanged)
        {
            // Missing services give a null AppVersion and a SignalStrength of 0 rather than
            // failing the send.
            var status = new StatusDto
            {
                EventTimestamp = _dateTimeService.GetUtcNowUnixMilliseconds(),
                EventType = eventKind,
                AppVersion = Ioc.Resolve<IApplicationInfoService>()?.GetVersion(),
                Battery = _batteryService.BatteryLevel,
                SignalStrength = Ioc.Resolve<IDeviceStatusService>()?.SignalStrength ?? 0,
                MandownStatus = Config.Application.IsMandownEnabled,
                PackageMode = StateMachine.StateHolder.CurrentPackageMode,
                ApplicationMode = StateMachine.StateHolder.CurrentApplicationMode,
                LifecheckStatus = LifecheckService.IsRemoteLifecheckRunning ? LifecheckStatus.Remote : LifecheckStatus.None
            };

            // Equality is decided by StatusDto.Equals against the last confirmed status; when
            // nothing was confirmed yet, the comparison is with null.
            if (onlyIfChanged && status.Equals(_lastSentStatus))
            {
                // An unchanged status is reported as success without any network call.
                return true;
            }

            try
            {
                var isSent = await _statusProxy.SendStatus(status).ConfigureAwait(false);
                if (isSent)
                {
                    // Recorded only on success, so a failed send is tried again on the next
                    // unforced check even if the status has not changed.
                    _lastSentStatus = status;
                }

                return isSent;
            }
            catch (Exception ex)
            {
                // Any exception from the proxy is logged with the event kind and reported as false
                // instead of being thrown.
                Lo.Error(_Tag, ex, "SendStatus {0} failed", eventKind);
                return false;
            }
        }
    }
}
