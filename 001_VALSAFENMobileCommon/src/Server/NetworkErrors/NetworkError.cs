/*
 * Network error kinds with explicit values; Unknown is zero and so the default.
 */
namespace VALSAFEN.Mobile.Common.Server.NetworkErrors
{
    public enum NetworkError
    {
        Unknown = 0,

        Unauthorized = 1,
        NoServerConnection = 2,
        InternalServerError = 3,
        UrlFormat = 4,
        Forbidden = 5
    }
}
