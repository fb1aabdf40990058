/*
 * Defines the contract each network error handler fills: an Error category, a CanHandle test on
 * the wrapped exception and a Handle action. It also gives subclasses shared logging tagged with
 * their type name and an alert service resolved from Ioc only on first use.
 */
using System;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors.ErrorHandlers
{
  public abstract class BaseNetworkErrorHandler
  {
    private readonly Lazy<IAlertTask> _alertService = new Lazy<IAlertTask>(Ioc.Resolve<IAlertTask>);
    public abstract NetworkError Error { get; }
    public abstract bool CanHandle(HttpRequestException exception);
    public abstract void Handle(NetworkErrorEventArgs args);
    protected IAlertTask AlertService => _alertService.Value;

    protected virtual void WriteError(Exception exception)
    {
      var name = GetType().Name;
      Lo.Error(name, exception, "Handler {0} catch error!!!", name);
    }
  }
}
