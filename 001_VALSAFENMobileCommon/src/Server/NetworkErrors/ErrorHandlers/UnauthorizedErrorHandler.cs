/*
 * Detects an authorization failure and tries to recover by registering again and fetching the
 * profile. It asks the caller to retry only when that yields a profile.
 */
using System.Net;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public class UnauthorizedErrorHandler : BaseNetworkErrorHandler
  {
    public override NetworkError Error => NetworkError.Unauthorized;

    /// <summary>
    /// Three routes match: an UnauthorizedAccessException as inner exception, a 401 on the
    /// wrapper's Response, or a 401 on the response of a WebException found inside the inner
    /// exception.
    /// </summary>
    public override bool CanHandle(HttpRequestException exception)
    {
      var innerException = exception.InnerException;

      if (innerException is System.UnauthorizedAccessException)
        return true;

      if (exception.Response != null)
      {
        if (exception.Response.StatusCode == HttpStatusCode.Unauthorized)
          return true;
      }

      var webEx = innerException.RetreiveWebException();
      if (webEx?.Response == null)
        return false;

      return ((HttpWebResponse) webEx.Response).StatusCode == HttpStatusCode.Unauthorized;
    }

    public override void Handle(NetworkErrorEventArgs args)
    {
      WriteError(args.Exception);
      args.Handled = true;
      bool retry = false;

      try
      {
        // Blocks on the task; a failure surfaces as an AggregateException, is logged as a warning
        // and leaves retry false.
        retry = Ioc.Resolve<IAuthService>().RegisterAndGetProfile().Result != null;
      }
      catch (System.AggregateException ex)
      {
        Lo.Warn(GetType().Name, ex.Flatten().ToString());
      }

      args.Retry = retry;
    }
  }
}
