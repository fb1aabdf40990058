/*
 * Extends the NetworkState updater with a call that marks the delay notification as shown.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    public interface INetworkStateManager : IStateUpdater<NetworkState>
    {
        void SetDelayNotificationShown();
    }
}
