/*
 * Fallback handler that logs the error and shows the generic connection problem notice in the
 * status bar. Its CanHandle always returns false, so it is never chosen by matching and is reached
 * by direct calls such as the one in ServiceUnavailableErrorHandler.
 */
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public class UnknownErrorHandler : BaseNetworkErrorHandler, IDefaultNetworkErrorHandler
  {
    private IStatusBarService _statusBarService;

    public override NetworkError Error => NetworkError.Unknown;

    public override bool CanHandle(HttpRequestException exception)
    {
      return false;
    }

    public UnknownErrorHandler(IStatusBarService statusBarService)
    {
      _statusBarService = statusBarService;
    }

    public override void Handle(NetworkErrorEventArgs args)
    {
      WriteError(args.Exception);
      _statusBarService.ShowConnectionProblems();
    }
  }
}
