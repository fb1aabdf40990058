using Android.App;
using Android.Content;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Uri = Android.Net.Uri;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Hands mail addresses, web (and tel:) links and addresses to the phone's mail, browser and map apps.
    /// </summary>
    public class DroidPlatformFeatureService : IPlatformFeatureService
    {
        public bool Email(string emailAddress) => start(Intent.ActionSendto, "mailto:", emailAddress);

        public bool Browse(string websiteUrl) => start(Intent.ActionView, string.Empty, websiteUrl);

        public bool Map(string address) => start(Intent.ActionView, "geo:0,0?q=", System.Uri.EscapeDataString(address ?? string.Empty));

        /// <summary>
        /// False without a target.
        /// </summary>
        private static bool start(string action, string scheme, string target)
        {
            if (string.IsNullOrWhiteSpace(target))
                return false;

            Application.Context.StartActivity(new Intent(action, Uri.Parse(scheme + target)).AddFlags(ActivityFlags.NewTask));
            return true;
        }
    }
}
