/*
 * Replies to a profile request broadcast by reading the stored account and application settings
 * and sending them as extras under SendAction. Any failure while reading them, such as a null
 * country or profile, is logged, sent to TelegramLogger and reported to Crashes, and then no reply
 * is sent.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Microsoft.AppCenter.Crashes;
using Plugin.Settings;
using VALSAFEN.Mobile.Common.Configuration;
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

        // The filter on the class listens for RequestAction; SendAction is the action of the
        // reply.
        public const string RequestAction = "com.fendemex.valsafen.mobile.requestprofile";
        public const string SendAction = "com.fendemex.valsafen.beacon.getprofile";
        public const string ProfilePermission = "com.fendemex.valsafen.mobile.permission.PROFILE";

        public override void OnReceive(Context context, Intent intent)
        {
            Log.Error("451", "DroidRequestProfileReceiver");
            var profileIntent = new Intent();
            profileIntent.SetAction(SendAction);
            try
            {
                // Settings are built fresh from the shared settings store on each request, so the
                // reply carries the values stored at that moment.
                var settings = new AccountSettings(CrossSettings.Current, null);
                var appSettings = new ApplicationSettings(CrossSettings.Current);
                profileIntent.PutExtra("serverbaseurl", settings.ServerBaseUrl);
                profileIntent.PutExtra("countryname", settings.SelectedCountry.Name);
                profileIntent.PutExtra("organization", settings.UserProfile.Organization);
                profileIntent.PutExtra("firstname", settings.UserProfile.FirstName);
                profileIntent.PutExtra("lastname", settings.UserProfile.LastName);
                profileIntent.PutExtra("phonenumber", settings.UserProfile.PhoneNumber);
                // The uuid is sent in its string form.
                profileIntent.PutExtra("beaconuuid", settings.UserProfile.BeaconUuid.ToString());
                // Sent as a bool extra; the other fields go as strings.
                profileIntent.PutExtra("isbeaconconfigenabled", settings.UserProfile.IsBeaconConfigEnabled);
                profileIntent.PutExtra("beaconpassword", settings.UserProfile.BeaconPassword);
                profileIntent.PutExtra("deviceid", appSettings.DeviceId);
                Log.Error("451", "DroidRequestProfileReceiver done");
                // Sent only after every extra has been read, so a failure partway through sends
                // nothing.
                context.SendBroadcast(profileIntent, ProfilePermission);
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
