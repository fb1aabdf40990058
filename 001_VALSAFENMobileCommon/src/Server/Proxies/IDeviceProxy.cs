/*
 * Server calls for devices: send beacon battery levels, reporting success as a bool, and send the
 * cradle state, which returns an EventState.
 */
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public interface IDeviceProxy
    {
        Task<bool> SendDevicesBatteryLevel(List<BeaconBatteryLevelDto> beaconsBatteryLevel);
        Task<EventState> SendCradleState();
    }
}
