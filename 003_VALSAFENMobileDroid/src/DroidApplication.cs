/*
 * Serves as the Android application entry point. At process start it fills the IoC container with
 * common, common UI and Android registrations plus view model registration callbacks, then listens
 * to activity lifecycle events, sets a StrictMode VM policy, and starts App Center analytics and
 * crash reporting. Of the lifecycle events, only activity creation does anything: it records
 * MainActivity as the current activity for the CurrentActivity plugin.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.UI;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;



namespace VALSAFEN.Mobile.Droid
{
    [Application]
    public class DroidApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// The Android runtime needs this JNI constructor to create the managed application object
        /// from its Java handle.
        /// </summary>
        public DroidApplication(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Android calls Application.OnCreate before any activity is created, so services
            // resolved later, such as the network state listener, are registered in time.
            Ioc.EnsureInitialized(container =>
                {
                    ConfigCommon.IocRegister(container);
                    ConfigCommonUi.IocRegister(container);
                    ConfigDroid.IocRegister(container);
                },
                ConfigCommonUi.RegisterViewModels,
                ConfigCommon.IocRegisterViewModel);

            RegisterActivityLifecycleCallbacks(this);
            // A builder with no detections or penalties enabled builds an empty VM policy, which
            // replaces whatever policy was set before.
            StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());

            AppCenter.Start("APP_CENTER_SECRET_PLACEHOLDER", typeof(Analytics), typeof(Crashes));
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            // Only MainActivity instances are recorded, and any other activity leaves the
            // previously stored activity in place.
            if (activity is MainActivity)
            {
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
            }
        }

        /// <summary>
        /// The remaining lifecycle callbacks are empty and exist only because the interface
        /// requires them.
        /// </summary>
        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
