/*
 * Handles the one kind of NetworkError named by Error, using a request's network error arguments.
 */
using VALSAFEN.Mobile.Common.Server.Intf;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
    public interface IDefaultNetworkErrorHandler
    {
        NetworkError Error { get; }
        void Handle(NetworkErrorEventArgs args);
    }
}
