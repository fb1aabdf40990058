/*
 * Callback contract that receives each updated Android `Location`.
 */
using Android.Locations;

namespace VALSAFEN.Mobile.Droid.Services.Tracking
{
	public interface ILocationManager
	{
		void LocationUpdated(Location location);
	}
}
