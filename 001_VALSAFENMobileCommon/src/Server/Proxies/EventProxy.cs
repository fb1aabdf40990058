/*
 * Posts events to the portal with the auth token and returns the EventState the portal answers.
 * Both public calls share one helper that differs only in the path.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    /// <summary>
    /// Sends events to the portal; a failed call answers EventState.Unknown.
    /// </summary>
    public class EventProxy : IEventProxy
    {
        private readonly IRestClient _restClient;

        public EventProxy(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public Task<EventState> SendEvent(ValsafenEventDto eventDto)
        {
            return send("api/events", eventDto);
        }

        public Task<EventState> SendDragerEvent(DragerEventDto eventDto)
        {
            return send("api/events/drager", eventDto);
        }

        /// <summary>
        /// Data is typed as object, so either event DTO can be passed through the same request
        /// code.
        /// </summary>
        private async Task<EventState> send(string url, object eventDto)
        {
            var request = _restClient.Post(url);
            request.IncludeAuthToken = true;
            request.Data = eventDto;
            return (await request.ExecuteAsync<EventState>().ConfigureAwait(false)).Content;
        }
    }
}
