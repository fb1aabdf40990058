/*
 * Version check result; None is pinned to zero, so an unset result reads None.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum VersionState
    {
        None = 0,
        UpToDate,
        CanBeUpdated,
        Forbidden
    }
}
