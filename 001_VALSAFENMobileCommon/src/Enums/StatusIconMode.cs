/*
 * Icon modes with explicit values 0, 1 and 2, which fix their numbers.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum StatusIconMode
    {
        Active = 0,
        Inactive = 1,
        Disabled = 2
    }
}
