using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    /// <summary>
    /// Payload holding a single message string.
    /// The server's message list adds its title, kind, sender and send time (Unix milliseconds).
    /// </summary>
    public class MessageDto
    {
        public string Message { get; set; }
        public string Title { get; set; }
        public MessageType Type { get; set; }
        public string From { get; set; }
        public long SendTime { get; set; }
    }
}
