/*
 * Extends the PermamentLocationTracking updater with a change of interval given in minutes.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IPermamentLocationTrackingManager : IStateUpdater<PermamentLocationTracking>
    {
        void ChangeInterval(int intervalMin);
    }
}
