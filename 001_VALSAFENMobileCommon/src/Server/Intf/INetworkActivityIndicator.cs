/*
 * Shows or hides a network activity indicator and exposes a call count.
 */
namespace VALSAFEN.Mobile.Common.Server.Intf
{
    public interface INetworkActivityIndicator
    {
        void SetNetworkActivityIndicator(bool visible);
        int NumberOfCalls { get; }
    }
}
