/*
 * Notification payload flagging whether the configuration is a master one.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class ConfigurationDto
    {
        public bool IsMasterConfiguration { get; set; }
    }
}
