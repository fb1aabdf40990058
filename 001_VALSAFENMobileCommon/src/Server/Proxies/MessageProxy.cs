/*
 * Fetches the portal's messages with the auth token attached and returns the deserialized list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Server.Intf;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    /// <summary>
    /// The messages of the portal; a failed call answers null.
    /// </summary>
    public class MessageProxy : IMessageProxy
    {
        private readonly IRestClient _restClient;

        public MessageProxy(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public async Task<List<MessageDto>> GetMessages()
        {
            var request = _restClient.Get("api/messages");
            request.IncludeAuthToken = true;
            // With RestRequest, an empty or failed answer leaves Content null rather than an empty
            // list.
            return (await request.ExecuteAsync<List<MessageDto>>().ConfigureAwait(false)).Content;
        }
    }
}
