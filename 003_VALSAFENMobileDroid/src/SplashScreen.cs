/*
 * Launcher splash activity that shows a launch layout and then forwards to MainActivity, carrying
 * selected extras from the intent that started it. OnCreate only adjusts vector support on old
 * devices before calling the base class. OnResume sets the layout and either forwards at once (API
 * 26 and up) or after a 200 ms timer. Because the activity is declared with NoHistory, it does not
 * stay on the back stack after forwarding.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Droid.Helpers;
using VALSAFEN.Mobile.Droid.Services;
using XLabs;

namespace VALSAFEN.Mobile.Droid
{
    [Register("com.fendemex.valsafen.mobile.SplashScreen")]
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, Icon = "@drawable/ic_launcher", Label = "@string/app_name", ConfigurationChanges = ConfigChanges.ScreenSize, Exported = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Devices below API 23 get the compat vector-from-resources flag, set before
            // base.OnCreate runs.
            if ((int)Build.VERSION.SdkInt < 23)
            {
                AppCompatDelegate.CompatVectorFromResourcesEnabled = true;
            }

            base.OnCreate(bundle);
        }

        protected override async void OnResume()
        {
            SetContentView(Resource.Layout.LaunchLayout);

            if ((int)Build.VERSION.SdkInt >= 26)
            {
                StartNewActivity();
            }
            else
            {
                // Below API 26 the forward is deferred 200 ms, and the callback stops the timer
                // before starting MainActivity.
                DroidTimerService timer = new DroidTimerService();

                timer.StartTimer(200, () =>
                {
                    timer.StopTimer();
                    StartNewActivity();
                });
            }
            base.OnResume();
        }

        void StartNewActivity()
        {
            Intent mainIntent = new Intent(this, typeof(MainActivity));
            // Each flag is copied only when the incoming intent has it, so an absent extra stays
            // absent rather than becoming false.
            if (Intent is not null && Intent.HasExtra(Definitions.HideApp))
            {
                bool hideApp = Intent.GetBooleanExtra(Definitions.HideApp, false);

                mainIntent.PutExtra(Definitions.HideApp, hideApp);
            }

            if (Intent is not null && Intent.HasExtra(Definitions.NotificationTapAction))
            {
                bool tapAction = Intent.GetBooleanExtra(Definitions.NotificationTapAction, false);

                mainIntent.PutExtra(Definitions.NotificationTapAction, tapAction);
            }

            // Confirmation taps add TAP_ACTION plus the dialog captions, message and title under
            // plain string keys, which any reader must match exactly.
            if (ConfirmationIntentHelper.IsTapIntent(Intent))
            {
                DialogData dialogData = ConfirmationIntentHelper.GetDialogData(Intent);

                mainIntent.PutExtra("TAP_ACTION", true);

                mainIntent.PutExtra("acceptBtnCaption", dialogData.AcceptBtnCaption);
                mainIntent.PutExtra("declineBtnCaption", dialogData.DeclineBtnCaption);
                mainIntent.PutExtra("message", dialogData.Message);
                mainIntent.PutExtra("title", dialogData.Title);
            }

            // NoAnimation suppresses the transition when handing over from the splash.
            mainIntent.SetFlags(ActivityFlags.NoAnimation);
            StartActivity(mainIntent);
        }
    }
}
