using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors
{
    /// <summary>
    /// Hands a failed request to the first error handler that can handle it, else to the
    /// default handler (UnknownErrorHandler). A handler sets Retry when the request should be
    /// sent once more.
    /// </summary>
    public class NetworkErrorFacade
    {
        private const string _Tag = nameof(NetworkErrorFacade);

        private readonly List<BaseNetworkErrorHandler> _handlers;
        private readonly IDefaultNetworkErrorHandler _defaultHandler;

        public NetworkErrorFacade(UnauthorizedErrorHandler unauthorizedErrorHandler,
            ForbiddenErrorHandler forbiddenErrorHandler,
            ServiceUnavailableErrorHandler serviceUnavailableErrorHandler,
            NoConnectionErrorHandler noConnectionErrorHandler,
            EmptyUrlErrorHandler emptyUrlErrorHandler,
            InternalServerErrorHandler internalServerErrorHandler,
            UnknownErrorHandler defaultHandler)
        {
            // A 500 goes to the internal-server-error handler, not to re-registration.
            _handlers = new List<BaseNetworkErrorHandler>
            {
                internalServerErrorHandler,
                unauthorizedErrorHandler,
                forbiddenErrorHandler,
                serviceUnavailableErrorHandler,
                noConnectionErrorHandler,
                emptyUrlErrorHandler
            };
            _defaultHandler = defaultHandler;
        }

        public void Handle(NetworkErrorEventArgs args)
        {
            var handler = _handlers.FirstOrDefault(h => h.CanHandle(args.Exception));
            args.Error = handler?.Error ?? _defaultHandler.Error;
            Lo.Warn(_Tag, "{0} on {1}: {2}", args.Error, args.RequestUri, args.Exception.Message);

            if (handler != null)
                handler.Handle(args);
            else
                _defaultHandler.Handle(args);
        }
    }
}
