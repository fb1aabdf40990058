/*
 * Tracks whether the system GPS provider is on and raises an event only when that changes. The
 * providers-changed broadcast and a manual CheckSystemGpsState call both run OnReceive. OnReceive
 * reads the provider state from LocationManager and compares it with the cached flag. When GPS
 * turns off while the app is Idle with Location GPS behavior, it moves the state machine to Alert.
 * RequestSystemGps opens the location settings screen from the current activity.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using static VALSAFEN.Mobile.Common.Statemachine.StateMachine;
using System;
using XLabs;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    [BroadcastReceiver(Enabled = false)]
    [IntentFilter(new[] { LocationManager.ProvidersChangedAction })]
    public class DroidGpsStateReceiver : BroadcastReceiver, ISystemGpsProvider
    {
        public static DroidGpsStateReceiver Instance { get; } = new DroidGpsStateReceiver();

        // Starts as true, so a first check that finds GPS on raises no event, while one that finds
        // it off does.
        public bool IsSystemGpsProviderEnabled { get; private set; } = true;

        public event EventHandler<bool> OnSystemGpsProviderStateChanged;

        public void RequestSystemGps()
        {
            var context = CrossCurrentActivity.Current.Activity;

            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            context.StartActivity(intent);
        }

        public void CheckSystemGpsState()
        {
            var context = CrossCurrentActivity.Current.Activity;
            // The intent is null here; OnReceive never reads it, so a manual check runs the same
            // path as a broadcast.
            OnReceive(context, null);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Before the container is set nothing is read and the cached flag stays unchanged.
            if (Ioc.IsSet)
            {
                var locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
                bool isProviderEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                if (isProviderEnabled != IsSystemGpsProviderEnabled)
                {
                    IsSystemGpsProviderEnabled = isProviderEnabled;
                    OnSystemGpsProviderStateChanged?.Invoke(this, IsSystemGpsProviderEnabled);

                    // Only the switch to off, in Idle mode with Location behavior, changes the
                    // application mode; turning GPS back on changes nothing here.
                    if (!IsSystemGpsProviderEnabled && StateHolder.CurrentApplicationMode == ApplicationMode.Idle
                        && StateHolder.CurrentGpsBehavior == ApplicationModeGpsBehavior.Location)
                    {
                        StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Alert, true);
                    }
                }
            }
        }
    }
}
