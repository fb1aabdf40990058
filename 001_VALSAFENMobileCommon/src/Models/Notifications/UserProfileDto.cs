/*
 * User profile pushed to the device. It holds the contact number, names and organisation, plus
 * per-user switches for restriction, maintenance, lifecheck on disconnection with its interval,
 * alarm view, groups with their maximum size, beacon configuration and lone-worker mode.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class UserProfileDto
    {
        public string DeviceGsmNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsUserRestricted { get; set; }
        public bool IsMaintained { get; set; }
        public bool IsLifecheckOnDisconnection { get; set; }
        public int LifecheckOnDisconnectionInterval { get; set; }
        public bool IsMobileAlarmViewEnabled { get; set; }
        public bool GroupEnabled { get; set; }
        public int MaxGroupSize { get; set; }
        public string OrganisationName { get; set; }
        public bool IsBeaconConfigEnabled { get; set; }
        public bool IsMobileLoneworkerEnabled { get; set; }
    }
}
