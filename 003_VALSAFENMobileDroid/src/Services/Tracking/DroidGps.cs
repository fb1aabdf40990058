/*
 * Wraps an injected location handler as an Android GPS source. Start and Stop turn tracking on or
 * off only when the state changes, and LocationUpdated turns an Android Location into
 * CurrentLocation and raises OnLocationUpdated. Availability needs both the fine-location
 * permission and the system provider. Disposing stops tracking first.
 */
using Android;
using Android.Content;
using Android.Locations;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Tracking;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using System;

namespace VALSAFEN.Mobile.Droid.Services.Tracking
{
  public class DroidGps : Java.Lang.Object, IGps, IDisposable, ILocationManager
  {
    public event EventHandler<GpsLocationEventArgs>? OnLocationUpdated;

    public const int LocationEnableRequestCode = 89;

    private readonly ISystemGpsProvider _systemGpsProvider;
    private bool _isEnabled;
    private GpsLocation _currentLocation;
    private readonly ILocationHandler? _locationHandler;

    private Context context => CrossCurrentActivity.Current.Activity;


    public bool IsAvailable
    {
      get
      {
        // A result of 0 is PERMISSION_GRANTED.
        return ContextCompat.CheckSelfPermission(context, Manifest.Permission.AccessFineLocation) == 0 &&
               _systemGpsProvider.IsSystemGpsProviderEnabled;
      }
    }

    public DroidGps(ISystemGpsProvider systemGpsProvider, ILocationHandler locationHandler)
    {
      _systemGpsProvider = systemGpsProvider;
      _locationHandler = locationHandler;
      // Starting at (0, 0, 0) means CurrentLocation is not null before the first fix.
      CurrentLocation = new GpsLocation(0, 0, 0);
    }

    public GpsLocation CurrentLocation
    {
      get => _currentLocation;
      private set => _currentLocation = value;
    }

    public GpsLocation LastLocation
    {
      get
      {
        // With no handler or no last fix the result is (0, 0, 0); accuracy is truncated, so 12.7 m
        // becomes 12.
        if (_locationHandler == null)
          return new GpsLocation(0, 0, 0);

        Location lastLocation = _locationHandler.LastLocation;
        return lastLocation == null
          ? new GpsLocation(0, 0, 0)
          : new GpsLocation(lastLocation.Latitude, lastLocation.Longitude, (int)lastLocation.Accuracy);
      }
    }

    public bool Start()
    {
      // Repeated calls are no-ops, so the handler is started once until Stop; the result is true
      // either way.
      if (_isEnabled)
      {
        return true;
      }
      else
      {
        _isEnabled = true;
        _locationHandler?.StartLocationTracking();
        Lo.Error(Definitions.Location, "===================Start========================");
        return true;
      }
    }

    public void Stop()
    {

      // Keeps StopLocationTracking from running when tracking was never started.
      if (!_isEnabled)
        return;
      _isEnabled = false;
      _locationHandler?.StopLocationTracking();
      Lo.Error(Definitions.Location, "===================Stop========================");
    }

    public void LocationUpdated(Location location)
    {
      EventHandler<GpsLocationEventArgs> onLocationUpdated = OnLocationUpdated;
      // With no subscriber the fix is dropped and CurrentLocation keeps its old value.
      if (onLocationUpdated == null)
        return;
      // The timestamp is the time the update arrives, in UTC, not the fix's own time.
      CurrentLocation = new GpsLocation(location.Latitude, location.Longitude, (int)location.Accuracy)
      {
        DateTime = DateTime.Now.ToUniversalTime()
      };
      onLocationUpdated(this, new GpsLocationEventArgs(CurrentLocation));
    }

    protected override void Dispose(bool disposing)
    {
      // Tracking is ended before the Java object is released; Stop returns at once if already
      // stopped.
      Stop();
      base.Dispose(disposing);
    }
  }
}
