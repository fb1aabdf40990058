/*
 * Forwards a gas detector event to the server after stamping it with the phone's current battery
 * level, and turns the outcome into a plain success flag.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Sends the gas detector's alarm state through IEventProxy, with the battery level.
    /// </summary>
    public class DragerService : IDragerService
    {
        private const string _Tag = nameof(DragerService);

        private readonly IEventProxy _eventProxy;
        private readonly IBatteryService _batteryService;

        public DragerService(IEventProxy eventProxy, IBatteryService batteryService)
        {
            _eventProxy = eventProxy;
            _batteryService = batteryService;
        }

        public async Task<bool> SendDragerState(DragerEventDto device)
        {
            // The battery level is written into the caller's object before sending.
            device.Battery = _batteryService.BatteryLevel;
            try
            {
                // Any state other than Unknown counts as delivered. A thrown exception is logged
                // and reported as false instead.
                return await _eventProxy.SendDragerEvent(device).ConfigureAwait(false) != EventState.Unknown;
            }
            catch (Exception ex)
            {
                Lo.Error(_Tag, ex, "SendDragerEvent failed");
                return false;
            }
        }
    }
}
