/*
 * Reacts to an HTTP 500 response by logging it and showing an alert dialog, unless an alert is
 * already visible, so repeated failures do not stack dialogs.
 */
using System.Net;
using VALSAFEN.Mobile.Common.Server.Intf;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public class InternalServerErrorHandler : BaseNetworkErrorHandler
  {
    public override NetworkError Error => NetworkError.InternalServerError;

    public override bool CanHandle(HttpRequestException exception)
    {
      return exception.Response != null && exception.Response.StatusCode == HttpStatusCode.InternalServerError;
    }

    public override void Handle(NetworkErrorEventArgs args)
    {
      WriteError(args.Exception);
      if (AlertService.IsVisible)
        return;

      AlertService.ShowAlertDialog("Internal Server Error");
    }
  }
}
