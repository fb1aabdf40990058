/*
 * Keeps the current NetworkState, takes state change calls, and can discard or restore its
 * notification.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface INetworkStateListener
    {
        NetworkState CurrentNetworkState { get; }

        void NetworkStateChanged(NetworkState state);

        void DiscardNotification();

        void RestoreNotification();
    }
}
