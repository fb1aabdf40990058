/*
 * Call channel and status; None is pinned to zero, the default.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum CallingState
    {
        None = 0,
        Phone,
        Skype,
        InCalling,
        NotCalling
    }
}
