namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    /// <summary>
    /// Payload holding a single message string.
    /// </summary>
    public class MessageDto
    {
        public string Message { get; set; }
    }
}
