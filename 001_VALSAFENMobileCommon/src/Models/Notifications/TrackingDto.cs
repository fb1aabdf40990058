/*
 * Notification payload telling whether tracking has started.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class TrackingDto
    {
        public bool IsTrackingStarted { get; set; }
    }
}
