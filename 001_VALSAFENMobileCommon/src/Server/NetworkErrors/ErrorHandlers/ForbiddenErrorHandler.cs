/*
 * Treats an HTTP 423 response as the forbidden case. The handler logs the error, switches the
 * shared state machine's forbidden state to On and then shows the forbidden notice in the status
 * bar.
 */
using System.Net;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public class ForbiddenErrorHandler : BaseNetworkErrorHandler
  {
    private readonly IStatusBarService _statusBarService;

    public ForbiddenErrorHandler(IStatusBarService statusBarService)
    {
      _statusBarService = statusBarService;
    }

    private const int HttpStatusCodeLocked = 423;

    public override NetworkError Error => NetworkError.Forbidden;

    public override bool CanHandle(HttpRequestException exception)
    {
      // Errors that carry no response, such as connection failures, have no status code and are
      // left to other handlers.
      if (exception.Response == null)
        return false;
      return exception.Response.StatusCode == (HttpStatusCode) HttpStatusCodeLocked; //423
    }

    public override void Handle(NetworkErrorEventArgs args)
    {
      WriteError(args.Exception);
      StateMachine.Manager.ChangeForbiddenState().To(ForbiddenState.On, true);
      _statusBarService.ShowForbiddenState();
    }
  }
}
