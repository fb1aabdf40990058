/*
 * Whether a lifecheck is plain (None, zero) or Remote.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum LifecheckStatus
    {
        None = 0,
        Remote
    }
}
