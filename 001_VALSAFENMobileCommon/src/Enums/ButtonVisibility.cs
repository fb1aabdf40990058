namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// Shown (the emergency button) is zero and so the default appearance.
    /// </summary>
    public enum ButtonVisibility
    {
        Shown,
        Canceling,
        Gray
    }
}
