/*
 * Starts and stops location tracking and exposes the latest Android `Location`.
 */
using Android.Locations;

namespace VALSAFEN.Mobile.Droid.Services.Tracking
{
	public interface ILocationHandler
	{
        void StartLocationTracking();

        Location LastLocation { get; }

        void StopLocationTracking();
    }
}
