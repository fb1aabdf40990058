/*
 * Classifies a request as a URL format error when its wrapped inner exception is an
 * EmptyUrlException, then logs it and shows the empty URL notice in the status bar.
 */
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public class EmptyUrlErrorHandler : BaseNetworkErrorHandler
  {
    private readonly IStatusBarService _statusBarService;

    public EmptyUrlErrorHandler(IStatusBarService statusBarService)
    {
      _statusBarService = statusBarService;
    }

    public override NetworkError Error => NetworkError.UrlFormat;

    public override bool CanHandle(HttpRequestException exception)
    {
      // Checks only the direct InnerException, so a deeper nested EmptyUrlException is not
      // matched.
      return exception.InnerException is EmptyUrlException;
    }

    public override void Handle(NetworkErrorEventArgs args)
    {
      WriteError(args.Exception);
      _statusBarService.ShowEmptyUrlProblems();
    }
  }
}
