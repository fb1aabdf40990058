/*
 * Notification payload naming the alarm that changed, its new state as text, and the device.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class AlarmChangedDto
    {
        public int AlarmId { get; set; }

        public string AlarmState { get; set; }

        public string DeviceId { get; set; }
    }
}
