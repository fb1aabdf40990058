/*
 * Carries a failed request's wrapped exception and URI to network error handlers, which report
 * back through the settable Handled, Retry and Error values; Exception and RequestUri are fixed at
 * construction.
 */
using System;
using VALSAFEN.Mobile.Common.Server.NetworkErrors;

namespace VALSAFEN.Mobile.Common.Server.Intf
{
  public class NetworkErrorEventArgs : EventArgs
  {
    public HttpRequestException Exception { get; private set; }

    /// <summary>
    /// Gets or sets is the exception handled by handler.
    /// </summary>
    public bool Handled { get; set; }

    public bool Retry { get; set; }

    public NetworkError Error { get; set; }

    public Uri RequestUri { get; private set; }

    public NetworkErrorEventArgs(HttpRequestException exception, Uri requestUri, bool handled = false)
    {
      Exception = exception;
      RequestUri = requestUri;
      Handled = handled;
    }
  }
}
