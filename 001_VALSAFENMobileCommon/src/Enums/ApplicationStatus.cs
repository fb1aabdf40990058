/*
 * Two app lifecycle states; Resumed is pinned to zero and Paused is one.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum ApplicationStatus
    {
        Resumed = 0,
        Paused
    }
}
