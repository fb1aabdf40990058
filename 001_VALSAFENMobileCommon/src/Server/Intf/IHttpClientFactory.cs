/*
 * Hands out an HttpClient through its single CreateClient call.
 */
using System.Net.Http;

namespace VALSAFEN.Mobile.Common.Server.Intf
{
    public interface IHttpClientFactory
    {
        HttpClient CreateClient();
    }
}
