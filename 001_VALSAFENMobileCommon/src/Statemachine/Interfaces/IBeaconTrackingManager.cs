/*
 * Declares beacon tracking and monitor start and stop, with StopTracking's stopIfAlarm defaulting
 * to true, and a continuous scanning check with a restart flag.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IBeaconTrackingManager
    {
        void StartTracking();

        void StopTracking(bool stopIfAlarm = true);

        void StartBeaconMonitor();

        void StoptBeaconMonitor();

        void CheckContinuousScanningState(bool withRestart);
    }
}
