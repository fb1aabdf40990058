/*
 * Starts REST requests: each verb method sends its URL and HTTP method through CreateRequest,
 * which resolves an IRestRequest, sets Url and HttpMethod, and returns it unsent for the caller to
 * complete.
 */
using System.Net.Http;
using VALSAFEN.Mobile.Common.Server.Intf;

namespace VALSAFEN.Mobile.Common.Server
{
    public class RestClient : IRestClient
    {
        public IRestRequest Get(string url)
        {
            return CreateRequest(url, HttpMethod.Get);
        }

        public IRestRequest Post(string url)
        {
            return CreateRequest(url, HttpMethod.Post);
        }

        public IRestRequest Put(string url)
        {
            return CreateRequest(url, HttpMethod.Put);
        }

        public IRestRequest Delete(string url)
        {
            return CreateRequest(url, HttpMethod.Delete);
        }

        /// <summary>
        /// Virtual, so subclasses can change how every verb builds its request. Whether each call
        /// gets a new object depends on how IRestRequest is registered with Ioc.
        /// </summary>
        protected virtual IRestRequest CreateRequest(string url, HttpMethod httpMethod)
        {
            var request = Ioc.Resolve<IRestRequest>();
            request.Url = url;
            request.HttpMethod = httpMethod;
             
            return request; 
        }
    }
}
