/*
 * Copies a message DTO into read-only display properties and formats the send time once, at
 * construction.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Models.Notifications;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// A message of the message list; its details page takes it over.
    /// </summary>
    public class MessageItemViewModel
    {
        public MessageItemViewModel(MessageDto message)
        {
            Title = message.Title;
            Type = message.Type;
            From = message.From;
            // The ToUnixTime result is shifted to local time and formatted with the "G" pattern,
            // so the text follows the device's time zone and culture.
            SendDateTime = message.SendTime.ToUnixTime().ToLocalTime().ToString("G");
            Message = message.Message;
        }

        public string Title { get; }

        public MessageType Type { get; }

        public string From { get; }

        public string SendDateTime { get; }

        public string Message { get; }
    }
}
