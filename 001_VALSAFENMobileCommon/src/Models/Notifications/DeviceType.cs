/*
 * Device platform codes 0 to 3, passed to IAuthService.RegisterNotificationToken.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public enum DeviceType
    {
        none = 0,
        android = 1,
        iphone=2,
        windowsphone = 3
    }
}
