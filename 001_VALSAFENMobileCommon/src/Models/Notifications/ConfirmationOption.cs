/*
 * Answer to a confirmation; Timeout is zero, so an unset answer reads Timeout.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public enum ConfirmationOption
    {
        Timeout = 0,
        Yes,
        No
    }
}
