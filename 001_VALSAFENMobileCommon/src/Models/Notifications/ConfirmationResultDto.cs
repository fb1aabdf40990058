/*
 * Answer to a confirmation request: its id and the option chosen.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class ConfirmationResultDto
    {
        public string ConfirmationID { get; set; }
        public ConfirmationOption ConfirmationOption { get; set; }
    }
}
