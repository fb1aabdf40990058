namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// Emergency is zero and so the default appearance.
    /// </summary>
    public enum ButtonVisibility
    {
        Emergency,
        Cancelation,
        Gray
    }
}
