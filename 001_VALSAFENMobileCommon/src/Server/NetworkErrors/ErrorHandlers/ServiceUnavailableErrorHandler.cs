using System.Net;
using System.Net.Sockets;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Server.Proxies;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public class ServiceUnavailableErrorHandler : BaseNetworkErrorHandler
  {
    private readonly UnknownErrorHandler _unknownErrorHandler;

    public ServiceUnavailableErrorHandler(UnknownErrorHandler unknownErrorHandler)
    {
      _unknownErrorHandler = unknownErrorHandler;
    }

    private const HttpStatusCode HttpServiceUnavailable = HttpStatusCode.ServiceUnavailable;

    public override NetworkError Error => NetworkError.NoServerConnection;

    public override bool CanHandle(HttpRequestException exception)
    {
      if (exception.Response != null && exception.Response.StatusCode == HttpStatusCode.ServiceUnavailable)
        return true;

      // GetBaseException walks to the innermost exception, so a SocketException at any nesting
      // depth matches.
      var inner = exception.GetBaseException();

      if (inner is SocketException)
        return true;

      return false;
    }

    /// <summary>
    /// Waits for the URL check, so the caller sees Retry as the check set it.
    /// </summary>
    public override void Handle(NetworkErrorEventArgs args)
    {
      WriteError(args.Exception);

      // In order not to show error dialog from UnknownErrorHandler
      args.Handled = true;

      // Restart UserProxy to apply new base url.
      bool ok = false;

      try
      {
        ok = Ioc.Resolve<UserProxy>().CheckAndUpdateBaseUrl().Result;
      }
      catch (System.Exception)
      {
      }

      // Any exception from the URL check leaves Retry false.
      args.Retry = ok;
      // Always ends by showing the connection-problems status, whether or not the base URL
      // changed.
      _unknownErrorHandler.Handle(args);
    }
  }
}
