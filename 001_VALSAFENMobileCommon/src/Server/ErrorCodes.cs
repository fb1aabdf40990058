/*
 * Server error codes with explicit values: None is 0, General_UnknownError 1, and the Security
 * codes 2 to 9. Because every value is explicit, the numbers stay fixed if members are reordered.
 */
namespace VALSAFEN.Mobile.Common.Server
{
    public enum ErrorCodes
    {
        None = 0,
        General_UnknownError = 1,

        // Errors
        Security_WaitConfirmation = 2,
        Security_WaitPasswordChange = 3,
        Security_NoPermission = 4,
        Security_UserNotFound = 5,
        Security_IncorrectPassword = 6,
        Security_TimeExpired = 7,
        Security_IncorrectVersion = 8,
        Security_UserAlreadyExists = 9
    }
}
