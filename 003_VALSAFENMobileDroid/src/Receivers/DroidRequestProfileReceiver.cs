using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Microsoft.AppCenter.Crashes;
using Plugin.Settings;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Service;
using System;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    /// <summary>
    /// Answers the request of the beacon app with the profile. Both ways need ProfilePermission, a
    /// signature permission (the manifest declares it and requires it of the senders), so only apps
    /// signed like this one can ask and hear the answer.
    /// </summary>
    [Register("com.fendemex.valsafen.mobile.DroidGetProfileReceiver")]
    [IntentFilter(new[] { RequestAction })]
    public class DroidRequestProfileReceiver : BroadcastReceiver
    {
        public static DroidRequestProfileReceiver Instance { get; } = new DroidRequestProfileReceiver();

        public const string RequestAction = "com.fendemex.valsafen.mobile.requestprofile";
        public const string SendAction = "com.fendemex.valsafen.beacon.getprofile";
        public const string ProfilePermission = "com.fendemex.valsafen.mobile.permission.PROFILE";

        public override void OnReceive(Context context, Intent intent)
        {
            Log.Error("451", "DroidRequestProfileReceiver");
            var outten = new Intent();
            outten.SetAction(SendAction);
            try
            {
                var settings = new AccountSettings(CrossSettings.Current, (IBeaconSettings)null);
                var appSettings = new ApplicationSettings(CrossSettings.Current);
                outten.PutExtra("serverbaseurl", settings.ServerBaseUrl);
                outten.PutExtra("countryname", settings.SelectedCountry.Name);
                outten.PutExtra("organization", settings.UserProfile.Organization);
                outten.PutExtra("firstname", settings.UserProfile.FirstName);
                outten.PutExtra("lastname", settings.UserProfile.LastName);
                outten.PutExtra("phonenumber", settings.UserProfile.PhoneNumber);
                outten.PutExtra("beaconuuid", settings.UserProfile.BeaconUuid.ToString());
                outten.PutExtra("isbeaconconfigenabled", settings.UserProfile.IsBeaconConfigEnabled);
                outten.PutExtra("beaconpassword", settings.UserProfile.BeaconPassword);
                outten.PutExtra("deviceid", appSettings.DeviceId);
                Log.Error("451", "DroidRequestProfileReceiver done");
                context.SendBroadcast(outten, ProfilePermission);
            }
            catch (Exception e)
            {
                Log.Error("451", e.ToString());
                TelegramLogger.Instance.SentForceMessage(Definitions.Unhadled, $"DroidRequestProfileReceiver {e}");
                Crashes.TrackError(e);
            }
        }
    }
}
