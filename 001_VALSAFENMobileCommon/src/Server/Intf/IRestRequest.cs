/*
 * A REST request is built up from its URL, method, query parameters, headers, path parts and body
 * data, then run by one of the Execute methods.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Server.Intf
{
    public interface IRestRequest
    {
        string Url { get; set; }

        HttpMethod HttpMethod { get; set; }

        IDictionary<string, string> Params { get; }

        IDictionary<string, IEnumerable<string>> Headers { get; }

        bool IncludeAuthToken { get; set; }

        IList<string> PathParts { get; }

        object Data { get; set; }

        /// <summary>
        /// Raised with its event arguments when the request hits a network error.
        /// </summary>
        event EventHandler<NetworkErrorEventArgs> NetworkError;


        /// <summary>
        /// Runs the request and returns the response typed as T.
        /// </summary>
        Task<RestResponse<T>> ExecuteAsync<T>();

        Task<RestResponse<string>> ExecuteStringAsync();

        Task ExecuteAsync();
    }
}
