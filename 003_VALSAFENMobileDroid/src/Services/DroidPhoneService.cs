/*
 * Starts phone calls, Skype calls and the contacts list through intents on the application
 * context. Each intent carries NewTask because that context is not an activity. Call and CallSkype
 * return false, and start nothing, when the target is blank or the call cannot be placed.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Telephony;
using AndroidX.Core.Content;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Uri = Android.Net.Uri;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Phone and Skype calls through the dialer and the Skype app.
    /// </summary>
    public class DroidPhoneService : IPhoneService
    {
        private static Context context => Application.Context;

        /// <summary>
        /// False without the call permission or number.
        /// </summary>
        public bool Call(string phoneNumber)
        {
            // CheckSelfPermission returns 0 for granted, so any other value means the call
            // permission is missing.
            if (string.IsNullOrWhiteSpace(phoneNumber) || ContextCompat.CheckSelfPermission(context, Manifest.Permission.CallPhone) != 0)
                return false;

            // ActionCall places the call directly, without the dialer's confirmation step, which
            // is why the permission is checked first.
            context.StartActivity(new Intent(Intent.ActionCall, Uri.Parse("tel:" + phoneNumber)).AddFlags(ActivityFlags.NewTask));
            return true;
        }

        /// <summary>
        /// False when Skype is not installed.
        /// </summary>
        public bool CallSkype(string account)
        {
            // A blank or whitespace account also returns false.
            if (string.IsNullOrWhiteSpace(account) || !new DroidDeviceInfoService().IsSkypeInstalled())
                return false;

            context.StartActivity(new Intent(Intent.ActionView, Uri.Parse("skype:" + account + "?call")).AddFlags(ActivityFlags.NewTask));
            return true;
        }

        public string GetPhoneNumber()
        {
            // Line1Number can be null or empty when the SIM does not carry the number.
            return ((TelephonyManager)context.GetSystemService(Context.TelephonyService)).Line1Number;
        }

        public void ShowContactList()
        {
            context.StartActivity(new Intent(Intent.ActionView, Uri.Parse("content://contacts/people/")).AddFlags(ActivityFlags.NewTask));
        }
    }
}
