/*
 * Push token together with the platform it belongs to.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class TokenDto
    {
        public DeviceType Platform { get; set; }
        public string Token { get; set; }
    }
}
