/*
 * Connection and selection states of a button; None is pinned to zero, so an unset value reads as
 * None.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum ButtonState
    {
        None = 0,
        NotFound,
        Disconnected,
        Connecting,
        Connected,
        Error,
        Found,
        Selected,
        NotSelected,
        Connect,
        Reconnect,
    }
}
