/*
 * Notification payload carrying the new connectivity package mode.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class PackageModeDto
    {
        public PackageMode Connectivity { get; set; }
    }
}
