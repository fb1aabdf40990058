/*
 * Declares location tracking control: start and stop with an initial flag that defaults to false,
 * and start and stop for function tests. It also has a settable enabled flag, the system GPS
 * provider state, an asynchronous single location, and a system GPS check that returns a bool.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface ILocationTrackingManager
    {
        void StartTracking(bool initial = false);

        void StopTracking(bool initial = false);

        void StartTrackingFuncktionTest();

        void StopTrackingFuncktionTest();

        bool IsTrackingEnabled { get; set; }

        bool IsSystemGpsProviderEnabled { get; }

        Task<GpsLocation> GetSingleLocation();

        bool CheckSystemGpsLocationState();
    }
}
