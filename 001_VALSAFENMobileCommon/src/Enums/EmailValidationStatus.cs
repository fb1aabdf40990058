/*
 * Result of e-mail validation; Error is zero, so an unset value reads Error.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum EmailValidationStatus
    {
        Error,
        Waiting,
        Valid
    }
}
