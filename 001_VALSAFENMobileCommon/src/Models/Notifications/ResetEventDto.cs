/*
 * Notification payload naming which event kind to reset.
 */
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;

namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class ResetEventDto
    {
        public EventKind Event { get; set; }
    }
}
