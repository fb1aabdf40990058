/*
 * Extends the InactiveIntervalMode updater with flags for the inactive observer running and for
 * the manager running.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IInactiveIntervalManager : IStateUpdater<InactiveIntervalMode>
    {
        bool IsInactiveObserverRunning { get; }

        bool IsRunning { get; }
    }
}
