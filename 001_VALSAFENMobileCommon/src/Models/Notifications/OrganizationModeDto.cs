/*
 * Organization feature flags received in a notification.
 */
using Xamarin.Forms;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class OrganizationModeDto
    {
        private bool _isDraegerEnabled;
        public bool IsTrackingEnabled { get; set; }

        public bool IsOrganizationLimited { get; set; }

        public bool IsMobileAlarmViewEnabled { get; set; }

        public bool IsDraegerEnabled
        {
            // Reads true only on Android with the stored flag set; on any other platform the
            // getter returns false whatever was assigned.
            get { return Device.RuntimePlatform == Device.Android && _isDraegerEnabled; }
            set { _isDraegerEnabled = value; }
        }
    }
}
