namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    /// <summary>
    /// Starts a lifecheck when the network connection is lost.
    /// </summary>
    public interface ILifecheckDisconnectObserver : IObserver
    {
    }
}
