/*
 * Requests GPS fixes from the system location service with a minimum interval of five seconds and
 * no minimum distance, and keeps the newest fix. Each fix is forwarded to the IGps service
 * resolved from Ioc, but only when that service also implements ILocationManager. Until the first
 * fix arrives, LastLocation falls back to the GPS provider's last known location.
 * StartLocationTracking registers this object as the listener, and StopLocationTracking removes
 * it.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services.Tracking
{
    /// <summary>
    /// GPS fixes from the location manager, passed on to the location manager of the app (DroidGps).
    /// </summary>
    public class DroidLocationHandler : Java.Lang.Object, ILocationHandler, ILocationListener
    {
        private const long _MinTimeMs = 5000;
        private const float _MinDistanceM = 0;
        private Location _lastLocation;

        private static LocationManager locationManager => (LocationManager)Application.Context.GetSystemService(Context.LocationService);

        public Location LastLocation => _lastLocation ?? locationManager.GetLastKnownLocation(LocationManager.GpsProvider);

        public void StartLocationTracking()
        {
            locationManager.RequestLocationUpdates(LocationManager.GpsProvider, _MinTimeMs, _MinDistanceM, this);
        }

        public void StopLocationTracking()
        {
            locationManager.RemoveUpdates(this);
        }

        public void OnLocationChanged(Location location)
        {
            // Stored before forwarding, so LastLocation already returns this fix while
            // LocationUpdated runs.
            _lastLocation = location;
            (Ioc.Resolve<IGps>() as ILocationManager)?.LocationUpdated(location);
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }
    }
}
