/*
 * Outcome of firing a lifecheck, returned by ILifecheckService's fire methods.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum LifecheckResult
    {
        Fired,
        NotFired,
        AnotherAlarmIsOn
    }
}
