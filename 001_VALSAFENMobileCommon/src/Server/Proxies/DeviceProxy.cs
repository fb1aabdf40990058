/*
 * Reports beacon battery levels and the cradle state to the portal with the auth token attached,
 * returning just the deserialized answer of each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Intf;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public class DeviceProxy : IDeviceProxy
    {
        private readonly IRestClient _restClient;

        public DeviceProxy(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public async Task<bool> SendDevicesBatteryLevel(List<BeaconBatteryLevelDto> beaconsBatteryLevel)
        {
            var request = _restClient.Post("api/devices/battery");
            request.IncludeAuthToken = true;
            request.Data = beaconsBatteryLevel;
            // With RestRequest, a failed or empty answer deserializes to default(bool), so false
            // means either a refusal or no answer.
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }

        public async Task<EventState> SendCradleState()
        {
            var request = _restClient.Post("api/devices/cradle");
            request.IncludeAuthToken = true;
            // No body is sent; the request itself is the report, and the portal answers with an
            // EventState.
            return (await request.ExecuteAsync<EventState>().ConfigureAwait(false)).Content;
        }
    }
}
