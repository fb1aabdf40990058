/*
 * Extends IEventService with an asynchronous send of tracking data that reports a bool and takes
 * an isPermamentTracking flag, false by default, plus start and stop of initial tracking.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ITrackingService : IEventService
    {
        Task<bool> SendTrackingData(bool isPermamentTracking = false);

        void StartInitialTracking();

        void StopInitialTracking();
    }
}
