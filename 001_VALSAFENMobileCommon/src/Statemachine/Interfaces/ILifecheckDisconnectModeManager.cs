/*
 * Extends the LifecheckDisconnectMode updater with a readable interval and a setter whose
 * sendToServer flag is false by default.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface ILifecheckDisconnectModeManager : IStateUpdater<LifecheckDisconnectMode>
    {
        int LifecheckOnDisconnectionInterval { get; }

        void SetLifecheckOnDisconnectionInterval(int interval, bool sendToServer = false);
    }
}
