/*
 * Holds one response as a read-only pair of deserialized content and an HTTP status code;
 * StatusCode is nullable and is stored exactly as given.
 */
using System.Net;

namespace VALSAFEN.Mobile.Common.Server
{
    public class RestResponse<T>
    {
        public HttpStatusCode? StatusCode { get; private set; }

        public T Content { get; private set; }

        public RestResponse(T content, HttpStatusCode? statusCode)
        {
            this.Content = content;
            this.StatusCode = statusCode;
        }
    }
}
