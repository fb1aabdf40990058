/*
 * Hands out an HttpClient, building a fresh instance on every CreateClient call.
 */
using System.Net.Http;
using VALSAFEN.Mobile.Common.Server.Intf;

namespace VALSAFEN.Mobile.Common.Server
{
    public class HttpClientFactory : IHttpClientFactory
    {
        public HttpClient CreateClient()
        {
            var client = new HttpClient();
            return client;
        }
    }
}
