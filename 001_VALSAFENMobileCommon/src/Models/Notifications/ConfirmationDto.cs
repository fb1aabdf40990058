/*
 * Server confirmation request: its id, its validity period and the message text.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class ConfirmationDto
    {
        public string ConfirmationId { get; set; }
        public int ValidityPeriod { get; set; }
        public string ConfirmationMsg { get; set; }
    }
}
