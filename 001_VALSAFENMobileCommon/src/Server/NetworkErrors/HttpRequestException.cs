using System;
using System.Net.Http;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors
{
  /// <summary>
  /// Wraps regular Api exceptions to add additional properties
  /// </summary>
  public class HttpRequestException : Exception
  {
    public HttpRequestException(string message, Exception exception)
      : base(message, exception)
    {
    }

    /// <summary>
    /// The message is taken from exception, so exception must not be null. The other constructor
    /// leaves Response null.
    /// </summary>
    public HttpRequestException(HttpResponseMessage response, Exception exception)
      : base(exception.Message, exception)
    {
      Response = response;
    }

    /// <summary>
    /// Gets the response for the unsuccessful request.
    /// </summary>
    /// <value>The response.</value>
    public HttpResponseMessage Response { get; private set; }
  }
}
