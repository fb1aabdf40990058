/*
 * Carries one HTTP call, set up through its properties and run with one of the Execute methods.
 * The send method builds the URL, adds headers, the optional bearer token and a JSON body, and
 * sends the request through a fresh client. Any exception, including a non-success status, goes to
 * the error facade and to NetworkError handlers. A handler may ask for exactly one retry. On
 * success, answered() clears connection, empty-URL and forbidden problems in the status bar and
 * state machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Fendemex.SOne.Core;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server.NetworkErrors;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;
using XLabs.Serialization;
using HttpRequestException = VALSAFEN.Mobile.Common.Server.NetworkErrors.HttpRequestException;

namespace VALSAFEN.Mobile.Common.Server
{
    /// <summary>
    /// One REST call. A relative Url is taken from the portal base (Config.Account.ServerBaseUrl);
    /// failures never throw: they go to the NetworkErrorFacade and the NetworkError event, are
    /// retried once when a handler sets Retry, and then give a response with default content.
    /// </summary>
    public class RestRequest : IRestRequest
    {
        private const string _Tag = nameof(RestRequest);

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly NetworkErrorFacade _networkErrorFacade;
        private readonly HttpParamsSerializer _paramsSerializer = new HttpParamsSerializer();

        public RestRequest(IHttpClientFactory httpClientFactory, IJsonSerializer jsonSerializer, NetworkErrorFacade networkErrorFacade)
        {
            _httpClientFactory = httpClientFactory;
            _jsonSerializer = jsonSerializer;
            _networkErrorFacade = networkErrorFacade;
        }

        public string Url { get; set; }

        public HttpMethod HttpMethod { get; set; }

        /// <summary>
        /// Params are serialized after PathParts, so they end up at the end of the URL.
        /// </summary>
        public IDictionary<string, string> Params { get; } = new Dictionary<string, string>();

        public IDictionary<string, IEnumerable<string>> Headers { get; } = new Dictionary<string, IEnumerable<string>>();

        public bool IncludeAuthToken { get; set; }

        public IList<string> PathParts { get; } = new List<string>();

        public object Data { get; set; }

        /// <summary>
        /// This event is raised after the NetworkErrorFacade has handled the same args, so both can
        /// set Retry.
        /// </summary>
        public event EventHandler<NetworkErrorEventArgs> NetworkError;

        public async Task<RestResponse<T>> ExecuteAsync<T>()
        {
            var response = await ExecuteStringAsync().ConfigureAwait(false);
            // An empty or null body gives default(T); for example, a failed call returns null
            // content, so a bool result becomes false and a list becomes null.
            var content = string.IsNullOrEmpty(response.Content) ? default(T) : _jsonSerializer.Deserialize<T>(response.Content);
            return new RestResponse<T>(content, response.StatusCode);
        }

        public Task<RestResponse<string>> ExecuteStringAsync()
        {
            // Passing true allows one retry; the retried call passes false, so there are at most
            // two attempts.
            return send(true);
        }

        public Task ExecuteAsync()
        {
            return send(true);
        }

        private async Task<RestResponse<string>> send(bool retryAllowed)
        {
            // Both are declared outside the try so the catch can report them. They stay null when
            // the failure comes before sending, such as EmptyUrlException or the missing token.
            Uri uri = null;
            HttpResponseMessage response = null;
            try
            {
                uri = new Uri(buildUrl());
                // A new client is created and disposed for every call.
                using (var client = _httpClientFactory.CreateClient())
                using (var message = new HttpRequestMessage(HttpMethod, uri))
                {
                    foreach (var header in Headers)
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);

                    if (IncludeAuthToken)
                    {
                        // No token yet: the Unauthorized handler registers the device and retries.
                        var token = Config.Account.AuthToken;
                        // This throw is handled like any network failure: it reaches the facade,
                        // and a handler may set Retry.
                        if (string.IsNullOrEmpty(token))
                            throw new UnauthorizedAccessException("No auth token");

                        // The token is written through a WebHeaderCollection and each resulting
                        // header is copied onto the message.
                        var authHeaders = new WebHeaderCollection();
                        authHeaders.SetAuthToken(token);
                        foreach (var key in authHeaders.AllKeys)
                            message.Headers.TryAddWithoutValidation(key, authHeaders[key]);
                    }

                    // Without Data, no body and no content type are sent.
                    if (Data != null)
                        message.Content = new StringContent(_jsonSerializer.Serialize(Data), Encoding.UTF8, "application/json");

                    response = await client.SendAsync(message).ConfigureAwait(false);
                    var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // A non-2xx status throws here. Because response is already assigned, the
                    // catch still reports its status code.
                    response.EnsureSuccessStatusCode();
                    // Problems are cleared only after a successful status, never for a failed
                    // call.
                    answered();

                    return new RestResponse<string>(content, response.StatusCode);
                }
            }
            catch (Exception e)
            {
                var args = new NetworkErrorEventArgs(new HttpRequestException(response, e), uri);
                _networkErrorFacade.Handle(args);
                NetworkError?.Invoke(this, args);

                // A retry needs both a handler's request and a first attempt.
                if (args.Retry && retryAllowed)
                {
                    Lo.Info(_Tag, "Retrying {0} {1}", HttpMethod, Url);
                    return await send(false).ConfigureAwait(false);
                }

                // Content is null here, so ExecuteAsync<T> returns default(T); the status code is
                // null when no response arrived.
                return new RestResponse<string>(null, response?.StatusCode);
            }
        }

        /// <summary>
        /// An answer ends the connection problem; the portal's (a relative Url) also the missing server URL
        /// and the lock (HTTP 423) its earlier answers put the app in.
        /// </summary>
        private void answered()
        {
            // The status bar service may be unregistered; every use below therefore tolerates
            // null.
            var statusBar = Ioc.Resolve<IStatusBarService>();
            statusBar?.HideConnectionProblems();
            // Absolute URLs such as resolver calls stop here, so only portal calls clear the
            // empty-URL and forbidden states.
            if (Uri.IsWellFormedUriString(Url, UriKind.Absolute))
                return;

            statusBar?.HideEmptyUrlProblems();
            // The transition is made only when the state is On, which avoids redundant state
            // changes.
            if (StateMachine.StateHolder.CurrentForbiddenState == ForbiddenState.On)
            {
                StateMachine.Manager.ChangeForbiddenState().To(ForbiddenState.Off);
                statusBar?.CleanForbiddenState();
            }
        }

        /// <summary>
        /// Base (for a relative Url) + Url + PathParts + Params; an empty base raises EmptyUrlException.
        /// </summary>
        private string buildUrl()
        {
            var url = Url;
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                var baseUrl = Config.Account.ServerBaseUrl;
                if (string.IsNullOrEmpty(baseUrl))
                    throw new EmptyUrlException();

                // Slashes are trimmed on both sides so exactly one separates the parts; for
                // example, base "X/" and Url "/api/alarms" give "X/api/alarms".
                url = baseUrl.TrimEnd('/') + "/" + url.TrimStart('/');
            }

            return url + _paramsSerializer.Serialize(PathParts) + _paramsSerializer.Serialize(Params);
        }
    }
}
