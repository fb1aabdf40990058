/*
 * Reads and changes the portal's alarms through the injected IRestClient, sending the auth token
 * on every call. Each method builds a request, executes it and returns only the deserialized
 * content, which is the type's default when no usable answer comes back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    /// <summary>
    /// The organisation's alarms; a failed call answers null.
    /// </summary>
    public class AlarmProxy : IAlarmProxy
    {
        private readonly IRestClient _restClient;

        public AlarmProxy(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public async Task<List<AlarmDto>> GetAlarms()
        {
            var request = _restClient.Get("api/alarms");
            request.IncludeAuthToken = true;
            return (await request.ExecuteAsync<List<AlarmDto>>().ConfigureAwait(false)).Content;
        }

        public async Task<AlarmDto> SetAlarmState(string actionText, int alarmId, AlarmState alarmState)
        {
            var request = _restClient.Put("api/alarms");
            request.IncludeAuthToken = true;
            // The alarm id and then "state" are appended in this order as path parts after
            // api/alarms.
            request.PathParts.Add(alarmId.ToString());
            request.PathParts.Add("state");
            // The id goes both into the path and into the body, and the state is sent as its int
            // value.
            request.Data = new AlarmStateDto { AlertId = alarmId, State = (int)alarmState, ActionText = actionText };
            return (await request.ExecuteAsync<AlarmDto>().ConfigureAwait(false)).Content;
        }
    }
}
