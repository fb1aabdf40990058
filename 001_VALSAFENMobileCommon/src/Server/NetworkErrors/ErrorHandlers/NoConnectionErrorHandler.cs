/*
 * Recognizes a lost server connection from the wrapped exception's inner exception, then logs it
 * and reports the network as disconnected to the network state listener. A timeout inner exception
 * matches directly. Otherwise the WebException pulled out of the inner exception must have a
 * status in the recognized list or one whose name is NameResolutionFailure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public class NoConnectionErrorHandler : BaseNetworkErrorHandler
  {
    private readonly INetworkStateListener _networkStateListener;

    /// <summary>
    /// Statuses matched by enum value; name resolution failure is tested separately in KnownStatus
    /// by comparing the status name as a string.
    /// </summary>
    private readonly List<WebExceptionStatus> _recognizedStatuses = new List<WebExceptionStatus>
    {
      WebExceptionStatus.ConnectFailure,
      WebExceptionStatus.SendFailure
    };

    public NoConnectionErrorHandler(INetworkStateListener networkStateListener)
    {
      _networkStateListener = networkStateListener;
    }

    public override NetworkError Error => NetworkError.NoServerConnection;

    public override bool CanHandle(HttpRequestException exception)
    {
      // A null exception is reported as not handled here, instead of throwing.
      if (exception == null)
        return false;

      var innerException = exception.InnerException;
      if (innerException is TimeoutException)
        return true;

      var webEx = innerException.RetreiveWebException();
      if (webEx == null)
        return false;

      return KnownStatus(webEx);
    }

    private bool KnownStatus(WebException exception)
    {
      if (_recognizedStatuses.Contains(exception.Status))
        return true;
      if (exception.Status.ToString() == "NameResolutionFailure")
        return true;

      return false;
    }

    public override void Handle(NetworkErrorEventArgs args)
    {
      WriteError(args.Exception);
      _networkStateListener.NetworkStateChanged(NetworkState.Disconnected);
    }
  }
}
